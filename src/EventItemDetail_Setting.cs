/*
 * Controls one event reward row's trade button: an "(available N)" label, plus greying and
 * disabling the collider when N is zero. The click action is replaced through SetEventTrigger.
 * That method uses the trigger cached by the first SetTextButton call, so SetTextButton must run
 * first.
 */
using UnityEngine;

public class EventItemDetail_Setting : MonoBehaviour {

	public int itemId;

	private UIEventTrigger eventTrigger;
	
	private UILabel availableText;
	private UISprite tradeButton;
	private Collider buttonCollider;
	
	private bool isGetComponent = false;
	
	private void GetAllComponent() {
		tradeButton = this.transform.Find("Button").GetComponent<UISprite>();
		buttonCollider = tradeButton.GetComponent<Collider>();
		availableText = tradeButton.transform.Find("AmountText").GetComponent<UILabel>();
		eventTrigger = this.GetComponent<UIEventTrigger>();
		isGetComponent = true;
	}
	
	public void SetTextButton(int amount) {
		if(isGetComponent == false) {
			GetAllComponent();
		}
		// With amount 3 the label reads "(" + localized text + "3)", with no space before the
		// number.
		availableText.text = "(" + GameWordingUtility.Get_NormalLocalize( "bt_available" ) + amount + ")";
		
		if(amount == 0) {
			SetDisableButton();
		} else {
			SetEnableButton();
		}
	}
	
	public void SetEventTrigger(EventDelegate.Callback newEvent) {
		// Clearing first means only the newest callback runs on click.
		if(eventTrigger.onClick.Count > 0) {
			eventTrigger.onClick.Clear();
		}
		EventDelegate.Add(eventTrigger.onClick, newEvent);
	}
	
	private void SetDisableButton() {
		tradeButton.color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		buttonCollider.enabled = false;
	}
	
	private void SetEnableButton() {
		tradeButton.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		buttonCollider.enabled = true;
	}
}
