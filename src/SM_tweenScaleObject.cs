/*
 * Starts one iTween ScaleBy in Start that multiplies the object's scale by Scale_X/Y/Z over
 * MoveTime seconds after MoveDelay, with the chosen ease and loop style. It runs only on the first
 * activation.
 */
using UnityEngine;

public class SM_tweenScaleObject : MonoBehaviour {

	public float MoveTime;
	public float MoveDelay;
	public float Scale_X;
	public float Scale_Y;
	public float Scale_Z;
	
	public enum EaseType{
	    linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine,
	    easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce,
	    easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}
	
	public enum LoopType{
	    none, pingpong, loop
	}
	
	public EaseType easeType;
	public LoopType loopType;
	private string tweenEaseType;
	private string tweenLoopType;
	
	// Use this for initialization
	void Start () {
		tweenEaseType = easeType.ToString();
		tweenLoopType = loopType.ToString();
		// Example: a Scale of (2, 2, 2) on a unit-scale object grows it to 2, while a zero
		// component collapses that axis.
		iTween.ScaleBy(this.gameObject, iTween.Hash("amount",new Vector3(Scale_X,Scale_Y,Scale_Z), "time", MoveTime, "delay", MoveDelay, "easetype", tweenEaseType, "looptype", tweenLoopType));
	}
}
