/*
 * Shows a loading overlay by scaling it to one and hides it by scaling it to zero. With counting
 * on, one 30-second realtime timer starts; if the overlay is still shown when it ends, the main
 * service is told to disconnect. StopLoading cancels the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingController : MonoBehaviour
{
	private IEnumerator currentLoading;

	public void StartLoading(bool isCounting)
	{
		if(isCounting)
		{
			if(currentLoading == null)
			{
				currentLoading = CheckLoading();
				StartCoroutine(currentLoading);
			}
		}

		transform.localScale = Vector3.one;
	}

	public void StopLoading()
	{
		if(currentLoading != null)
		{
			StopCoroutine(currentLoading);
			currentLoading = null;
		}

		transform.localScale = Vector3.zero;
	}

	void EndLoading()
	{
		if(transform.localScale == Vector3.one)
		{
			MainSystem_Service mServ = GameObject.Find("Game_Service_Manager").GetComponent<MainSystem_Service>();
			mServ.sendDisconnect();
		}
	}

	IEnumerator CheckLoading()
	{
		yield return new WaitForSecondsRealtime(30f);

		EndLoading();
	}
}
