/*
 * While isShow is set, writes a frame-rate reading to this object's label about every 0.25 seconds
 * of scaled time.
 */
using UnityEngine;

public class Check_FPS_Realtime : MonoBehaviour 
{
	private float resetTime = 0.25f;
	private UILabel FPS;
	private float runTime;

	public bool isShow;
	// Use this for initialization
	void Start () 
	{
		FPS = gameObject.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isShow)
		{
			if(runTime < resetTime)
			{
				runTime += Time.deltaTime;
			}
			else
			{
				if(Time.timeScale != 0)
				{
					// Dividing by timeScale recovers the unscaled frame time, so deltaTime 0.01 at
					// timeScale 0.5 reads 50.
					FPS.text = "FPS : "+Mathf.RoundToInt(1f/(Time.deltaTime/Time.timeScale));
				}
				runTime = 0;
			}
		}
	}
}
