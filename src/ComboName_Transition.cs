using UnityEngine;

public class ComboName_Transition : MonoBehaviour {
	
	public float timeOut;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(timeOut > 0){
			timeOut -= Time.deltaTime;
		}else{
			// Once timeOut reaches zero this runs every frame, restarting both tweens; the scale
			// target grows by 1.2 from the current scale each time.
			TweenAlpha.Begin(gameObject, 0.1f, 0f);
			TweenScale.Begin(gameObject, 0.2f, new Vector3(gameObject.transform.localScale.x * 1.2f, gameObject.transform.localScale.y * 1.2f, 1f));
		}
	}
}
