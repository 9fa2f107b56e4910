/*
 * Grows the object 4.5-fold over 1.4 seconds. A near-instant move delayed 4.4 seconds serves as a
 * timer to play SFX, and the object is destroyed at 5.5 seconds.
 */
using UnityEngine;

public class GoldenShieldEffect : MonoBehaviour {

	public AudioSource SFX;
	UISpriteAnimation spriteAnimation;

	// Use this for initialization
	void Start () 
	{
		
		iTween.ScaleBy(gameObject, iTween.Hash("x", 4.5f, "y", 4.5f, "z", 4.5f, "time", 1.4f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveBy(gameObject, iTween.Hash("x", 1000, "delay", 4.4f, "time", 0.01f, "oncomplete", "playSFX"));
		Destroy(gameObject, 5.5f);
	}

	void playSFX()
	{

		SFX.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
