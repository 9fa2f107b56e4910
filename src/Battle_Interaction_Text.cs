/*
 * Plays a short animated attack or guard caption each time the object is enabled and then disables
 * the object. OnEnable clears any tweens still running and queues three local moves: a 0.15 s
 * slide in, a 0.5 s drift and a 0.3 s exit that starts at 0.65 s. It also starts a coroutine that
 * swaps the sprite frames. isAttack picks the path: attack text moves right along y -160 and ends
 * at x 1000, guard text moves left along y 160 and ends at x -1000.
 */
using UnityEngine;
using System.Collections;

public class Battle_Interaction_Text : MonoBehaviour {
	public UISprite TextIn;
	public UISpriteAnimation TextAnimationIn;
	public UISpriteAnimation TextAnimationOut;
	public bool isAttack;
	float speed;
	// Use this for initialization
	void Start () {
		
	}
	void OnEnable(){
		// Delay between frame swaps, reset on every enable.
		speed = 0.02f;
		if(isAttack){
			// Stops the tweens from an earlier enable so they don't stack with the new ones.
			iTween.Stop(this.gameObject);
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-100, -160, -1),
			                                      "time", 0.15f,
			                                      "delay", 0,
			                                      "easetype", iTween.EaseType.easeOutQuad,
			                                      "islocal", true));
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-60, -160, -1),
			                                      "time", 0.5f,
			                                      "delay", 0.15f,
			                                      "easetype", iTween.EaseType.linear,
			                                      "islocal", true));
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(1000, -160, -1),
			                                      "time", 0.3f,
			                                      "delay", 0.65f,
			                                      "easetype", iTween.EaseType.easeInQuad,
			                                      "islocal", true));
			StartCoroutine(Attack_Flow());
		}
		else{
			iTween.Stop(this.gameObject);
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-160, 160, -1),
			                                      "time", 0.15f,
			                                      "delay", 0,
			                                      "easetype", iTween.EaseType.easeOutQuad,
			                                      "islocal", true));
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-200, 160, -1),
			                                      "time", 0.5f,
			                                      "delay", 0.15f,
			                                      "easetype", iTween.EaseType.linear,
			                                      "islocal", true));
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-1000, 160, -1),
			                                      "time", 0.3f,
			                                      "delay", 0.65f,
			                                      "easetype", iTween.EaseType.easeInQuad,
			                                      "islocal", true));
			StartCoroutine(Defend_Flow());
		}
	}
	/// <summary>
	/// Timeline: after 0.05 s the frames step 3, 2, 1 at 0.02 s each, frame 1 holds for 0.61 s,
	/// then the frames step back through 2 to 3. The object is disabled at about 0.72 s
	/// (0.05+0.02+0.02+0.61+0.02), which is before the exit tween scheduled for 0.65–0.95 s has
	/// finished.
	/// </summary>
	IEnumerator Attack_Flow (){
		yield return new WaitForSeconds (0.05f);
		TextIn.spriteName = "attackout_3";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "attackout_2";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "attackout_1";
		yield return new WaitForSeconds (0.61f);
		TextIn.spriteName = "attackout_2";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "attackout_3";
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Same timeline as Attack_Flow, but with the guard frames.
	/// </summary>
	IEnumerator Defend_Flow (){
		yield return new WaitForSeconds (0.05f);
		TextIn.spriteName = "guardout_3";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "guardout_2";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "guardout_1";
		yield return new WaitForSeconds (0.61f);
		TextIn.spriteName = "guardout_2";
		yield return new WaitForSeconds (speed);
		TextIn.spriteName = "guardout_3";
		gameObject.SetActive(false);
	}
}
