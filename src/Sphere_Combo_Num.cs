using UnityEngine;

public class Sphere_Combo_Num : MonoBehaviour 
{
	public UISprite Num;
	public int currentComboNum;
	public bool isStop;
  
  private UIPanel ComboPanel;
  private bool isMoving;
	
	// Use this for initialization
	void Start () 
  {
    ComboPanel = gameObject.GetComponent<UIPanel>();
    MovingNumber();
	}

	// Update is called once per frame
	void Update () 
  {
	  // Needs a sprite named num_N in the atlas for every combo value shown.
	  Num.spriteName = "num_" + currentComboNum;
    
    // Combos of 1, and the value 99, are hidden off-screen.
    if (currentComboNum > 1 && currentComboNum != 99 && !isStop) {
    	ComboPanel.transform.localPosition = new Vector3 (395, -305.5f, -2);
    	Num.alpha = 1;
    	// Starts the looping tweens only when they are not already running.
    	if (!isMoving) MovingNumber ();
    }
    else {
    	iTween.Stop(Num.gameObject);
    	isMoving = false;
    	ComboPanel.transform.localPosition = new Vector3 (-1000, -1000, -2);
    	Num.alpha = 0;
    }
	}
	
	/// <summary>
	/// Play Panel Morphing
	/// </summary>
	void MovingNumber() 
  {
		isMoving = true;
		Num.gameObject.transform.localScale = new Vector3 (0.68f, 0.9f, 1.0f);
		iTween.ScaleBy(Num.gameObject, iTween.Hash("amount", new Vector3(1.3f, 1.3f, 1.0f), "time", 0.5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
		iTween.ShakePosition(Num.gameObject, iTween.Hash("amount",new Vector3(0.03f, 0.03f, 0),"islocal",false,"time",.5f,"easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}
}
