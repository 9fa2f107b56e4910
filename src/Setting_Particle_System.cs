/*
 * At start, sets every particle system on this object and on all its descendants to world or local
 * simulation space, according to isWorld.
 */
using UnityEngine;
public class Setting_Particle_System : MonoBehaviour {

	public bool isWorld;
	void Start () {
		SettingParticleSystem_SimulationSpace(transform);
	}
	
	void SettingParticleSystem_SimulationSpace (Transform thisTran){
		ParticleSystem thisPS = thisTran.GetComponent<ParticleSystem>();
		if(thisPS != null)
		{

            ParticleSystem.MainModule tempMain = thisPS.main;
			if(isWorld)
			{
                tempMain.simulationSpace = ParticleSystemSimulationSpace.World;
            }else{
                tempMain.simulationSpace = ParticleSystemSimulationSpace.Local;
            }
		}
		// The walk is depth-first. Objects without a ParticleSystem are skipped, but their
		// children are still visited.
		for(int i = 0 ; i < thisTran.childCount ; i++){
			
			SettingParticleSystem_SimulationSpace(thisTran.GetChild(i));
		}
	}
	
	
}
