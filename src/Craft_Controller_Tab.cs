/*
 * Tab button that picks an item category, named by type, on the craft, shop or alchemy page. A
 * click on a tab that isn't already marked moves the indication flag onto it and slides the item
 * list out and back. After 0.2 seconds it asks the page's controller to load that type's list. On
 * the alchemy page it also shows the one filter panel that matches a food category.
 */
using UnityEngine;
using System.Collections;

public class Craft_Controller_Tab : MonoBehaviour {
	/// <summary>
	/// Passed as-is to the controller; on the alchemy page, four "food_" values also pick a filter
	/// panel, and any other value leaves the filters as they are.
	/// </summary>
	public string type;
	/// <summary>
	/// Only the first true flag, in the order craft, shop, alchemy, gets a controller in Start;
	/// ShowItemList checks them in the same order.
	/// </summary>
	public bool isCraft = false;
	public bool isShop = false;
	public bool isAlchemy = false;


	private Craft_Controller craft_controller;
	private Shop_Controller shop_controller;
	private Alchemy_Controller alchemy_controller;
	private GameObject IndicationFlag;
	private GameObject itemListPanel;

	public GameObject Filter_Restoration;
	public GameObject Filter_Status;
	public GameObject Filter_Element;
	public GameObject Filter_Resistance;

	void Start () {
		if (isCraft)
			craft_controller = GameObject.Find("CraftFunction").GetComponent<Craft_Controller>();
		else if (isShop)
			shop_controller = GameObject.Find("UI Root/Camera").GetComponent<Shop_Controller>();
		else if (isAlchemy)
			alchemy_controller = GameObject.Find("AlchemyFunction").GetComponent<Alchemy_Controller>();
		
		IndicationFlag = GameObject.Find("Indication_Flag");
		itemListPanel = GameObject.Find("Item_Panel/ItemList");
	}
	
	void OnClick()
	{
		// ChangeTab leaves the flag at this tab's x plus 2, so clicking the tab that is already
		// selected does nothing.
		if(IndicationFlag.transform.localPosition.x != this.transform.localPosition.x + 2)
			ChangeTab ();
	}

	IEnumerator ShowItemList()
	{
		yield return new WaitForSeconds(0.2f);
				if(isCraft)
				{
						craft_controller.GET_ItemListFromInventory (type);
				}
				else if (isShop)
				{
						shop_controller.ChooseGetItemList (type);
				}
				else if(isAlchemy)
				{
						// Clears any sub type before loading, so the new category's list isn't
						// narrowed by an earlier choice.
						alchemy_controller.SetSubType(string.Empty); 
						alchemy_controller.GET_ItemListFromInventory(type);
				}
		if (isAlchemy && type == "food_restoration")
		{
			Filter_Restoration.SetActive(true);
			Filter_Status.SetActive(false);
			Filter_Element.SetActive(false);
			Filter_Resistance.SetActive(false);
		}
		else if (isAlchemy && type == "food_status")
		{
			Filter_Restoration.SetActive(false);
			Filter_Status.SetActive(true);
			Filter_Element.SetActive(false);
			Filter_Resistance.SetActive(false);
		}
		else if (isAlchemy && type == "food_element")
		{
			Filter_Restoration.SetActive(false);
			Filter_Status.SetActive(false);
			Filter_Element.SetActive(true);
			Filter_Resistance.SetActive(false);
		}
		else if (isAlchemy && type == "food_resistance")
		{
			Filter_Restoration.SetActive(false);
			Filter_Status.SetActive(false);
			Filter_Element.SetActive(false);
			Filter_Resistance.SetActive(true);
		}

	}

	public void ChangeTab()
	{
		// The flag starts 10 above the tab and drops to 10 below it over 0.1 s; a tab at (-184,
		// 280) puts the flag at (-182, 290), which lands on (-182, 270).
		IndicationFlag.transform.localPosition = new Vector3(this.transform.localPosition.x + 2, this.transform.localPosition.y + 10, 0);
		TweenPosition.Begin(IndicationFlag, 0.1f, new Vector3(this.transform.localPosition.x + 2, this.transform.localPosition.y - 10, 0));

		// Same slide as Craft_Controller_Selector: out to x 1000 and back to x 200, at y 0 on the
		// alchemy page and -50 elsewhere.
		float positionY = -50f;
		if(isAlchemy)
					positionY = 0f;

		TweenPosition tween0 = TweenPosition.Begin(itemListPanel, 0.2f, new Vector3(1000f, positionY, 0));
		for(int i=0;i<tween0.onFinished.Count;i++) tween0.RemoveOnFinished(tween0.onFinished[i]);
		EventDelegate.Add(tween0.onFinished, () => {
			TweenPosition.Begin(itemListPanel, 0.2f, new Vector3(200f, positionY, 0));
		});
		tween0.PlayForward();

		// The 0.2 s delay inside matches the slide-out, so the new list loads while the panel is
		// off screen.
		StartCoroutine(ShowItemList());
	}
}
