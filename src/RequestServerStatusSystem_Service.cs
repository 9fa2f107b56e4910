/*
 * Fetches server status text over HTTP as a coroutine, using the ServerStatusHost preference or a
 * built-in fallback address. Callers yield on GetServerStatus, then read GetServerStatusResult,
 * which holds the response body or "error" and is emptied at each start.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class RequestServerStatusSystem_Service : MonoBehaviour {

	private string serverStatusResult;

	public IEnumerator GetServerStatus() {
		serverStatusResult = string.Empty;

		string URL= PlayerPrefs.GetString("ServerStatusHost");
		if (string.IsNullOrEmpty(URL)) {
			URL = "https://www.gamehost.example/status/";
		}

		UnityWebRequest www = UnityWebRequest.Get(URL);
		
		Debug.Log(www.url);

		yield return www.Send();  
		
		if(www.isError){  
			serverStatusResult = "error";
			Debug.Log(www.error);
		} else {
			Debug.Log(www.downloadHandler.text);
			serverStatusResult = www.downloadHandler.text;
		}
	}

	public string GetServerStatusResult() {
		return serverStatusResult;
	}
}
