/*
 * Drives a reusable NGUI popup. SetButton finds the labels and buttons once and hooks their
 * clicks, and SettingPopup writes the text. Callers queue callbacks per button, and PlayTweenScale
 * grows the popup into view. A click while it is shown hides it, clears the queues if
 * isClearEventOnClose is set, then runs a snapshot of that button's callbacks. The layer and depth
 * methods lift the popup over a tutorial, and a button click restores the saved values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The message popup (Camera/Message_Popup_Panel, its _Extra copy and LearnSkill_Popup_Panel).
/// Children: Title_Label, Message_Label, OK_Button and Cancel_Button (each with a Label).
/// SettingPopup fills it, the OnClickEvent setters add what a button does, PlayTweenScale shows it.
/// A click runs that button's events, then hides the popup.
/// </summary>
public class PopupPanel_Setting : MonoBehaviour {

	public UILabel titleLabel;
	public UILabel messageLabel;
	public UIButton okButton;
	public UIButton cancelButton;

	/// <summary>
	/// RunAndClose ignores clicks while this is false, so a button pressed during the closing tween
	/// does nothing more.
	/// </summary>
	public bool isShow = false;

	private List<EventDelegate.Callback> okEventList = new List<EventDelegate.Callback>();
	private List<EventDelegate.Callback> cancelEventList = new List<EventDelegate.Callback>();
	// A popup shown with PlayTweenScale(true) forgets its button events once closed, so the next
	// caller starts clean; the LearnSkill popup keeps the ones set in its scene.
	private bool isClearEventOnClose = true;
	private bool isSetButton = false;
	/// <summary>
	/// -1 means no layer is saved; the original layer is recorded only on the first change, so
	/// repeated raises still restore it.
	/// </summary>
	private int oldLayer = -1;
	private int oldDepth;
	private const int TUTORIAL_FRONT_LAYER = 5;
	private const int TUTORIAL_FRONT_DEPTH = 400;

	void Awake () {
		SetButton();
	}

	/// <summary>
	/// Awake and SettingPopup both call this, and the flag means each button's handler is added
	/// only once, whichever runs first.
	/// </summary>
	private void SetButton () {
		if (isSetButton) {
			return;
		}
		isSetButton = true;
		if (titleLabel == null) { titleLabel = FindChild<UILabel>("Title_Label"); }
		if (messageLabel == null) { messageLabel = FindChild<UILabel>("Message_Label"); }
		if (okButton == null) { okButton = FindChild<UIButton>("OK_Button"); }
		if (cancelButton == null) { cancelButton = FindChild<UIButton>("Cancel_Button"); }
		if (okButton != null) { EventDelegate.Add(okButton.onClick, OnClickOK); }
		if (cancelButton != null) { EventDelegate.Add(cancelButton.onClick, OnClickCancel); }
	}

	private T FindChild<T> (string childName) where T : Component {
		Transform child = transform.Find(childName);
		return child != null ? child.GetComponent<T>() : null;
	}

	/// <summary>
	/// isChoice shows both buttons (OK and cancel); otherwise only the cancel button closes it.
	/// </summary>
	public void SettingPopup (string title, string message, bool isChoice, bool isKeepOldEvent = false) {
		SetButton();
		if (!isKeepOldEvent && isClearEventOnClose) {
			okEventList.Clear();
			cancelEventList.Clear();
		}
		if (titleLabel != null) { titleLabel.text = title; }
		if (messageLabel != null) { messageLabel.text = message; }
		if (okButton != null) {
			okButton.gameObject.SetActive(isChoice);
			SetButtonText(okButton, Localization.Get("bt_ok"));
		}
		if (cancelButton != null) {
			SetButtonText(cancelButton, Localization.Get(isChoice ? "bt_cancel" : "bt_close"));
		}
	}

	public string GetMessage () {
		return messageLabel != null ? messageLabel.text : string.Empty;
	}

	public void SetButtonLabel (string okKey, string cancelKey) {
		SetButtonText(okButton, Localization.Get(okKey));
		SetButtonText(cancelButton, Localization.Get(cancelKey));
	}

	private void SetButtonText (UIButton button, string text) {
		if (button == null) {
			return;
		}
		UILabel label = button.GetComponentInChildren<UILabel>();
		if (label != null) {
			label.text = text;
		}
	}

	public void SettingOKButton_OnClickEvent (EventDelegate.Callback newEvent) {
		okEventList.Add(newEvent);
	}

	public void SettingCancelButton_OnClickEvent (EventDelegate.Callback newEvent) {
		cancelEventList.Add(newEvent);
	}

	public void SetLocalPosition (Vector3 position) {
		transform.localPosition = position;
	}

	public void PlayTweenScale (bool isClearEvent) {
		isClearEventOnClose = isClearEvent;
		isShow = true;
		// Starting from zero scale, with z kept at 1, makes the 0.2 second tween grow the popup
		// from nothing each time it is shown.
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		TweenScale.Begin(gameObject, 0.2f, Vector3.one);
	}

	public void HidePopup () {
		isShow = false;
		TweenScale.Begin(gameObject, 0.2f, new Vector3(0.0f, 0.0f, 1.0f));
	}

	public IEnumerator AutoHidePopup (float delay) {
		yield return new WaitForSeconds(delay);
		HidePopup();
		ClearEvent();
	}

	public void OnClickOK () {
		RunAndClose(okEventList);
	}

	public void OnClickCancel () {
		RunAndClose(cancelEventList);
	}

	private void RunAndClose (List<EventDelegate.Callback> eventList) {
		if (!isShow) {
			return;
		}
		HidePopup();
		// The copy is taken before ClearEvent so the clear doesn't empty what is about to run. A
		// callback that queues new events for a reopened popup neither has them wiped nor run
		// here.
		List<EventDelegate.Callback> runList = new List<EventDelegate.Callback>(eventList);
		ClearEvent();
		foreach (EventDelegate.Callback callback in runList) {
			callback();
		}
	}

	private void ClearEvent () {
		if (isClearEventOnClose) {
			okEventList.Clear();
			cancelEventList.Clear();
		}
	}

	public void SettingPopupLayer (int layer) {
		if (oldLayer < 0) {
			oldLayer = gameObject.layer;
		}
		SetLayer(transform, layer);
	}

	public void SettingPopupDepth (int depth) {
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			// Each call saves the depth it replaces, so only the latest previous depth is kept.
			oldDepth = panel.depth;
			panel.depth = depth;
		}
	}

	public void SettingPopupToOldLayer () {
		if (oldLayer >= 0) {
			SetLayer(transform, oldLayer);
			// Resetting to -1 makes later restore calls do nothing and lets the next raise save a
			// fresh layer.
			oldLayer = -1;
			SettingPopupDepth(oldDepth);
		}
	}

	public void SetLayerToInFrontTutorial () {
		SettingPopupLayer(TUTORIAL_FRONT_LAYER);
		SettingPopupDepth(TUTORIAL_FRONT_DEPTH);
		// The restore is queued on both buttons, so whichever closes the popup puts it back on its
		// old layer and depth.
		SettingOKButton_OnClickEvent(SettingPopupToOldLayer);
		SettingCancelButton_OnClickEvent(SettingPopupToOldLayer);
	}

	private void SetLayer (Transform target, int layer) {
		target.gameObject.layer = layer;
		// Each descendant gets the layer too, since a Unity camera culls by each object's own
		// layer.
		for (int i = 0; i < target.childCount; i++) {
			SetLayer(target.GetChild(i), layer);
		}
	}
}
