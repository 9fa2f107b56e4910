using UnityEngine;

public class FlurryController : MonoBehaviour {

	
	private string FLURRY_API = "YOUR_FLURRY_API_KEY";

	// Use this for initialization
	void Start () {
		// Kept across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnApplicationPause(bool pauseStatus) {
	}
}
