/*
 * Shows one cash shop tab panel and hides the rest when this button is clicked, picking the tab by
 * the inspector value ButtonNum. Values 0 to 3 each show one tab, 4 hides all four, and 5 also
 * moves the shop panel to the origin.
 */
using UnityEngine;

public class CashShopButton : MonoBehaviour
{

	void Start()
	{
		// GameObject.Find returns only active objects, so each panel must be active when Start
		// runs or its field stays null.
		tokenTab = GameObject.Find("Cash_Token_Panel");
		runeTab = GameObject.Find("Cash_Rune_Panel");
		gemTab = GameObject.Find("Cash_Gem_Panel");
		offeringTab = GameObject.Find("Cash_Offering_Panel");
	}
	public int ButtonNum;

	private GameObject tokenTab;
	private GameObject runeTab;
	private GameObject gemTab;
	private GameObject offeringTab;
	private GameObject specialTab;
	/// <summary>
	/// Any ButtonNum outside 0 to 5 leaves every panel unchanged.
	/// </summary>
	void OnClick()
	{
		if (ButtonNum == 0)
		{
			tokenTab.SetActive(true);
			runeTab.SetActive(false);
			gemTab.SetActive(false);
			offeringTab.SetActive(false);
		}
		else if (ButtonNum == 1)
		{
			tokenTab.SetActive(false);
			runeTab.SetActive(true);
			gemTab.SetActive(false);
			offeringTab.SetActive(false);
		}
		else if (ButtonNum == 2)
		{
			tokenTab.SetActive(false);
			runeTab.SetActive(false);
			gemTab.SetActive(true);
			offeringTab.SetActive(false);
		}
		else if (ButtonNum == 3)
		{
			tokenTab.SetActive(false);
			runeTab.SetActive(false);
			gemTab.SetActive(false);
			offeringTab.SetActive(true);
		}
		else if (ButtonNum == 4)
		{
		    tokenTab.SetActive(false);
		    runeTab.SetActive(false);
		    gemTab.SetActive(false);
		    offeringTab.SetActive(false);
		}
        else if (ButtonNum == 5)
		{
		    // Value 5 moves the shop panel back to the origin and shows the token tab.
		    GameObject.Find("Cash_Shop_Panel").transform.localPosition = new Vector3(0, 0, 0);
		    tokenTab.SetActive(true);
		    runeTab.SetActive(false);
		    gemTab.SetActive(false);
		    offeringTab.SetActive(false);
		}
    }
}
