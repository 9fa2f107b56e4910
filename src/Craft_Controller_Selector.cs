/*
 * Toggle button that switches a page between its two modes: craft and refine on the blacksmith
 * page, buy and sell in the shop, alchemy and fusion in alchemy. Start finds, by scene path, the
 * page's controller, the indication flag, the item list and the mode buttons, keeping only those
 * that page uses. Each click flips craft_select, slides the item list off screen and back, puts
 * the flag back on its first position and shows or hides the mode buttons. After 0.2 seconds it
 * asks the page's controller to reload the list.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;

public class Craft_Controller_Selector : MonoBehaviour {
	public enum Craft_Page {Blacksmith, Alchemy, Shop};
	public enum Craft_Select {CRAFT, REFINE, ALCHEMY, FUSION, BUY, SELL};
	public Craft_Page craft_page = Craft_Page.Blacksmith;
	/// <summary>
	/// Should be set to a mode belonging to craft_page; OnClick flips only within the page's own
	/// pair, so a value such as BUY on the Blacksmith page never changes.
	/// </summary>
	public Craft_Select craft_select = Craft_Select.CRAFT;


	private Craft_Controller craft_controller;
	private Shop_Controller shop_controller;
	private Alchemy_Controller alchemy_controller;
	/// <summary>
	/// Filled only for the Blacksmith (2 entries) and Alchemy (5 entries) pages; ChangeCraftType
	/// touches it only for those pages, so it stays null on the Shop page without being read.
	/// </summary>
	private GameObject[] ActiveButtonList; 
	private GameObject[] ActivePanelList;
	private GameObject IndicationFlag;
	private Craft_Controller_Material craftMaterailController;
	private UISprite NPC;

	/// <summary>
	/// Assigned in the inspector and used only on the Alchemy page, where it is shown in ALCHEMY
	/// mode and hidden in FUSION mode.
	/// </summary>
	public GameObject makeFoodFilter;

	void Start () {
		if(craft_page == Craft_Page.Blacksmith)
		{
			IndicationFlag = GameObject.Find("Indication_Flag");
			craft_controller = GameObject.Find("CraftFunction").GetComponentInChildren<Craft_Controller>();
			ActiveButtonList = new GameObject[2];
			// Both buttons are shown in CRAFT mode and hidden in REFINE mode.
			ActiveButtonList[0] = GameObject.Find("Button_MISC");
			ActiveButtonList[1] = GameObject.Find("Button_ACC");	
			ActivePanelList = new GameObject[1];
			ActivePanelList[0] = GameObject.Find("Item_Panel/ItemList");
		}
		else if(craft_page == Craft_Page.Shop)
		{
			shop_controller = GameObject.Find("UI Root/Camera").GetComponentInChildren<Shop_Controller>();
			// Every shop mode toggles between buying and selling, so each needs the flag and the
			// list that ResetPanelPosition moves.
			IndicationFlag = GameObject.Find("Indication_Flag");
			ActivePanelList = new GameObject[1];
			ActivePanelList[0] = GameObject.Find("Item_Panel/ItemList");
		}
		else if(craft_page == Craft_Page.Alchemy)
		{
			IndicationFlag = GameObject.Find("Indication_Flag");
			craftMaterailController = GameObject.Find("UI_Panel/CirclePlatePanel").GetComponent<Craft_Controller_Material>();
			NPC = GameObject.Find("Character_Panel/NPC").GetComponent<UISprite>();
			alchemy_controller = GameObject.Find("AlchemyFunction").GetComponentInChildren<Alchemy_Controller>();
			ActiveButtonList = new GameObject[5];
			// Index 0 is shown only in FUSION mode; indices 1 to 4 are shown only in ALCHEMY mode.
			ActiveButtonList[0] = GameObject.Find("Button_SPHERE");
			ActiveButtonList[1] = GameObject.Find("Button_RESTORATION");
			ActiveButtonList[2] = GameObject.Find("Button_STATUS");
			ActiveButtonList[3] = GameObject.Find("Button_ELEMENT");
			ActiveButtonList[4] = GameObject.Find("Button_RESISTANCE");

			ActivePanelList = new GameObject[1];
			ActivePanelList[0] = GameObject.Find("Item_Panel/ItemList");

			// Hidden at start, matching the layout ChangeCraftType gives ALCHEMY mode.
			ActiveButtonList[0].SetActive(false);
		}
	}
	
	void OnClick()
	{
		if (craft_page == Craft_Page.Blacksmith) {
						if (craft_select == Craft_Select.CRAFT)
								craft_select = Craft_Select.REFINE;
						else if (craft_select == Craft_Select.REFINE)
								craft_select = Craft_Select.CRAFT;
				}
		else if (craft_page == Craft_Page.Shop) {
						if (craft_select == Craft_Select.BUY)
								craft_select = Craft_Select.SELL;
						else if (craft_select == Craft_Select.SELL)
								craft_select = Craft_Select.BUY;
				}
		else if (craft_page == Craft_Page.Alchemy) {
						if (craft_select == Craft_Select.ALCHEMY)
								craft_select = Craft_Select.FUSION;
						else if (craft_select == Craft_Select.FUSION)
								craft_select = Craft_Select.ALCHEMY;
				}

		// Both calls run synchronously in this click; the list itself is reloaded later by the
		// ShowCurrentPanel coroutine that ResetPanelPosition starts.
		ResetPanelPosition();
		ChangeCraftType();
	}

	void ChangeCraftType()
	{
		if(craft_page == Craft_Page.Blacksmith)
		{
			if(craft_select == Craft_Select.CRAFT)
			{
				ActiveButtonList[0].SetActive(true);
				ActiveButtonList[1].SetActive(true);
			}
			else if(craft_select == Craft_Select.REFINE)
			{
				ActiveButtonList[0].SetActive(false);
				ActiveButtonList[1].SetActive(false);
			}
		}
		else if(craft_page == Craft_Page.Alchemy)
		{
			if(craft_select == Craft_Select.ALCHEMY)
			{
				ActiveButtonList[0].SetActive(false);
				ActiveButtonList[1].SetActive(true);
				ActiveButtonList[2].SetActive(true);
				ActiveButtonList[3].SetActive(true);
				ActiveButtonList[4].SetActive(true);
			}
			else if(craft_select == Craft_Select.FUSION)
			{
				ActiveButtonList[0].SetActive(true);
				ActiveButtonList[1].SetActive(false);
				ActiveButtonList[2].SetActive(false);
				ActiveButtonList[3].SetActive(false);
				ActiveButtonList[4].SetActive(false);
			}
		}
	}

	void ResetPanelPosition()
	{
		// The list slides to x 1000 over 0.2 s, then back to x 200, keeping y at -50 on the
		// Blacksmith and Shop pages and 0 on the Alchemy page.
		float positionY = -50f;
		if(craft_page == Craft_Page.Alchemy)
			positionY = 0f;

		for(int i=0;i<ActivePanelList.Length;i++)
		{
			TweenPosition tween0 = TweenPosition.Begin(ActivePanelList[i], 0.2f, new Vector3(1000f, positionY, 0));
			for(int j=0;j<tween0.onFinished.Count;j++) 
				tween0.RemoveOnFinished(tween0.onFinished[j]);
			
			EventDelegate.Add(tween0.onFinished, () => {
				// Each page's list holds a single panel, so index 0 is the panel that just slid
				// out.
				TweenPosition.Begin(ActivePanelList[0], 0.2f, new Vector3(200f, positionY, 0));
			});
			tween0.PlayForward();
		}
		if(craft_page == Craft_Page.Blacksmith || craft_page == Craft_Page.Shop){
			// Craft_Controller_Tab treats a tab as selected when the flag's x is the tab's x plus
			// 2, so this marks the tab at x -184 as current, or the tab at x -135 on the Alchemy
			// page.
			IndicationFlag.transform.localPosition = new Vector3(-182, 270, 0);
		}
		else if(craft_page == Craft_Page.Alchemy)
		IndicationFlag.transform.localPosition = new Vector3(-137, 270, 0);

		StartCoroutine(ShowCurrentPanel());
	}
		
	IEnumerator ShowCurrentPanel()
	{
		// Waits as long as the slide-out tween, so the list is refilled while it is off screen.
		yield return new WaitForSeconds(0.2f);
		if(craft_page == Craft_Page.Blacksmith)
		{
			// Blacksmith and Shop reload the "weapon" list in either mode, in line with the flag
			// reset above.
			craft_controller.GET_ItemListFromInventory("weapon");
		}
		else if(craft_page == Craft_Page.Shop)
		{
			shop_controller.ChooseGetItemList("weapon");
		}
		else if(craft_page == Craft_Page.Alchemy)
		{
			if(craft_select == Craft_Select.ALCHEMY)
			{
				// Clears any sub type left by an earlier tab before loading the restoration foods.
				alchemy_controller.SetSubType (string.Empty);
				alchemy_controller.GET_ItemListFromInventory("food_restoration");
				makeFoodFilter.SetActive (true);
				// In both modes the material panel fades out and the NPC fades back in.
				TweenAlpha.Begin(craftMaterailController.gameObject, 0.2f, 0f);
				TweenAlpha.Begin(NPC.gameObject, 0.15f, 1.0f);
			}
			else if(craft_select == Craft_Select.FUSION)
			{
				alchemy_controller.GET_ItemListFromInventory("sphere");
				makeFoodFilter.SetActive (false);
				TweenAlpha.Begin(craftMaterailController.gameObject, 0.2f, 0f);
				TweenAlpha.Begin(NPC.gameObject, 0.15f, 1.0f);
			}
		}
	}
}
