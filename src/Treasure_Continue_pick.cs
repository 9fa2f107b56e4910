/*
 * Handles the treasure panel buttons, chosen by button_ID: 0 takes the reward and starts the chest
 * phase, 1 opens the battle result, and 2 buys one more chest pick with gems. count is the number
 * of the next paid pick; it sets that pick's price, and it stops purchases once it reaches 4.
 */
using UnityEngine;

public class Treasure_Continue_pick : MonoBehaviour
{

	public int button_ID;
	private Battle_Result_Controller Result_Controller;
	public int count;
	private UserDataManager userdataManager;
	
	void Start ()
	{
		Result_Controller = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
		userdataManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<UserDataManager> ();
	}
	
	void OnClick ()
	{
 		TreasureChestBattle_Controller Treasere_Controller = GameObject.Find("Treasure_Chest_Camera").GetComponent<TreasureChestBattle_Controller>();

		// Taking the reward resets this button's count to 1 and calls HideItem, which leads on to
		// the chest opening.
		if(button_ID == 0){
			
			count = 1;
			Treasere_Controller.HideItem();
			GameObject.Find("Gems/Label").GetComponent<UILabel>().text = userdataManager._list[userdataManager.userIndex]._gem;
										  
		} else if(button_ID == 1){

			if(Result_Controller == null)
				Result_Controller = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
			Result_Controller.Show_Item_Result();	   

		} else if(button_ID == 2){

			// On the click, the gem balance is checked as well as the limit; any failure key is
			// shown as a popup.
			string message = CanOpenTreasureMore (true);
			if (message == "success") {
				Debug.Log (count);
				if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
					// Offline only: gems are deducted locally, and count rises so each extra pick
					// costs one unit more; it rises first so TreasureAllowOpen shows the next price.
					userdataManager.MinusGem(GameConstantUtility.OPENMORECHESTPRICE * count);
					transform.parent.Find("Gems").GetComponent<ShowMoneyAndDiamond> ().SetValue ();
					count++;
					TreasureAllowOpen ();
				} else {
					BattleSystem_Service battleService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<BattleSystem_Service> ();
					battleService.sendPickReward ();
				}
				// At count 4 no further pick can pass the check, so the button is scaled to zero.
				if (count >= 4) {
					this.transform.localScale = Vector3.zero;
				}
			} else {
				ShowPopup(message);
			}

		}
 
 
	}

	/// <summary>
	/// Refreshes the gem and price labels, reopens the chests for one more pick, and turns off both
	/// buttons while their panel fades out.
	/// </summary>
	public void TreasureAllowOpen(){
		transform.parent.Find ("Gems/Label").GetComponent<UILabel> ().text = userdataManager.GetCurrentUserData()._gem;
		transform.Find ("Amount").GetComponent<UILabel> ().text = (count * GameConstantUtility.OPENMORECHESTPRICE).ToString ();
		TreasureChestBattle_Controller Treasere_Controller = GameObject.Find("Treasure_Chest_Camera").GetComponent<TreasureChestBattle_Controller>();
		Treasere_Controller.TreasureAllowOpen ();
		GameObject.Find("OpenMore").GetComponent<Collider>().enabled = false;
		GameObject.Find("TakeItem").GetComponent<Collider>().enabled = false;
		TweenAlpha.Begin(GameObject.Find("TreasureButtonPanel"), 0.2f, 0f);
		
	}

	/// <summary>
	/// The limit is checked before gems, so at count 4 the key is exceedReopenLimit even when gems
	/// are short. The price is count times OPENMORECHESTPRICE: one, two, then three times the
	/// constant for counts 1 to 3.
	/// </summary>
	public string CanOpenTreasureMore (bool isCheckWithGem) {
		string message = "success";
		if (count >= 4) {
			message = "exceedReopenLimit";
		} else if (isCheckWithGem && !userdataManager.CanMinusGem(GameConstantUtility.OPENMORECHESTPRICE * count)) {
			message = "notEnoughGem";
		}
		return message;
	}
	
	public void ShowPopup(string msg){
		
		PopupPanel_Setting Popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		Popup.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(msg), false, false);
		Popup.PlayTweenScale(true);
		
	}
 
}
