/*
 * Fills one banner entry in the shop from a server ShopItemPack. SetBannerItemPackWithShopItemPack
 * stores the pack, the per-ID limit, the tab name and the click callback, then calls
 * Set_BannerItemPackDetail. That method looks up the pack's static data through the atlas
 * controller on the MainCamera object and writes the limit and stock labels. It then loads the
 * atlas asynchronously, picks the sprite and price text, and rebinds the buy button to the stored
 * callback.
 */
using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{	
	public class BannerItemPackDetail_Setting : MonoBehaviour
	{
		public UISprite itemPackSprite;
		public UILabel itemPackNameLabel;
		public UILabel itemPackAmountLabel;
		public UILabel itemPackBuyButtonLabel;
		public UILabel itemPackMaxServerAmountLabel;
		public UIButton itemPackBuyButton;
		
		private EventDelegate.Callback buyButtonEvent;
		private Atlas_ItemPackIcon_Controller atlas_controller;
		private com.pelroFen.chaosSphere.common.networkObject.ShopItemPack currentItemPack;
		/// <summary>
		/// Set after the first lookup, so GameObject.Find for the atlas controller runs only on the
		/// first fill of this banner.
		/// </summary>
		private bool isGetcomponent;
		private int maxAmount;
		private int amountLeft;
		private string tabName;
		
		private void GetAllComponent ()
		{
			atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemPackIcon_Controller> ();
			isGetcomponent = true;
		}
		
		private void Set_BannerItemPackDetail ()
		{
			if (!isGetcomponent) {
				GetAllComponent ();
			}
			
			//Set ItemPack basic detail
			ItemPack currentItemPack_Data = atlas_controller.Get_ItemPackWithId(currentItemPack.getItemPackId().ToString());
			
			//Check ItemPack remaining amount of purchase
		
			if(maxAmount == -1){
				// A maxAmount of -1 means no per-ID limit, so the label is hidden by alpha instead
				// of being disabled.
				itemPackAmountLabel.alpha = 0;
			}
			else {
				// maxAmount only decides whether the label shows; the number shown is the pack's
				// own remaining amount, between two localized phrases and ending in " 1 ID".
				itemPackAmountLabel.text = GameWordingUtility.Get_NormalLocalize("label_msg_limit")+" "+currentItemPack.getRemainingAmount()+ " "+ GameWordingUtility.Get_NormalLocalize("label_msg_purchaseper") + " 1 ID";
				itemPackAmountLabel.alpha	= 1;
			}

			// The server-stock label is optional; a remaining server amount of -1 shows the
			// unlimited wording instead of a count.
			if(itemPackMaxServerAmountLabel != null){
				if(currentItemPack.getRemainingAmountInServer() == -1){
					itemPackMaxServerAmountLabel.text = GameWordingUtility.Get_NormalLocalize("label_unlimitedAmount");
				}
				else{
					itemPackMaxServerAmountLabel.text = GameWordingUtility.Get_NormalLocalize("label_amountLeft")+" "+currentItemPack.getRemainingAmountInServer();
				}
			}

			
			//set Up Icon & atlas
			StartCoroutine(atlas_controller.SelectBannerItemPackAtlasFromAssetBundle(currentItemPack_Data, tabName, (UIAtlas atlas_) =>{
				// The atlas is assigned whenever the coroutine delivers it, which can be after the
				// sprite name below has already been set.
				itemPackSprite.atlas = atlas_;
			}));
			// Select Sprite From Artist
			itemPackSprite.spriteName = atlas_controller.SelectItemPackSpriteName(currentItemPack_Data);
			
			
			//set Up Price
			if(currentItemPack_Data._cashPrice != string.Empty && currentItemPack_Data._cashPrice != "0"){
				// have Cash Price.
				itemPackBuyButtonLabel.text = (int.Parse(currentItemPack_Data._cashPrice)/100f)+ "$";
			}
			else{
				// Can be only bought with Gem
				itemPackBuyButtonLabel.text = currentItemPack_Data._gemPrice+ " Diamonds"; 
			}
			
			// Binds the callback stored by the latest SetBannerItemPackWithShopItemPack call.
			Set_EventDelegate(itemPackBuyButton, buyButtonEvent);
			
		}
		
		private void Set_EventDelegate(UIButton newButton, EventDelegate.Callback newEvent){
			// Existing handlers are cleared first so that refilling a reused banner leaves exactly
			// one click handler instead of stacking them.
			if(newButton.onClick.Count > 0){
				newButton.onClick.Clear();
			}
			
			EventDelegate.Add(newButton.onClick, newEvent);
		}

		
		/// <summary>
		/// Must be called before the banner shows anything, since Set_BannerItemPackDetail reads
		/// currentItemPack and buyButtonEvent.
		/// </summary>
		public void SetBannerItemPackWithShopItemPack(com.pelroFen.chaosSphere.common.networkObject.ShopItemPack newItemPack, int itemPackMaxAmount, string newTabName, EventDelegate.Callback newEvent)
		{
			currentItemPack = newItemPack;
			maxAmount = itemPackMaxAmount;
			tabName = newTabName;
			buyButtonEvent = newEvent;
			Set_BannerItemPackDetail ();
		}
		
	}
}
