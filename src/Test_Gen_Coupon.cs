/*
 * Opens and closes a coupon popup with tweens. GenCouponFlow scales the Black backdrop to full
 * size over 0.3 s, waits for it, then fades in Coupon, Warning and Close_Button and enlarges the
 * button to 1.5 times. CloseCouponFlow reverses this: it fades the parts out, shrinks the button,
 * waits 0.2 s and flattens the backdrop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Test_Gen_Coupon : MonoBehaviour
{
	public GameObject Black;
	public GameObject Coupon;
	public GameObject Warning;
	public GameObject Close_Button;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void PressGenCoupon()
	{
		StartCoroutine(GenCouponFlow());
		
	}
	
	public void PressCloseCoupon()
	{
		StartCoroutine(CloseCouponFlow());
	}
	
	IEnumerator GenCouponFlow()
	{
		iTween.ScaleTo(Black, iTween.Hash("scale", new Vector3(1f,1f,1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuint));
		
		yield return new WaitForSeconds(0.3f);
		
		TweenAlpha.Begin(Coupon, 0.2f, 1f);
		TweenAlpha.Begin(Warning, 0.2f, 1f);
		TweenAlpha.Begin(Close_Button, 0.2f, 1f);
		TweenScale.Begin(Close_Button, 0.1f, new Vector3(1.5f,1.5f,1f));
	}
	
	IEnumerator CloseCouponFlow()
	{
		TweenAlpha.Begin(Coupon, 0.2f, 0f);
		TweenAlpha.Begin(Warning, 0.2f, 0f);
		TweenScale.Begin(Close_Button, 0.1f, new Vector3(0f,0f,1f));
		yield return new WaitForSeconds(0.2f);
		// The backdrop collapses only after the 0.2 s fades finish.
		iTween.ScaleTo(Black, iTween.Hash("scale", new Vector3(1f,0f,1f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuint));
	}
	
	
}
