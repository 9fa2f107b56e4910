/*
 * Buys a multi offering and shows what it gave. OfferingWithDiamonds picks the pack id by Type and
 * hands this component to the offering service; SetOfferingSphereList stores the sphere ids, and
 * OfferingResult scales the result panel in and fills one label per sphere, 0.3 seconds apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The multi offering on Offering_Root/Camera_Offering: buys a pack of offering stones with
/// diamonds (the item pack after the single one of each kind) and shows every sphere it gave, one
/// result slot each.
/// </summary>
public class Camera_Offering : MonoBehaviour {

	public Offering_Stone.OfferingType Type;
	public int spriteMultiItemPackId = 210;
	public int godMultiItemPackId = 212;
	public UILabel[] resultLabelList = new UILabel[0];
	public GameObject resultPanel;

	private OfferingSystem_Service offering_service;
	private List<string> sphereIdList = new List<string>();

	void Start () {
		offering_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<OfferingSystem_Service>();
	}

	public void OfferingWithDiamonds () {
		// Single_Spirit_Offering uses spriteMultiItemPackId (210 by default); any other type uses
		// godMultiItemPackId (212).
		offering_service.sendBuyMultiOffering(Type == Offering_Stone.OfferingType.Single_Spirit_Offering ? spriteMultiItemPackId : godMultiItemPackId, this);
	}

	public void SetOfferingSphereList (List<string> newSphereIdList) {
		// The list is kept by reference, so later changes the caller makes to it show here too.
		sphereIdList = newSphereIdList;
	}

	public List<string> Get_OfferingSphereList () {
		return sphereIdList;
	}

	public void OfferingResult () {
		StartCoroutine(ShowResult());
	}

	private IEnumerator ShowResult () {
		ItemManager item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
		if (resultPanel != null) {
			TweenScale.Begin(resultPanel, 0.2f, Vector3.one);
		}
		// Stops at the shorter of ids and labels: 10 ids and 8 labels fill 8 labels and leave the
		// last 2 ids unshown.
		for (int i = 0; i < sphereIdList.Count && i < resultLabelList.Length; i++) {
			Item sphere = item_manager.Find_Item(sphereIdList[i]);
			// An id with no item in ItemManager is shown as the raw id.
			resultLabelList[i].text = sphere != null ? GameWordingUtility.Get_ItemLocalize(sphere._name, sphere._lv) : sphereIdList[i];
			yield return new WaitForSeconds(0.3f);
		}
	}

	public void CloseResult () {
		if (resultPanel != null) {
			// Scales x and y to zero and keeps z at 1.
			TweenScale.Begin(resultPanel, 0.2f, new Vector3(0.0f, 0.0f, 1.0f));
		}
	}
}
