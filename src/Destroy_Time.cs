/*
 * Destroys its GameObject after Time seconds, counted from Start.
 */
using UnityEngine;

public class Destroy_Time : MonoBehaviour {

	//Destroy_time
	public float	Time;

	void Start () {
		Destroy(this.gameObject, Time);
	}
	
	void Update () {
	
	}
}
