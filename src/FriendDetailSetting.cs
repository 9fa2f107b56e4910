using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// One row of the friend panel. The first callback is always visit; then, by tab: a friend has
/// delete and battle, a found character has add, a request has delete (refuse) and accept.
/// </summary>
public class FriendDetailSetting : MonoBehaviour {

	public enum FriendType {
		friendList,
		addFriend,
		friendRequest
	}

	public UILabel friendNameText;
	public UILabel friendLevelText;
	public UILabel friendActiveTimeText;
	public UISprite friendSprite;
	public UIButton visitButton;
	public UIButton firstButton;
	public UIButton secondButton;
	public UILabel firstButtonText;
	public UILabel secondButtonText;

	private FriendCharacter currentFriend;
	private FriendType friendType;
	private UIScrollView scrollView;

	public void Set_Friend (FriendCharacter newFriend, FriendType newType, List<EventDelegate.Callback> eventList) {
		currentFriend = newFriend;
		friendType = newType;
		friendNameText.text = currentFriend.getBriefCharacter().getName();
		friendLevelText.text = Localization.Get("label_lv") + " " + currentFriend.getBriefCharacter().getLevel();
		friendActiveTimeText.text = GameWordingUtility.Get_NormalLocalize("label_lastactive") + " : " + currentFriend.getLastActiveTime();
		friendSprite.spriteName = "Player_icon_" + currentFriend.getBriefCharacter().getGender() + "_" + currentFriend.getBriefCharacter().getJob();

		SetButton(visitButton, eventList[0]);
		if (friendType == FriendType.friendList) {
			SetButton(firstButton, eventList[1]);
			SetButton(secondButton, eventList[2]);
			firstButtonText.text = Localization.Get("bt_delete");
			secondButtonText.text = Localization.Get("bt_battle");
		}
		else if (friendType == FriendType.addFriend) {
			SetButton(firstButton, eventList[1]);
			secondButton.gameObject.SetActive(false);
			firstButtonText.text = Localization.Get("bt_add");
		}
		else {
			SetButton(firstButton, eventList[1]);
			SetButton(secondButton, eventList[2]);
			firstButtonText.text = Localization.Get("bt_delete");
			secondButtonText.text = Localization.Get("bt_accept");
		}
	}

	private void SetButton (UIButton button, EventDelegate.Callback callback) {
		// A reused row must not keep the callbacks of the friend it showed before.
		button.gameObject.SetActive(true);
		button.onClick.Clear();
		EventDelegate.Add(button.onClick, callback);
	}

	public FriendCharacter Get_Friend () {
		return currentFriend;
	}

	public void Set_ScrollView (UIScrollView newScrollView) {
		scrollView = newScrollView;
	}
}
