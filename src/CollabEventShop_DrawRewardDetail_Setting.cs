/*
 * Drives one reward icon in a draw display in one of three looks: a small, non-clickable tile with
 * a remaining-amount label, an enlarged effect display with the label hidden, and a coupon tile
 * that becomes clickable only while stock remains. Each setter first runs a one-time lookup that
 * caches the sprite, button, collider and amount label. Because of that, the public methods can be
 * called in any order. Each public method only forwards to a private detail method.
 */
using UnityEngine;

public class CollabEventShop_DrawRewardDetail_Setting : MonoBehaviour {

	private UISprite rewardSprite;
	private UILabel rewardAmountText;
	private UIButton rewardButton;
	
	private GameObject rewardAmountFrame;
	
	private Collider rewardCollider;
	/// <summary>
	/// Set once the lookups succeed, so later setters reuse the cached references instead of
	/// searching again.
	/// </summary>
	private bool isGetComponent = false;

	private void GetAllComponent() {
		if(isGetComponent == false) {
			rewardSprite = this.GetComponent<UISprite>();
			rewardButton = this.GetComponent<UIButton>();
			rewardCollider = this.GetComponent<Collider>();
			
			// Requires a child named "Frame" holding a child "Amount" with a UILabel, or the
			// lookup throws and the flag stays false.
			rewardAmountFrame = this.transform.Find("Frame").gameObject;
			rewardAmountText = this.rewardAmountFrame.transform.Find("Amount").GetComponent<UILabel>();
			
			isGetComponent = true;
		}
	}

	private void SetDrawRewardDetail(string level, int remainAmount) {
		GetAllComponent();
		
		this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		
		rewardCollider.enabled = false;
		rewardButton.enabled = false;
		
		// Only exactly zero dims the sprite to half alpha. Any other value, negative included,
		// shows it fully opaque.
		if(remainAmount == 0) {
			rewardSprite.alpha = 0.5f;
		} else {
			rewardSprite.alpha = 1.0f;
		}
		
		rewardAmountFrame.SetActive(true);
		
		rewardAmountText.text = GameWordingUtility.Get_NormalLocalize( "label_amountLeft" ) + " " +remainAmount;
	}
	
	private void SetDrawRewardEffectDetail() {
		GetAllComponent();
		
		this.transform.localScale = new Vector3(2.5f, 2.5f, 1.0f);
		
		rewardCollider.enabled = false;
		rewardButton.enabled = false;
		
		rewardSprite.alpha = 1.0f;
		
		rewardAmountFrame.SetActive(false);
	}
	
	private void SetDrawRewardCouponDetail(int remainAmount, EventDelegate.Callback newEvent) {

		GetAllComponent();
		
		this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		rewardAmountText.text = GameWordingUtility.Get_NormalLocalize( "label_amountLeft" ) + " " +remainAmount;
		rewardAmountFrame.SetActive(true);

		// Existing handlers are cleared first so repeated calls never stack several click
		// callbacks.
		rewardButton.onClick.Clear();
		
		// With stock, say 2, the tile is enabled and wired to newEvent. At 0 or below it stays
		// disabled, dimmed and without any handler.
		if(remainAmount > 0) {
			rewardCollider.enabled = true;
			rewardButton.enabled = true;
			rewardSprite.alpha = 1.0f;
			EventDelegate.Add( rewardButton.onClick, newEvent );
		} else {
			rewardCollider.enabled = false;
			rewardButton.enabled = false;
			rewardSprite.alpha = 0.5f;
		}
	}
	
	private void SetCollectionItemEffectDetail() {
		GetAllComponent();
		
		this.transform.localScale = new Vector3(2.8f, 2.8f, 1.0f);
		
		rewardButton.enabled = false;
		rewardCollider.enabled = false;
		
		rewardSprite.alpha = 1.0f;
		
		rewardAmountFrame.SetActive(false);
	}

	public void SetDrawRewardWithLevel6(int remainAmount) {
		SetDrawRewardDetail( "6", remainAmount );
	}
	
	public void SetDrawRewardEffect() {
		SetDrawRewardEffectDetail();
	}
	
	public void SetDrawRewardCoupon(int remainAmount, EventDelegate.Callback newEvent) {
		SetDrawRewardCouponDetail( remainAmount, newEvent );
	}
}
