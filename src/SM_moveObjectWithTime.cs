/*
 * Moves the object each frame by Speed_X/Y/Z units per second until LiveTime runs out. It uses its
 * own axes when isLocal is true and world axes otherwise.
 */
using UnityEngine;

public class SM_moveObjectWithTime : MonoBehaviour {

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
		
		// Example: a speed of (0, 2, 0) with LiveTime 1.5 moves about 3 units. The last frame can
		// take LiveTime below zero, and that ends the motion.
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
