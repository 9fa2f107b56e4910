using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Instantiate_ObjectList_Child : Instantiate_Object_Child {

	[SerializeField]
	string[] objectNameList;
	[SerializeField]
	string[] assetBundleNameList;

	[SerializeField]
	bool[] checkReview;

	List<GameObject> currentObjectList;
	UserDataManager user_manager;

	/// <summary>
	/// Only the first click loads objects; later clicks reveal the ones already loaded.
	/// </summary>
	void OnClick(){
		CreateObjectList ();
	}

	public void CreateObjectList(){
		if (currentObjectList == null) {
			currentObjectList = new List<GameObject> ();
		}

		StartCoroutine(CreateNewObjectListFromAssetbundle());
	}

	IEnumerator CreateNewObjectListFromAssetbundle(){
		for (int i = 0; i < objectNameList.Length; ++i) {
			if (CanCreate (checkReview [i])) {
				// An index past the list's end means that entry has not been loaded yet. Each load
				// finishes before the next entry starts.
				if (i >= currentObjectList.Count) {
					AssetBundleName = assetBundleNameList [i];
					Object_Name = objectNameList [i];
					yield return StartCoroutine (CreateNewObjectFromAssetbundle ());
					currentObjectList.Add (currentObject);
				} else {
					currentObject = currentObjectList [i];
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
	}

	/// <summary>
	/// Entries flagged in checkReview are skipped when the current user is marked as a review
	/// account. The manager lookup is done once and cached.
	/// </summary>
	bool CanCreate(bool checkReview){
		if (user_manager == null) {
			user_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren <UserDataManager> ();
		}

		bool retVal = true;

		if (checkReview == true) {
			if (user_manager.GetCurrentUserData()._isReview == true) {
				retVal = false;				
			}
		}

		return retVal;
	}
}
