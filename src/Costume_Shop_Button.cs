/*
 * Maps button_type to a change on the Costume_Shop_Controller under "UI Root/Camera". Type 0
 * toggles sex between MALE and FEMALE, types 1 to 3 each set a costume, and every change rebuilds
 * the model; other values only log.
 */
using UnityEngine;

public class Costume_Shop_Button : MonoBehaviour {

	public int button_type;

	Costume_Shop_Controller Controller;

	void Start(){
		Controller = GameObject.Find ("UI Root/Camera").GetComponent <Costume_Shop_Controller> ();
	}

	void OnClick () {
		Debug.Log ("Click :" + button_type);
		if (button_type == 0) {
			// Any value other than "MALE", null included, switches to "MALE".
			if (Controller.character_sex == "MALE") {
				Controller.character_sex = "FEMALE";
				Controller.Update_Model ();
			} else {
				Controller.character_sex = "MALE";
				Controller.Update_Model ();
			}
		} 
		if (button_type == 1) {
			Controller.costume = "CTAL00000";
			Controller.Update_Model ();
		}
		if (button_type == 2) {
			Controller.costume = "Basic";
			Controller.Update_Model ();
		}
		if (button_type == 3) {
			Controller.costume = "CTAL00001";
			Controller.Update_Model ();
		}
	}

}
