/*
 * Starts an iTween RotateBy with RotateRange_X/Y/Z as the amount, over RotateTime seconds after
 * RotateDelay, using the chosen ease and loop style. useEnable decides whether it starts once from
 * Start or on every OnEnable.
 */
using UnityEngine;

public class SM_tweenObjectRotate : MonoBehaviour {

	public float RotateTime;
	public float RotateDelay;
	public float RotateRange_X;
	public float RotateRange_Y;
	public float RotateRange_Z;
	
	public enum EaseType{
	    linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine,
	    easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce,
	    easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}
	
	/// <summary>
	/// loop replays the rotation from its start each cycle, pingpong plays it forward and then
	/// back, and none runs it once.
	/// </summary>
	public enum LoopType{
	    none, pingpong, loop
	}
	
	public EaseType easeType;
	public LoopType loopType;
	private string tweenEaseType;
	private string tweenLoopType;
	public bool isLocal;
	public bool isReset = false;
	public bool useEnable = false;

	// Use this for initialization
	void Start () {
		if(useEnable == false)
		{
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString();
			
			iTween.RotateBy(this.gameObject, iTween.Hash("amount",new Vector3(RotateRange_X,RotateRange_Y,RotateRange_Z), "time", RotateTime, "delay", RotateDelay, "easetype", tweenEaseType, "looptype", tweenLoopType));
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{ 
		// With useEnable true, Start does nothing, so this path alone starts the tween, once per
		// activation.
		if(useEnable == true)
		{ 
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString(); 
			      
			iTween.RotateBy(this.gameObject, iTween.Hash("amount",new Vector3(RotateRange_X,RotateRange_Y,RotateRange_Z), "time", RotateTime, "delay", RotateDelay, "easetype", tweenEaseType, "looptype", tweenLoopType));
		}
	}
}
