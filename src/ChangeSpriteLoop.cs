/*
 * Alternates a sprite without end: after Time1 seconds it shows ChangeName, after Time2 more it
 * restores the name saved in Start, then starts a fresh copy of the same coroutine for the next
 * cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeSpriteLoop : MonoBehaviour {

	public UISprite SpriteObject;
	public string ChangeName;
	public float Time1;
	public float Time2;

	string TempName;

	// Use this for initialization
	void Start () {
		TempName = SpriteObject.spriteName;
		StartCoroutine (ChangeLoop());
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator ChangeLoop(){
		yield return new WaitForSeconds (Time1);
		SpriteObject.spriteName = "" + ChangeName;
		yield return new WaitForSeconds (Time2);
		SpriteObject.spriteName = "" + TempName;
		StartCoroutine (ChangeLoop ());
	}
}
