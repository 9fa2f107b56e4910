/*
 * Grows the object 1.5-fold in x and y over fadeTime. After fadeTime it zeroes the alpha each
 * frame, and it destroys the object once elapsed time passes destroyTime.
 */
using UnityEngine;


public class Effect_destroy : MonoBehaviour {

	float currentTime;
	public float fadeTime;
	public float destroyTime;
	// Use this for initialization
	void Start () 
	{
		iTween.ScaleBy(gameObject, new Vector3(1.5f,1.5f,1.0f),fadeTime);
	}
	
	// Update is called once per frame
	void Update () {
		if(currentTime > destroyTime)
		{
			Destroy(gameObject);
		}
		else if(currentTime > fadeTime)
	   {
		  TweenAlpha fade = TweenAlpha.Begin(gameObject,0,0);
		  currentTime+=Time.deltaTime;
	   }
		else
		{
			currentTime+=Time.deltaTime;
		}
	}
}
