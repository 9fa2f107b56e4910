/*
 * Plays a coupon reveal animation and its reverse close animation on a set of shared UI objects,
 * using NGUI tweens and iTween. Each public tap handler starts one coroutine. The reveal coroutine
 * first snaps every object to a hidden state. It then fades in the panel, grows and shakes the
 * coupon, and finally swaps the white overlay for the coloured coupon, fades in its labels and
 * pops in the header and button. The close coroutine fades the coupon contents, waits, and then
 * hides the panel and shrinks the header and button.
 */
using UnityEngine;
using System.Collections;

public class Test_Reveal_Code:MonoBehaviour {

	public UISprite Coupon;
	public UISprite White;
	public GameObject TOP_LABEL, BOT_LABEL, FOOD_ICON, WARNING_LABEL;

	public GameObject Reveal_Panel, Reveal_Header, OK_Button;
	public GameObject Shiny;
	public GameObject Particle;

	public void TapDrawCoupon() {
		StartCoroutine(Reveal_Coupon_Flow());
	}
	public void TapCloseWindow() {
		StartCoroutine(Close_Window_Flow());
	}
	IEnumerator Reveal_Coupon_Flow() {
		// Zero-duration tweens apply their target at once, so the reveal always starts from a
		// hidden state whatever a previous run left behind.
		TweenAlpha.Begin (Reveal_Panel, 0, 0);

		// The coupon starts as transparent black, with the opaque white overlay on top of it.
		TweenColor.Begin (Coupon.gameObject, 0, new Color (0, 0, 0, 0));
		TweenAlpha.Begin (White.gameObject, 0, 1.0f);

		TweenAlpha.Begin (TOP_LABEL.gameObject, 0, 0);
		TweenAlpha.Begin (BOT_LABEL.gameObject, 0, 0);
		TweenAlpha.Begin (FOOD_ICON.gameObject, 0, 0);
		TweenAlpha.Begin (WARNING_LABEL.gameObject, 0, 0);

		Shiny.SetActive (false);
		// Header and button collapse on x and y only; z stays 1 so the later scale tweens have a
		// valid base.
		Reveal_Header.transform.localScale = new Vector3 (0, 0, 1);
		OK_Button.transform.localScale = new Vector3 (0, 0, 1);

		TweenAlpha.Begin (Reveal_Panel, 0.1f, 1);
		yield return new WaitForSeconds (0.2f);
		TweenAlpha.Begin (Coupon.gameObject, 0.1f, 1);
		// This 2-second grow overlaps the 0.2 s wait and the 2.2 s shake below.
		TweenScale.Begin (Coupon.gameObject, 2.0f, new Vector3 (1.8f, 1.8f, 1));
		yield return new WaitForSeconds (0.2f);
		// The particle effect spawns at fixed world coordinates with no parent.
		Instantiate (Particle, new Vector3 (-5.375732f, 6.571875f, -0.88f), Quaternion.identity);
		iTween.ShakePosition (Coupon.gameObject, iTween.Hash ("amount", new Vector3 (0.1f, 0.1f, 0), "time", 2.2f));
		// This wait matches the shake time, so the pop below starts as the shaking ends.
		yield return new WaitForSeconds (2.2f);
		iTween.ScaleTo (Coupon.gameObject, iTween.Hash ("scale", new Vector3 (2.4f, 2.4f, 1), "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));


		TweenAlpha.Begin (White.gameObject, 0.1f, 0);
		// Snapping the colour to opaque white removes the black tint while the overlay fades out.
		TweenColor.Begin (Coupon.gameObject, 0, new Color (1, 1, 1, 1));


		TweenAlpha.Begin (TOP_LABEL.gameObject, 0.1f, 1);
		TweenAlpha.Begin (BOT_LABEL.gameObject, 0.1f, 1);
		TweenAlpha.Begin (FOOD_ICON.gameObject, 0.1f, 1);
		TweenAlpha.Begin (WARNING_LABEL.gameObject, 0.1f, 1);

		Shiny.SetActive (true);

		iTween.ScaleTo (Reveal_Header, iTween.Hash ("scale", new Vector3 (1.2f,1.2f,1), "time",0.1f,"easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo (OK_Button, iTween.Hash ("scale", new Vector3 (1.5f,1.5f,1), "time",0.1f,"easetype",iTween.EaseType.easeOutBack));

	}


	IEnumerator Close_Window_Flow() {

		TweenColor.Begin (Coupon.gameObject, 0.1f, new Color (1, 1, 1, 0));
		TweenAlpha.Begin (TOP_LABEL.gameObject, 0.1f, 0);
		TweenAlpha.Begin (BOT_LABEL.gameObject, 0.1f, 0);
		TweenAlpha.Begin (FOOD_ICON.gameObject, 0.1f, 0);
		TweenAlpha.Begin (WARNING_LABEL.gameObject, 0.1f, 0);

		// The 0.2 s wait is longer than the 0.1 s fades, so the contents are gone before the panel
		// fades.
		yield return new WaitForSeconds (0.2f);

		TweenAlpha.Begin (Reveal_Panel, 0.1f, 0);
		iTween.ScaleTo (Reveal_Header, iTween.Hash ("scale", new Vector3 (0,0,1), "time",0.1f,"easetype",iTween.EaseType.easeInBack));
		iTween.ScaleTo (OK_Button, iTween.Hash ("scale", new Vector3 (0,0,1), "time",0.1f,"easetype",iTween.EaseType.easeInBack));
	}
}
