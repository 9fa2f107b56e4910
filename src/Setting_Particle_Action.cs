/*
 * Stops looping on a particle object and its child systems so they finish their current cycle,
 * then destroys the object after a delay.
 */
using UnityEngine;
public class Setting_Particle_Action : MonoBehaviour {
	
	ParticleSystem mainProperty;
	ParticleSystem[] subProperty;

	// Use this for initialization
	void Start () {
		mainProperty = GetComponent<ParticleSystem>();
		// GetComponentsInChildren also returns the system on this object, so the main system is in
		// this array too.
		subProperty= GetComponentsInChildren<ParticleSystem>();
	}
	
	public void StopAllParticle(){
		if(mainProperty != null){


            ParticleSystem.MainModule tempMain = mainProperty.main;
			tempMain.loop = false;


			if(subProperty != null)
			{
				for(int i = 0 ; i < subProperty.Length ; i++)
				{

                    ParticleSystem.MainModule tempMain2 = subProperty[i].main;
                    tempMain2.loop = false;

				}
				
			}
		}
	}
	
	public void DestroyThisParticle(float delay){
		// This covers a call that arrives before Start has filled the references.
		if(mainProperty == null)
		{
			GetAllComponent();
		}
		StopAllParticle();
		Destroy(gameObject,delay);
	}
	
	void GetAllComponent()
	{
		mainProperty = GetComponent<ParticleSystem>();
		subProperty= GetComponentsInChildren<ParticleSystem>();
	}
}
