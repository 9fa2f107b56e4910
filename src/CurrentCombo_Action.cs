/*
 * Forwards a click to the attack controller, calling Attack when type is 0 and Block for any other
 * value.
 */
using UnityEngine;

public class CurrentCombo_Action : MonoBehaviour {
	
	public Attack_Controller attackController;
	public int type; //0 - Attack, 1 - Block
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick(){
		if(type == 0){
			attackController.Attack();
		}else{
			attackController.Block();
		}
	}

	public void ResetSphere(){
		attackController.ResetSphere();
	}
}
