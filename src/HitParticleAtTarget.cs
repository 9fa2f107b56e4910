/*
 * Plays a scripted hit: after a delay it snaps the camera to a fixed pose, spawns a particle at
 * the target, shakes the camera and plays the target's Hit animation.
 */
using UnityEngine;
using System.Collections;

public class HitParticleAtTarget : MonoBehaviour {

    public GameObject TestParticle;
    public GameObject TestObject;
    public GameObject CameraToShake;
    public GameObject SpeedLine;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	IEnumerator Effect (float delay)
	{
		yield return new WaitForSeconds(delay);
		CameraToShake.transform.localPosition = new Vector3(-4,3.5f,0);
		CameraToShake.transform.localEulerAngles = new Vector3(13,13,-5);
		yield return new WaitForSeconds(0.1f);
		Instantiate(TestParticle,TestObject.transform.position,Quaternion.identity);
		iTween.ShakePosition(CameraToShake, new Vector3(0.7f,0.7f,0.7f),0.6f);
		TestObject.GetComponent<Animation>().Play("Hit");
		// PlayQueued holds Die until Hit has finished, so the death follows the hit instead of
		// cutting it off.
		TestObject.GetComponent<Animation>().PlayQueued("Die");
	}
}
