/*
 * Starts an iTween MoveBy that shifts the object by MoveRange_X/Y/Z over MoveTime seconds after
 * MoveDelay, with the ease and loop style chosen in the inspector. With useEnable false the tween
 * starts once, from Start; with useEnable true it starts from OnEnable on every activation.
 */
using UnityEngine;

public class SM_tweenObject : MonoBehaviour {

	public float MoveTime;
	public float MoveDelay;
	public float MoveRange_X;
	public float MoveRange_Y;
	public float MoveRange_Z;
	
	/// <summary>
	/// Each member name becomes a string through ToString and is passed to iTween as the easetype,
	/// so every name has to match one that iTween accepts.
	/// </summary>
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
	string tweenEaseType;
	string tweenLoopType;
	public bool isLocal;
	public bool isReset = false;
	public bool useEnable = false;

	// Use this for initialization
	void Start () {
		
		if(useEnable == false)
		{
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString();
			
			iTween.MoveBy(this.gameObject, iTween.Hash("amount",new Vector3(MoveRange_X,MoveRange_Y,MoveRange_Z), "time", MoveTime, "delay", MoveDelay, "easetype", tweenEaseType, "looptype", tweenLoopType));
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{ 
		if(useEnable == true)
		{ 
			// The strings are rebuilt on each enable, so a change to easeType or loopType between
			// activations takes effect on the next one.
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString(); 
			      
		    iTween.MoveBy(this.gameObject, iTween.Hash("amount",new Vector3(MoveRange_X,MoveRange_Y,MoveRange_Z), "time", MoveTime, "delay", MoveDelay, "easetype", tweenEaseType, "looptype", tweenLoopType));
		}
	}
}
