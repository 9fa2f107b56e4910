/*
 * Creates a child object on the first click. Later clicks bring back that same object by enabling
 * it, fading it in or moving it to Object_Position. The object comes from the Object_to_create
 * prefab or, when isAssetbundle is set, from an asset bundle through GameInstantiateUtility on
 * Game_System_Manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Instantiate_Object_Child : MonoBehaviour {
	public GameObject Object_to_create;
	public GameObject Parent_Object;
	public Vector3 Object_Position;
	public string Object_Name;
	public string ParentPathName;
	public string AssetBundleName;
	public float delayTime;

	public bool isMoveInAfterCreate;
	public bool isEnable;
	public bool isAlpha;

	public bool isAssetbundle;

	protected GameObject currentObject;

	void OnClick() {
		CreateObject();
	}

	protected void CreateNewObject() {
		// Spawned far from the origin, and it stays there until MoveObject sets its local
		// position.
		currentObject = Instantiate(Object_to_create, new Vector3(-1000,-1000,-1000), new Quaternion(0,0,0,0)) as GameObject;

		// ParentPathName is looked up only when Parent_Object is unassigned, and the result stays
		// in the field for later calls.
		if(Parent_Object == null)
			Parent_Object = GameObject.Find(ParentPathName);
		currentObject.transform.parent = Parent_Object.transform;

		if(isMoveInAfterCreate == true) {
			MoveObject();
		}

		if(Object_Name != string.Empty)
			currentObject.name = Object_Name;
	}

	protected IEnumerator CreateNewObjectFromAssetbundle() {
		GameInstantiateUtility gameInstantiateUtility = GameObject.Find ("Game_System_Manager").GetComponent<GameInstantiateUtility> ();

		if (Parent_Object == null)
			Parent_Object = GameObject.Find (ParentPathName);
		yield return StartCoroutine (gameInstantiateUtility.CreateObjectWithParentFromAssetbundle (AssetBundleName, Object_Name, Parent_Object, (x) => {
			currentObject = x;
		}));
		// Only the loader's callback sets currentObject, so if it yields nothing the move and
		// rename are skipped.
		if(currentObject != null){
			if (isMoveInAfterCreate == true) {
				MoveObject ();
			}

			if (Object_Name != string.Empty)
				currentObject.name = Object_Name;
		}
	}
	protected void MoveObject() {
		currentObject.transform.localPosition = Object_Position;
	}

	protected void EnableObject() {
		currentObject.SetActive(true);
	}

	protected void AlphaObject() {
		TweenAlpha.Begin(currentObject, delayTime, 1.0f);
	}

	public void CreateObject() {
		if (currentObject == null) {
			if (isAssetbundle == true) {
				StartCoroutine (CreateNewObjectFromAssetbundle ());
			} else {
				CreateNewObject ();
			}
		} else {
			// isEnable takes precedence over isAlpha, and with neither set the object is moved to
			// Object_Position.
			if (isEnable == true) {
				EnableObject ();
			} else if (isAlpha == true) {
				AlphaObject ();
			} else {
				MoveObject ();
			}
		}
	}
}
