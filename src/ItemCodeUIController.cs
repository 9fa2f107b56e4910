/*
 * Lets the player redeem an item code and shows what it granted. Setup caches the claim service,
 * the reward panel, the home screen's energy, gold and gem tabs and the inbox icon, and restores a
 * code saved under "SaveItemCode" into the input. ClaimRewardFromItemCode hands this controller to
 * the service and sends the code. ClaimRewardResult turns the returned gifts into name and amount
 * lists for the reward panel, opens it and refreshes the tabs and icon.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ItemCodeUIController : MonoBehaviour 
{
	public UIInput itemCodeInput;
	
	private ItemCodeSystem_Service itemCode_service;
	
	private QuestRewardUIController questRewardUIController;
	private ShowMoneyAndDiamond energyTab;
	private ShowMoneyAndDiamond goldTab;
	private ShowMoneyAndDiamond gemTab;
	private GiftboxNotificationIcon giftboxNotiIcon;
	private bool isGetComponent;
	
	// Use this for initialization
	void Start () 
	{
		if(!isGetComponent)
		{
			GetAllComponent();
		}
	}
	private void GetAllComponent()
	{
		itemCode_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ItemCodeSystem_Service>();
		questRewardUIController = transform.Find("Reward_Panel").GetComponent<QuestRewardUIController>();
		energyTab = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Energy_Tab").GetComponent<ShowMoneyAndDiamond>();
		goldTab = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
		gemTab = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
		giftboxNotiIcon = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").GetComponent<GiftboxNotificationIcon>();
		// An empty or missing saved code leaves the input unchanged.
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("SaveItemCode")))
		{
			itemCodeInput.value = PlayerPrefs.GetString("SaveItemCode");
			itemCodeInput.UpdateLabel();
		}
		isGetComponent = true;
	}
	public void ClaimRewardFromItemCode(string itemCode)
	{
		Debug.Log(itemCode);
		itemCode_service.SetItemCodeController(this);
		itemCode_service.sendClaimItemCode(itemCode);
	}

	public void ClaimRewardResult(List<Gift> rewardList)
	{
		List<string> rewardNameList = new List<string>();
		List<string> rewardAmountList = new List<string>();
		
		// Each gift adds exactly one name/amount pair, checked in the order gold, gem, energy,
		// medal, so a gift carrying both gold and gems lists only the gold. A gift with none of
		// these is listed by its item id and amount.
		foreach (Gift gift in rewardList)
		{
			if(gift.getGold() > 0)
			{
				rewardNameList.Add("gold");
				rewardAmountList.Add(gift.getGold().ToString());
			}
			else if(gift.getGem() > 0)
			{
				rewardNameList.Add("gem");
				rewardAmountList.Add(gift.getGem().ToString());
			}
			else if(gift.getEnergy() > 0)
			{
				rewardNameList.Add("energy");
				rewardAmountList.Add(gift.getEnergy().ToString());
			}
			else if(gift.getMedal() > 0)
			{
				rewardNameList.Add("medal");
				rewardAmountList.Add(gift.getMedal().ToString());
			}
			else
			{
				rewardNameList.Add(gift.getItemId().ToString());
				rewardAmountList.Add(gift.getAmount().ToString());
			}
		}
		questRewardUIController.Set_RewardList(rewardNameList, rewardAmountList);
		// Scales the reward panel to full size over 0.05 seconds to show it.
		TweenScale.Begin(questRewardUIController.gameObject, 0.05f, Vector3.one);
		// Refreshes the tabs and inbox icon so they reflect values changed by the claim.
		SetAllAmountUI();
	}
	private void SetAllAmountUI()
	{
		energyTab.SetValue();
		goldTab.SetValue();
		gemTab.SetValue();
		giftboxNotiIcon.ShowNotiIcon();
	}
}
