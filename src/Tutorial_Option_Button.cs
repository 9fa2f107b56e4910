/*
 * Opens one tutorial panel, chosen by name from eight prefab fields, and lets the whole menu be
 * closed. Create_Tutorial compares the name against fixed strings. The matching branch
 * instantiates its prefab, parents it under this object, places it, resets its scale and fades it
 * in. A name that matches no branch creates nothing, and each call adds another panel without
 * removing earlier ones.
 */
using UnityEngine;

public class Tutorial_Option_Button : MonoBehaviour {
	public GameObject TU_Battle, TU_Status, TU_Sphere, TU_Food, TU_Blacksmith, TU_Shop, TU_Storage, TU_Guild;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Create_Tutorial(string tutorialName){
		if(tutorialName == "Battle"){
			GameObject selected_panel = Instantiate(TU_Battle) as GameObject;
			// Assigning parent this way keeps the world transform, so the local position and scale
			// are set afterwards to place the panel relative to this object.
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			// Tweens the new panel's alpha to 1 over 0.1 seconds.
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Status"){
			GameObject selected_panel = Instantiate(TU_Status) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Sphere"){
			GameObject selected_panel = Instantiate(TU_Sphere) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Food"){
			GameObject selected_panel = Instantiate(TU_Food) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Blacksmith"){
			GameObject selected_panel = Instantiate(TU_Blacksmith) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Shop"){
			GameObject selected_panel = Instantiate(TU_Shop) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Storage"){
			GameObject selected_panel = Instantiate(TU_Storage) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			// Unlike the other tutorials, the storage panel sits at the parent's origin rather
			// than 70 units below it.
			selected_panel.transform.localPosition = new Vector3(0, 0, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}else if(tutorialName == "Guild"){
			GameObject selected_panel = Instantiate(TU_Guild) as GameObject;
			selected_panel.transform.parent = gameObject.transform;
			selected_panel.transform.localPosition = new Vector3(0, -70f, 0);
			selected_panel.transform.localScale =  Vector3.one;
			TweenAlpha.Begin(selected_panel, 0.1f, 1);

		}
	}
	
	// Close Panel
	public void ClosePanel(){
		// Destroying this object also destroys any tutorial panels created as its children.
		Destroy(gameObject);		
	}
}
