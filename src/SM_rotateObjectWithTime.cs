/*
 * Rotates the object by Speed_X/Y/Z degrees per second each frame until LiveTime counts down past
 * zero. It uses local axes when isLocal is true and world axes otherwise.
 */
using UnityEngine;

public class SM_rotateObjectWithTime : MonoBehaviour {

	public float Speed_X;
	public float Speed_Y;
	public float Speed_Z;
	public float LiveTime;
	public bool isLocal;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(LiveTime > 0)
		{
			// For example, Speed_Y 90 with LiveTime 2 turns the object about 180 degrees.
			LiveTime -= Time.deltaTime;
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
}
