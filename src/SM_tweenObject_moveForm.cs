using UnityEngine;

public class SM_tweenObject_moveForm : MonoBehaviour {

	public float MoveTime;
	public float MoveDelay;
	public float Position_X;
	public float Position_Y;
	public float Position_Z;
	
	/// <summary>
	/// The member names are passed to iTween as text through ToString, so each name must match an
	/// iTween ease type. Renaming one changes the easing.
	/// </summary>
	public enum EaseType{
	    linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine,
	    easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce,
	    easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
	}
	
	/// <summary>
	/// These names are also passed to iTween as text and must match its loop types.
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
		
		// With useEnable false the tween runs once, in Start.
		if(useEnable == false)
		{
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString();
			      
			// MoveFrom places the object at the given position and moves it back to where it
			// stood. isLocal true makes that point a local position, false a world one.
			iTween.MoveFrom(this.gameObject, iTween.Hash("Position", new Vector3(Position_X, Position_Y, Position_Z), "time", MoveTime, "delay", MoveDelay, "easetype", tweenEaseType, "looptype", tweenLoopType, "islocal", isLocal));
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{ 
		// With useEnable true, every enable replays the move from the given point.
		if(useEnable == true)
		{ 
			tweenEaseType = easeType.ToString();
			tweenLoopType = loopType.ToString(); 
			      
			iTween.MoveFrom(this.gameObject, iTween.Hash("Position", new Vector3(Position_X, Position_Y, Position_Z), "time", MoveTime, "delay", MoveDelay, "easetype", tweenEaseType, "looptype", tweenLoopType, "islocal", isLocal));
		}
	}
}
