/*
 * Sends offering and offering-stone purchase requests for the current player character, then
 * applies the server replies. initialize registers onOfferSphereRs and onBuyOfferingStoneRs with
 * the offering listener. Each send method first shows the loading overlay and stores the
 * Offering_Stone or Camera_Offering that should receive the reply. The reply handlers update the
 * inventory (and the gem count for purchases), pick out items whose id begins with the digit 7,
 * and start the single or multi offering on the stored target. Failures are logged and shown in
 * the message popup, and every reply clears the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler.offeringSystem;
using com.pelroFen.chaosSphere.client.messageHandler;

public class OfferingSystem_Service : MonoBehaviour {
	private NetworkManager nwMgr;
	private OfferingSystemHandler osh;
	private OfferingSystemListener osl;

	private UserDataManager user_manager;
	private CharacterManager character_manager;

	private PopupPanel_Setting Popup_Setting;
	private Offering_Stone offering;
	private Camera_Offering multiOffering;
	private bool isSingle;

	/// <summary>
	/// Callbacks are registered before the managers are found, and every send call reads
	/// character_manager, so sends must come after Start.
	/// </summary>
	void Start () {
		initialize();
		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
	}

	public void initialize() {
		nwMgr = NetworkManager.getSingleton();
		
		osh = (OfferingSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.OFFERING_SYSTEM_HANDLER);
		osl = (OfferingSystemListener)nwMgr.getSystemListener(SystemListenerType.OFFERING_SYSTEM_LISTENER);	

		osl.setOnOfferSphereRs(new OfferingSystemListener.OnOfferSphereRs(onOfferSphereRs));
        osl.setOnBuyOfferingStoneRs(new OfferingSystemListener.OnBuyOfferingStoneRs(onBuyOfferingStoneRs));
	}

	/// <summary>
	/// Maps 1 to true and any other value to false, so Loading(1) and Loading(0) form the show/hide
	/// pair around each request.
	/// </summary>
	private void Loading(int value) {
    	GameSceneUtility.CallLoading((value == 1) ? true : false, true);
    }

    /** Offering **/
	public void sendOfferSphere(string offeringStoneId, Offering_Stone currentOffering) {
    	Loading(1);
    	// isSingle and offering are shared with the reply handlers, and onBuyOfferingStoneRs
    	// routes its reply by whatever the most recent send call stored here.
    	isSingle = true;
    	offering = currentOffering;
    	osh.sendOfferSphere(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), int.Parse(offeringStoneId));
    }

    public void sendBuySingleOffering(int itemPackId, Offering_Stone currentOffering) {
    	Loading(1);
    	isSingle = true;
    	offering = currentOffering;
    	osh.sendBuyOfferingStone(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), itemPackId);
    }

    public void sendBuyMultiOffering(int itemPackId, Camera_Offering currentOffering) {
    	Loading(1);
    	isSingle = false;
    	multiOffering = currentOffering;
    	osh.sendBuyOfferingStone(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), itemPackId);
    }

    private void onOfferSphereRs(bool result, string description, List<Inventory> changedInventoryList) {
    	if(result) {
    		string tempString = string.Empty;

    		foreach (Inventory newInventory in changedInventoryList) {
				// Only the first character of the id is compared. If several items match, the last
				// one wins, and if none match, tempString stays empty and is passed on as is.
				if(newInventory.getItemId().ToString().Substring(0,1) == "7") {
		    		tempString = newInventory.getItemId().ToString();
		    	} 
    		}
    		
    		character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
    		offering.SetOfferingSphere(tempString);
    		StartCoroutine(offering.Begin_Single_Offering());
    	} else {
    		addLog("offerSphereRs fail:" + description);
    		Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        	Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
        	Popup_Setting.PlayTweenScale(true);
    	}
    	Loading(0);
    }

    private void onBuyOfferingStoneRs(bool result, string description, int currentGem, List<Inventory> changedInventoryList) {
    	if(result) {
    		List<string> tempStringList = new List<string>();

    		foreach (Inventory newInventory in changedInventoryList) {
				if(newInventory.getItemId().ToString().Substring(0,1) == "7") {
		    		tempStringList.Add(newInventory.getItemId().ToString());
		    	} 
    		}

    		user_manager.editGemAmount(currentGem);
    		character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));

    		// A single purchase uses only the first matching id, while a multi purchase hands the
    		// whole list, in reply order, to the camera controller.
    		if(isSingle) {
    			offering.SetOfferingSphere(tempStringList[0]);
    			StartCoroutine(offering.Begin_Single_Offering());
    		} else {
    			multiOffering.SetOfferingSphereList(tempStringList);
    			multiOffering.OfferingResult();
    		}
    	} else {
    		addLog("buyOfferingStoneRs fail:" + description);
    		Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        	Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
        	Popup_Setting.PlayTweenScale(true);
    	}
    	Loading(0);
    }
    
    private void addLog(string log) {
    	Debug.Log(log);
    }
}
