/*
 * Scrolls this object vertically at Speed per second and jumps it back to y 700 below -700.
 */
using UnityEngine;

public class Fishing_Water_Scroll : MonoBehaviour {

	public float Speed;
	void Start () {
	
	}

	void Update () {
	
		if(gameObject.transform.localPosition.y < -700f){
			gameObject.transform.localPosition = new Vector3(54f, 700f, 0f);
		}
		gameObject.transform.Translate(new Vector3(0f, Speed*Time.deltaTime, 0f));
	}

}
