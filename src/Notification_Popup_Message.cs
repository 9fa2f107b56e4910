/*
 * Turns a server or client message into display text by scanning it for known substrings and
 * returning the localized string for the first match. The checks run as one if/else chain in a
 * fixed order, so a message that contains several known fragments gets the text of the earliest
 * one. Anything unmatched is tried as a localization key, first with the label_msg_ prefix and
 * then as given.
 */
using UnityEngine;

public class Notification_Popup_Message : MonoBehaviour {

	/// <summary>
	/// Returns the localized text. A null message throws at the first Contains call because nothing
	/// guards it. Matching is a case-sensitive substring search, so the fragment may sit anywhere
	/// inside a longer reply.
	/// </summary>
	public static string CheckMessage(string message){
		Debug.Log ("Check :" + message);
		// Every branch below assigns text, so this empty value is only a starting point. Putting
		// string.Empty in front of a lookup leaves the looked-up string unchanged.
		string text = string.Empty;
		if (message.Contains ("invalidUsernameOrPassword")) {
			text = string.Empty + Localization.Get ("label_msg_invaliduser");
		}else if(message.Contains ("invalidName")){
			text = string.Empty + Localization.Get ("label_msg_invalidname");
		}else if(message.Contains ("duplicateUsername")){
			text = string.Empty + Localization.Get ("label_msg_duplicateUsername");
		}else if(message.Contains("duplicateName")){
			text = string.Empty + Localization.Get ("label_msg_duplicatename");
		}else if(message.Contains("notEnoughEnergy")){
			text = string.Empty + Localization.Get ("label_msg_notsnoughenergy");
		}else if(message.Contains("conditionNotMet:complete_stage")){
			text = string.Empty + Localization.Get ("label_msg_stagelock");
		}else if(message.Contains("inventoryFull")){
			text = string.Empty + Localization.Get ("label_msg_inventoryfull");
		}else if(message.Contains("conditionNotMet:min_level")){
			text = string.Empty + Localization.Get ("label_msg_leveltoolow");
		}else if(message.Contains("conditionNotMet:job")){
			text = string.Empty + Localization.Get ("label_msg_wrongclass");
		}else if(message.Contains("conditionNotMet:equip_item_type")){
			text = string.Empty + Localization.Get ("label_msg_cannotinsert");
		}else if(message.Contains("slotFull")){
			text = string.Empty + Localization.Get ("label_msg_slotfull");
		}else if(message.Contains("notEnoughGold")){
			text = string.Empty + Localization.Get ("label_msg_notenoughgold");
		}else if(message.Contains("conditionNotMet:own_item")){
			text = string.Empty + Localization.Get ("label_msg_notenoughmaterial");
		}else if(message.Contains("exceedReopenLimit")){
			text = string.Empty + Localization.Get ("label_msg_exceedopenlimit");
		}else if(message.Contains("invalidReceiptId")){
			text = string.Empty + Localization.Get ("label_msg_invalidreceiptid");
		}else if(message.Contains("invalidItemId")){
			text = string.Empty + Localization.Get ("label_msg_invaliditemid");
		}else if(message.Contains("notEnoughGem")){
			text = string.Empty + Localization.Get ("label_msg_notenoughdiamond");
		}else if(message.Contains("notEnoughDiamond")){
			text = string.Empty + Localization.Get ("label_msg_notenoughdiamond");
		}else if(message.Contains("notEnoughMedal")){
			text = string.Empty + Localization.Get ("label_msg_notenoughmedal");
		}else if(message.Contains("exceedReviveLimit")){
			text = string.Empty + Localization.Get ("label_msg_exceedrevivelimit");
		}else if(message.Contains("notOwnItem")){
			text = string.Empty + Localization.Get ("label_msg_notownitem");
		}else if(message.Contains("noRequestData")){
			text = string.Empty + Localization.Get ("label_msg_noRequestData");
        }else if(message.Contains("alreadyInGuild")){
            text = string.Empty + Localization.Get ("label_msg_alreadyinguild");
        }else if(message.Contains("alreadyRequest")){
            text = string.Empty + Localization.Get ("label_msg_alreadyRequested");
        }else if(message.Contains("min_level")){
			text = string.Empty + Localization.Get ("label_msg_leveltoolow");
		}else if(message.Contains("job")){
			text = string.Empty + Localization.Get ("label_msg_wrongclass");
		}else if(message.Contains("equip_item_type")){
			text = string.Empty + Localization.Get ("label_msg_cannotinsert");
		}else if(message.Contains("own_item")){
			text = string.Empty + Localization.Get ("label_msg_notenoughmaterial");
		}else if(message.Contains("blacksmithToolNotEnought")){
			text = string.Empty + Localization.Get ("label_msg_blacksmithtool");
		}else if(message.Contains("inventorySlotNotEnought")){
			text = string.Empty + Localization.Get ("label_msg_inventoryfull");
		}else if(message.Contains("moneyNotEnought")){
			text = string.Empty + Localization.Get ("label_msg_notenoughgold");
		}else if(message.Contains("equipSphere")){
			text = string.Empty + Localization.Get ("label_msg_equipspheresell");
		}else if(message.Contains("equipItem")){
			text = string.Empty + Localization.Get ("label_msg_equipItemsell");
		}else if(message.Contains("sellItemNotEnough")){
			text = string.Empty + Localization.Get ("label_msg_sellItemNotEnough");
		}else if(message.Contains("buyItemNotEnough")){
			text = string.Empty + Localization.Get ("label_msg_buyItemNotEnough");
		}else if(message.Contains("noItem")){
			text = string.Empty + Localization.Get ("label_msg_invaliditemid");
		}else if(message.Contains("buySuccess_giftbox")){
			text = string.Empty + Localization.Get ("label_msg_buysuccess") + " " + Localization.Get ("label_msg_senttogiftbox");
		}else if(message.Contains("buySuccess")){
			text = string.Empty + Localization.Get ("label_msg_buysuccess");
		}else if(message.Contains("buyFail")){
			text = string.Empty + Localization.Get ("label_msg_buyfail");
		}else if(message.Contains("productIdNotMatch")){
			text = string.Empty + Localization.Get ("label_msg_productIdNotMatch");
		}else if(message.Contains("noCompletedQuest")){
			text = string.Empty + Localization.Get ("label_msg_noCompletedQuest");
		}else if(message.Contains("characterNotFound")){
			text = string.Empty + Localization.Get ("label_msg_characterNotFound");
		}else if(message.Contains("noActiveTournament")){
			text = string.Empty + Localization.Get ("label_msg_noActiveTournament");
		}else if(message.Contains("takeGiftSuccess")){
			text = string.Empty + Localization.Get ("label_msg_takegiftsuccess");
		}else if(message.Contains("registerSuccess")){
			text = string.Empty + Localization.Get ("label_msg_registersuccess");
        } else if (message.Contains("forgetPasswordSuccess")) {
            text = string.Empty + Localization.Get ("label_msg_forgetpasssuccess");
        } else if (message.Contains ("label_codeincorrect")) {
            text = string.Empty + Localization.Get ("label_codeincorrect");
        } else if (message.Contains ("Password has to match")) {
			text = string.Empty + Localization.Get ("label_msg_passwordmismatch");
		}else if(message.Contains("User name") && message.Contains("is not recognized")){
			text = string.Empty + Localization.Get ("label_msg_usernamenotrecognize");
		}else if(message.Contains("Email is invalid")){
			text = string.Empty + Localization.Get ("label_msg_emailisinvalid");
		} else {
			text = Localization.Get ("label_msg_" + message);
			// If the result still contains label_msg_, for example when the lookup hands back the
			// key it was given, the prefixed key is treated as missing.
			if (text.Contains ("label_msg_")) {
				text = text.Replace ("label_msg_", string.Empty);
				// The raw message is then used as its own key, so for foo the text is whatever
				// Localization.Get returns for foo.
				text = Localization.Get (message);
			}
		}
		return text;
	}
}
