using UnityEngine;

public class Slash_effect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Fades out over 1 s and destroys at 1.5 s, so the fade finishes first.
		TweenAlpha.Begin(this.gameObject, 1f, 0);
		Destroy(this.gameObject, 1.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
