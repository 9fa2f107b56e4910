/*
 * Loops a shine animation on the attached sprite. After waitTime it shows frame "01" at 0.85
 * alpha, then steps through "02" to "04" every frameDelayTime, hides the sprite and waits again.
 * Frame names are ObjectName plus a two-digit suffix.
 */
using UnityEngine;
using System.Collections;

public class AnimateShinyObject : MonoBehaviour {
	
	public float waitTime = 0;
	public float frameDelayTime = 0;
	
	public string ObjectName;
	
	private UISprite ShinyObject;
	// Use this for initialization
	
	void Start () 
	{
		ShinyObject = gameObject.GetComponent<UISprite>();
		StartCoroutine(ShinyCooldown());
	}	
	
	void OnEnable()
	{
		ShinyObject = gameObject.GetComponent<UISprite>();
		StartCoroutine(ShinyCooldown());
	}
	
	private IEnumerator ShinyCooldown()
	{
		yield return new WaitForSeconds(waitTime);		
		ShinyObject.spriteName = ObjectName + "01";
		ShinyObject.alpha = 0.85f;
		StartCoroutine(StartShine());
	}
	
	private IEnumerator StartShine()
	{
		yield return new WaitForSeconds(frameDelayTime);
		ShinyObject.spriteName = ObjectName + "02";
		yield return new WaitForSeconds(frameDelayTime);
		ShinyObject.spriteName = ObjectName + "03";
		yield return new WaitForSeconds(frameDelayTime);
		ShinyObject.spriteName = ObjectName + "04";
		yield return new WaitForSeconds(frameDelayTime);
		ShinyObject.alpha = 0f;
		// Restarting the cooldown here makes the two coroutines alternate until the object is
		// disabled.
		StartCoroutine(ShinyCooldown());
	}
}
