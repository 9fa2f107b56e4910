/*
 * Receives server notifications and shows them as announcements through Game_Notification_Manager:
 * server closing, event start and end, event results and broadcast messages. initialize binds the
 * five callbacks on the notification listener and has to run again whenever the NetworkManager is
 * restarted, which MainSystem_Service does. Event results also add a text summary of the rewards
 * and pass the changed gifts to the UserDataManager.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.notificationSystem;
using System.Collections.Generic;

public class NotificationSystem_Service : MonoBehaviour {
	NetworkManager nwMgr;
	NotificationSystemListener nsl;

	public EventDataManager eventManger;
	public ItemManager itemManager;
	public UserDataManager userManager;

	public Game_Notification_Manager gameNotiManager;

	void Start () {
		initialize ();
	}

	public void initialize(){
		nwMgr = NetworkManager.getSingleton ();

		nsl = (NotificationSystemListener) nwMgr.getSystemListener (SystemListenerType.NOTIFICATION_SYSTEM_LISTENER);
		nsl.setOnCloseServerNotificationRs (new NotificationSystemListener.OnCloseServerNotificationRs (onCloseServerNotificationRs));
		nsl.setOnStartEventNotificationRs (new NotificationSystemListener.OnStartEventNotificationRs (onStartEventNotificationRs));
		nsl.setOnEndEventNotificationRs (new NotificationSystemListener.OnEndEventNotificationRs (onEndEventNotificationRs));
		nsl.setOnEventResultNotificationRs (new NotificationSystemListener.OnEventResultNotificationRs (onEventResultNotificationRs));
		nsl.setOnBroadcastMessageRs (new NotificationSystemListener.OnBroadcastMessageBc (onOnBroadcastMessageRs));
	}

	private void onOnBroadcastMessageRs (string message) {
		addLog(message);
		gameNotiManager.AddAnnounceToList (message);
	}

	/// <summary>
	/// Logs each gift, then announces the message with the reward summary inside a colour tag
	/// closed by "[-]", and finally applies the changed gift list to the user data.
	/// </summary>
	private void onEventResultNotificationRs (int eventId, string message, List<Gift> changedGiftList) {
		addLog(eventId+" : "+message);

		addLog("change gift list: ");
		foreach(Gift gift in changedGiftList){
			addLog(gift.toString());
		}
		
		gameNotiManager.AddAnnounceToList ("[FFFF00FF]" + message + SetGiftText(changedGiftList) + "[-]");			

		userManager.editUserGiftWithChangedGiftList(changedGiftList);
	}

	private void onEndEventNotificationRs (int eventId, string message) {
		addLog(eventId+" : "+message);
		gameNotiManager.AddAnnounceToList (message);
	}

	private void onStartEventNotificationRs (int eventId, string message) {
		addLog(eventId+" : "+message);		
		gameNotiManager.AddAnnounceToList (message);
	}
	
	private void onCloseServerNotificationRs (string message) {
		addLog(message);
		gameNotiManager.AddAnnounceToList (message);
	}
	
	/// <summary>
	/// All logging in this class goes through here to the Unity console.
	/// </summary>
	public void addLog(string log){
		Debug.Log(log);
	}
	
	/// <summary>
	/// Each gift is described by the first positive amount among gem, energy, gold and medal,
	/// falling back to an item looked up by its id, shown with its amount. A gift of 5 gems
	/// followed by a gift of 2 of some item gives " [ &lt;diamond label&gt; x5 &lt;item name&gt; x2
	/// ]". A null list gives " [ ]".
	/// </summary>
	private string SetGiftText(List<Gift> extraGift){
		string resultText = " [ ";
		
		if (extraGift != null) {
			foreach (Gift gift in extraGift) {
				if (gift.getGem () > 0) {
					resultText += GameWordingUtility.Get_NormalLocalize ("label_diamond") + " x" + gift.getGem () + " ";
				} else if (gift.getEnergy () > 0){
					resultText += GameWordingUtility.Get_NormalLocalize ("label_energy") + " x" + gift.getEnergy () + " ";
				} else if (gift.getGold () > 0){
					resultText += GameWordingUtility.Get_NormalLocalize ("label_gold") + " x" + gift.getGold () + " ";
				} else if (gift.getMedal () > 0){
					resultText += GameWordingUtility.Get_NormalLocalize ("label_pvpmedal") + " x" + gift.getMedal () + " ";
				} else {
					Item item = itemManager.Find_Item(gift.getItemId().ToString());
					resultText += GameWordingUtility.Get_ItemLocalize (item._name, item._lv) + " x" + gift.getAmount () + " ";
				}
			}
		}
		
		resultText += "]";
		
		return resultText;
	}	
}
