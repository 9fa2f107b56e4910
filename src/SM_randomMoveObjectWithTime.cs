/*
 * Moves the object for LiveTime seconds like a timed translation, but draws a fresh random speed
 * per axis from its min/max range every frame, so the path jitters.
 */
using UnityEngine;

public class SM_randomMoveObjectWithTime : MonoBehaviour {

	public float Speed_X;
	public float SpeedMin_X;
	public float SpeedMax_X;
	public float Speed_Y;
	public float SpeedMin_Y;
	public float SpeedMax_Y;
	public float Speed_Z;
	public float SpeedMin_Z;
	public float SpeedMax_Z;
	public float LiveTime;
	public bool isLocal;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Speed_X/Y/Z are overwritten every frame, even after LiveTime ends, so values typed into
		// them have no effect. With min 1 and max 3, the mean speed is about 2 units per second.
		Speed_X = Random.Range(SpeedMin_X, SpeedMax_X);
		Speed_Y = Random.Range(SpeedMin_Y, SpeedMax_Y);
		Speed_Z = Random.Range(SpeedMin_Z, SpeedMax_Z);
		
		if(LiveTime > 0)
		{
			LiveTime -= Time.deltaTime;
			if(isLocal == true)
			{
				gameObject.transform.Translate (new Vector3 (Speed_X, Speed_Y, Speed_Z) * Time.deltaTime);
			}
			else
			{
				gameObject.transform.Translate (new Vector3 (Speed_X, Speed_Y, Speed_Z) * Time.deltaTime, Space.World);
			}
		}
	}
}
