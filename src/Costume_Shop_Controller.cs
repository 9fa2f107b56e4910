/*
 * Shows the character showcase model. Update_Model destroys the object at "Model_Spot/Model" and
 * instantiates the prefab chosen by sex, class and costume under Model_Spot. It names the new
 * object Model so the next call finds and replaces it.
 */
using UnityEngine;

public class Costume_Shop_Controller : MonoBehaviour {

	public string character_class;
	public string character_sex;
	public string costume;

	GameObject MODEL;

	void Start () {
		character_class = "WARRIOR";
		character_sex =  "MALE";
		costume = "Basic";
		Update_Model ();    
	}

	public void change_class ( string class_input ){
		character_class = class_input;
		Update_Model ();
	}

	public void Update_Model () {

		MODEL = GameObject.Find ( "Model_Spot/Model" );
		if (MODEL != null) {
			Destroy (MODEL);
		}

		// The defaults set in Start load Prefabs/CharacterShowCase/MALE_WARRIOR/Basic. A missing
		// prefab makes Instantiate receive null.
		MODEL = (GameObject)Instantiate (Resources.Load ("Prefabs/CharacterShowCase/" + character_sex + "_" + character_class + "/" + costume, typeof(GameObject))); 
		MODEL.name = "Model";
		MODEL.transform.parent = GameObject.Find ( "Model_Spot" ).transform;
		MODEL.transform.localPosition = new Vector3 (0f, 0f, 0f);
		MODEL.transform.localEulerAngles = new Vector3 (0f, 170f, 0f);
		// Every model gets the same placement, a 170-degree turn and eight-fold scale, whatever
		// the costume.
		MODEL.transform.localScale = new Vector3 (8f, 8f, 8f);
	}
}
