/*
 * Deactivates its GameObject DelayTime seconds after it starts. With useEnable false this happens
 * once, from Start; with useEnable true it happens after every activation, from OnEnable.
 */
using UnityEngine;
using System.Collections;

public class SM_disableThisTime : MonoBehaviour {

	public float DelayTime = 0;
	IEnumerator currentCourutine;
	public bool useEnable = false;
	
	void Start(){
		
		if(useEnable == false)
		{
			currentCourutine = DisableObject ();
			StartCoroutine (currentCourutine);
		}
	}
	
	void OnEnable(){
		
		if(useEnable == true)
		{
			currentCourutine = DisableObject ();
			StartCoroutine (currentCourutine);
		}
	}
	
	IEnumerator DisableObject () {
		
		yield return new WaitForSeconds (DelayTime);
		gameObject.SetActive (false);
		
	}
	
	/// <summary>
	/// Stopping the stored coroutine means that disabling only this component also cancels the
	/// pending deactivation.
	/// </summary>
	void OnDisable(){
		if(currentCourutine != null)
		{
			StopCoroutine (currentCourutine);
		}
	}
}
