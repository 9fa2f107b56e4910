using UnityEngine;

public class Clock_Arm_Rotate : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Rotate_Arm ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Rotate_Arm()
	{
        // Calls itself on completion, so the arm turns a quarter turn clockwise every 1.5 seconds,
        // without end.
        iTween.RotateBy(this.gameObject, iTween.Hash("z", -0.25f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "delay", 1, "oncomplete", "Rotate_Arm"));
	}
	
}
