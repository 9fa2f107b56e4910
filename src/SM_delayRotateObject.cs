/*
 * Spins the object at Speed_X/Y/Z degrees per second once DelayTime has counted down below zero,
 * using local or world axes. With isReset, the delay is restored on disable, so the wait repeats
 * on the next activation.
 */
using UnityEngine;

public class SM_delayRotateObject : MonoBehaviour {
	
	public float Speed_X;
	public float Speed_Y;
	public float Speed_Z;
	public float DelayTime;
	private float fixDelay;
	public bool isLocal;
	public bool isReset = false;

	// Use this for initialization
	void Start () {
		fixDelay = DelayTime;
	}
	
	// Update is called once per frame
	void Update () {
	
		DelayTime -= Time.deltaTime;
		if(DelayTime < 0)
		{
		 	if(isLocal == true)
			{
				gameObject.transform.Rotate (new Vector3 (Speed_X, Speed_Y, Speed_Z) * Time.deltaTime);
			}
			else
			{
				gameObject.transform.Rotate (new Vector3 (Speed_X, Speed_Y, Speed_Z) * Time.deltaTime, Space.World);
			}
		}
		
	}
	
	/// <summary>
	/// fixDelay is only set in Start, so if the object is disabled before Start has run, the
	/// restored delay is 0.
	/// </summary>
	void OnDisable()
	{
		if(isReset == true)
		{
			DelayTime = fixDelay;
		}
	}
}
