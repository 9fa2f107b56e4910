/*
 * Plays a looping swipe hint: finger and arrow fade in, the finger slides by moveAmount on x, both
 * fade out, then the finger slides back and the cycle repeats. Each step is chained through iTween
 * oncomplete callbacks, and zero-distance MoveBy calls on this object serve only as 0.3-second
 * delays.
 */
using UnityEngine;

public class SwipeFinger : MonoBehaviour {
	public GameObject Arrow;
	public GameObject Finger;
	public float moveAmount;
	public bool isFinish;


	// Use this for initialization
	void Start () {
		TweenAlpha.Begin(Finger, 0.3f, 1f);
		TweenAlpha.Begin(Arrow, 0.3f, 1f);
		iTween.ScaleFrom(Finger, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "ignoretimescale", true));
		// Moving by zero does nothing visible; its oncomplete calls fingerMove on this object
		// after 0.3 seconds.
		iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 0.3f, "oncomplete", "fingerMove", "ignoretimescale", true));
	}

	// Update is called once per frame
	void Update () {

	}

	void fingerMove() {
		// oncompletetarget is needed because the tween runs on Finger, while EndLoop lives on this
		// object.
		iTween.MoveBy(Finger, iTween.Hash("amount", new Vector3(moveAmount, 0f, 0f), "time", 1.2f, "easetype", iTween.EaseType.easeOutQuint, "oncomplete", "EndLoop", "oncompletetarget", gameObject, "ignoretimescale", true));
	}

	void StartLoop() {
		TweenAlpha.Begin(Finger, 0.3f, 1f);
		TweenAlpha.Begin(Arrow, 0.3f, 1f);
		iTween.ScaleTo(Finger, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "ignoretimescale", true));
		iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 0.3f, "oncomplete", "fingerMove", "ignoretimescale", true));
	}

	void EndLoop() {
		TweenAlpha.Begin(Finger, 0.3f, 0f);
		TweenAlpha.Begin(Arrow, 0.3f, 0f);
		iTween.ScaleTo(Finger, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "ignoretimescale", true));
		iTween.MoveBy(gameObject, iTween.Hash("y", 0, "time", 0.3f, "oncomplete", "ResetFinger", "ignoretimescale", true));
	}

	void ResetFinger() {
		// This is the only place the loop stops: with isFinish true the finger is not moved back,
		// so StartLoop never runs again.
		if(!isFinish) {
			iTween.MoveBy(Finger, iTween.Hash("amount", new Vector3(-moveAmount, 0f, 0f), "time", 0.3f, "oncomplete", "StartLoop", "oncompletetarget", gameObject, "ignoretimescale", true));
		}
	}

	public void SwipeSuccess() {
		iTween.Stop(Finger);
		TweenAlpha.Begin(Finger, 0.3f, 0f);
		TweenAlpha.Begin(Arrow, 0.3f, 0f);
	}
}
