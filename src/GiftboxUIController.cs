using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// The gift box (Home_Panel/Inbox_Panel): opening it asks the server for the gift list again
/// (resetGiftbox makes the reply rebuild this list), each row (GiftboxDetailSetting) takes its
/// gift, and what was taken is removed from the list.
/// </summary>
public class GiftboxUIController : MonoBehaviour {

	public GameObject giftDetailPrefab;
	public Transform giftGrid;
	public GiftboxNotificationIcon notificationIcon;

	private GiftSystem_Service gift_service;
	private UserDataManager user_manager;
	private List<Gift> giftList = new List<Gift>();
	private List<GameObject> giftObjectList = new List<GameObject>();
	private bool isFinishUpdateItemInList = false;

	void Start () {
		gift_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GiftSystem_Service>();
		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		gift_service.Set_GiftController(this);
	}

	public void OpenGiftbox () {
		isFinishUpdateItemInList = false;
		gift_service.Set_GiftController(this);
		user_manager.GetCurrentUserData().resetGiftbox = true;
		gift_service.sendGetGiftList();
	}

	public List<Gift> Get_GiftList () {
		return giftList;
	}

	public void Set_GiftItemList (List<Gift> newGiftList) {
		giftList = new List<Gift>(newGiftList);
		StartCoroutine(UpdateItemInList());
	}

	private IEnumerator UpdateItemInList () {
		isFinishUpdateItemInList = false;
		foreach (GameObject giftObject in giftObjectList) {
			Destroy(giftObject);
		}
		giftObjectList.Clear();
		if (giftDetailPrefab != null && giftGrid != null) {
			foreach (Gift gift in giftList) {
				GameObject giftObject = NGUITools.AddChild(giftGrid.gameObject, giftDetailPrefab);
				giftObject.transform.localPosition = new Vector3(0.0f, -120.0f * giftObjectList.Count, 0.0f);
				Gift takeGift = gift;
				giftObject.GetComponent<GiftboxDetailSetting>().Set_GiftItem(gift, () => TakeGift(takeGift));
				giftObjectList.Add(giftObject);
			}
		}
		yield return null;
		if (notificationIcon != null) {
			notificationIcon.ShowNotiIcon();
		}
		isFinishUpdateItemInList = true;
	}

	public void TakeGift (Gift gift) {
		gift_service.Set_GiftController(this);
		gift_service.sendTakeGift(gift.getGiftId(), gift.getSender());
	}

	public bool Get_FinishUpdateItemInList () {
		return isFinishUpdateItemInList;
	}

	public GameObject Get_FirstGiftObject () {
		return giftObjectList.Count > 0 ? giftObjectList[0] : null;
	}

	/// <summary>
	/// Moves the first gift of this item to the top of the list; false when there is none.
	/// </summary>
	public bool SwapItemToFirstObject (int itemId) {
		Gift gift = giftList.Find(x => x.getItemId() == itemId);
		if (gift == null) {
			return false;
		}
		giftList.Remove(gift);
		giftList.Insert(0, gift);
		StartCoroutine(UpdateItemInList());
		return true;
	}

	public void CollectGiftResult (List<Gift> changeGiftList) {
		foreach (Gift gift in changeGiftList) {
			giftList.RemoveAll(x => x.getGiftId() == gift.getGiftId());
		}
		StartCoroutine(UpdateItemInList());
	}

	/// <summary>
	/// An offering gift gives spheres: their names are shown, with the god offering's own wording.
	/// </summary>
	public void CollectGiftResult (List<string> itemIdList, bool isGodOffering) {
		giftList = new List<Gift>(user_manager.GetCurrentUserData()._giftList);
		StartCoroutine(UpdateItemInList());
		ItemManager item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
		string message = Localization.Get(isGodOffering ? "label_godoffering_receive" : "label_offering_receive");
		foreach (string itemId in itemIdList) {
			Item item = item_manager.Find_Item(itemId);
			message += "\n" + (item != null ? GameWordingUtility.Get_ItemLocalize(item._name, item._lv) : itemId);
		}
		PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		popup.SettingPopup(string.Empty, message, false, false);
		popup.PlayTweenScale(true);
	}
}
