/*
 * Pressing S plays a stage-clear sequence: the header scales in from zero and fades up with a
 * firework, then the loot panel and half a second later the button panel fade in.
 */
using UnityEngine;
using System.Collections;

public class Test_Stage_Clear : MonoBehaviour {

    public GameObject Header_Panel;
    public GameObject Loot_Panel;
    public GameObject Button_Panel;
	public GameObject Firework_Particle;
	// Use this for initialization
	void Start () {
	
	}
	
	IEnumerator Complete_Flow()
	{
		iTween.ScaleFrom(Header_Panel,iTween.Hash("scale",new Vector3(0,0,0),"time",0.5f,"easetype",iTween.EaseType.easeOutBack));
		TweenAlpha.Begin(Header_Panel, 0.15f, 1f);
		Instantiate (Firework_Particle, new Vector3 (0f, 0.827f, 0f), Quaternion.identity); 
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(Loot_Panel, 0.2f, 1f);
		
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(Button_Panel, 0.15f, 1f);
	}
	
	void Update () {

        // Each press starts a new coroutine, so repeated presses run overlapping sequences.
        if (Input.GetKeyDown(KeyCode.S) == true)
            StartCoroutine(Complete_Flow());
		
	}
}
