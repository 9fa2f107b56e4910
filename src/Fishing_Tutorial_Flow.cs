/*
 * Plays a looping demo of the fishing trigger on the tutorial panel. A ring shrinks toward the
 * button while a finger sprite taps it, which shows GET; on a second pass the ring shrinks
 * untapped, which shows MISS. Start caches the panel objects by hierarchy path, so
 * Fishing_Tutorial_flow must start only after Start has run. One pass takes about 4.2 seconds and
 * then restarts itself.
 */
using UnityEngine;
using System.Collections;

public class Fishing_Tutorial_Flow : MonoBehaviour {

	private GameObject TRIGGER_RING;

	private GameObject TRIGGER_BUTTON;
	private GameObject TRIGGER_BUTTON_GLOW;

	private GameObject FINGER;

	private GameObject TEXT_GET;
	private GameObject TEXT_MISS;

	private UISprite FINGER_sprite;

	void Start () {
	
		TRIGGER_RING = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/Trigger_Ring");

		TRIGGER_BUTTON = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/Trigger_Button");
		TRIGGER_BUTTON_GLOW = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/Trigger_Button/Trigger_Button_Glow");

		FINGER = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/Finger");

		TEXT_GET = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/GET_TEXT");
		TEXT_MISS = GameObject.Find("MiniGame_Fishing/Tutorial_Panel/MISS_TEXT");

		FINGER_sprite = FINGER.GetComponent<UISprite>();

	}

	void Update () {
	
	}

	public IEnumerator Fishing_Tutorial_flow() {

		yield return new WaitForSeconds(0.5f);
		// The ring resets to 1.2 and shrinks linearly to 0.7 over 0.7 s, and the tap below lands
		// 0.5 s into that shrink.
		TRIGGER_RING.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		TweenAlpha.Begin(TRIGGER_RING, 0.1f, 1f);
		iTween.ScaleTo(TRIGGER_RING, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 1f), "time", 0.7f, "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds(0.5f);

		iTween.MoveTo(FINGER, iTween.Hash("position", new Vector3(-242f, -15f, 1f), "time", 0.1f, "easetype", iTween.EaseType.linear, "islocal", true));
		yield return new WaitForSeconds(0.2f);

		// Showing hand_1 for 0.1 s and then hand_0 again draws the finger pressing.
		FINGER_sprite.spriteName = "hand_1";
		yield return new WaitForSeconds(0.1f);
		FINGER_sprite.spriteName = "hand_0";
		iTween.MoveTo(FINGER, iTween.Hash("position", new Vector3(-180f, -55f, 1f), "time", 0.1f, "easetype", iTween.EaseType.linear, "islocal", true));
		TweenAlpha.Begin(TRIGGER_RING, 0.1f, 0f);

		// The button goes to full scale with its glow for the GET feedback, and later steps put it
		// back to 0.75 with no glow.
		TRIGGER_BUTTON.transform.localScale = new Vector3(1f, 1f, 1f);
		TweenAlpha.Begin(TRIGGER_BUTTON_GLOW, 0.1f, 1f);

		iTween.ScaleTo(TEXT_GET, new Vector3(1.2f, 1.2f, 1f), 0.2f);
		TweenAlpha.Begin(TEXT_GET, 0.1f, 1f);

		yield return new WaitForSeconds(0.2f);


		TweenAlpha.Begin(TRIGGER_BUTTON, 0.2f, 0f);

		yield return new WaitForSeconds(0.3f);

		TweenAlpha.Begin(TEXT_GET, 0.1f, 0f);
		iTween.ScaleTo(TEXT_GET, new Vector3(1.6f, 1.6f, 1f), 0.2f);

		TweenAlpha.Begin(FINGER, 0.1f, 0f);

		yield return new WaitForSeconds(0.3f);

		TRIGGER_BUTTON.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		TweenAlpha.Begin(TRIGGER_BUTTON_GLOW, 0.1f, 0f);
		TweenAlpha.Begin(TRIGGER_BUTTON, 0.1f, 1f);
		TRIGGER_RING.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

		yield return new WaitForSeconds(0.5f);

		FINGER.transform.localPosition = new Vector3(-170f, -115f, 1f);
		TweenAlpha.Begin(FINGER, 0.1f, 1f);
		TweenAlpha.Begin(TRIGGER_RING, 0.1f, 1f);

		// No tap happens this time, so the full 0.7 s wait lets the ring reach 0.7 before MISS
		// appears.
		iTween.ScaleTo(TRIGGER_RING, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 1f), "time", 0.7f, "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds(0.7f);

		TweenAlpha.Begin(TRIGGER_RING, 0.1f, 0f);

		iTween.ScaleTo(TEXT_MISS, new Vector3(1.2f, 1.2f, 1f), 0.2f);
		TweenAlpha.Begin(TEXT_MISS, 0.1f, 1f);

		yield return new WaitForSeconds(0.2f);


		TweenAlpha.Begin(TRIGGER_BUTTON, 0.2f, 0f);

		yield return new WaitForSeconds(0.3f);

		TweenAlpha.Begin(TEXT_MISS, 0.1f, 0f);
		iTween.ScaleTo(TEXT_MISS, new Vector3(1.6f, 1.6f, 1f), 0.2f);


		yield return new WaitForSeconds(0.3f);

		TRIGGER_BUTTON.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		TweenAlpha.Begin(TRIGGER_BUTTON_GLOW, 0.1f, 0f);
		TweenAlpha.Begin(TRIGGER_BUTTON, 0.1f, 1f);

		yield return new WaitForSeconds(0.1f);
		// The demo restarts as a new coroutine with no end. A handle to the first run cannot stop
		// later runs, so stopping it needs StopAllCoroutines or deactivating the GameObject.
		StartCoroutine(Fishing_Tutorial_flow());

	}

}
