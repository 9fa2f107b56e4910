using UnityEngine;

/// <summary>
/// Sends a press of this button, but not its release, to the fishing minigame as Trigger_num.
/// </summary>
public class Fishing_Trigger_Button : MonoBehaviour {

	public int Trigger_num;
	Minigame_Fishing Controller;

	// Use this for initialization
	void Start () {
		Controller = GameObject.Find("MiniGame_Fishing").GetComponent<Minigame_Fishing>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnPress(bool isPressed){
		if(isPressed){
			Controller.PressTrigger(Trigger_num);
		}
	}
}
