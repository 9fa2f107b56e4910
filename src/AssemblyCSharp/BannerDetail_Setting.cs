/*
 * Starts a purchase from a banner. BuyItemPack builds a ShopItemPack from the inspector-set id and
 * currency, registers this banner with the CashShop_Controller found at a fixed scene path, then
 * runs that controller's ReserveItemPack coroutine for shopId.
 */
using UnityEngine;
using AssemblyCSharp;
using com.pelroFen.chaosSphere.common.networkObject;


namespace AssemblyCSharp{
public class BannerDetail_Setting : MonoBehaviour {
	public int itemPackId;
	public int shopId;
	public string currenyType;

	public void BuyItemPack(){
		ShopItemPack itemPack = new ShopItemPack(itemPackId, -1, 1, currenyType, 0);
		CashShop_Controller itemPackController = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/ItemPackIcon").GetComponent<CashShop_Controller>();
		itemPackController.SetBuyBanner(this);
		StartCoroutine(itemPackController.ReserveItemPack(itemPack, shopId));
	}
}


}
