/*
 * Draws the character's mana as up to five shield icons, plus one partly filled gauge for the next
 * shield, and hides cap objects according to the mana stat. ShowGuage reads the current mana point
 * and gauge strings from CharacterManager. StartShield then toggles the icons and SettingGuage
 * sets the fill. ShowGuage is public, so it can be called again to redraw.
 */
using UnityEngine;

public class Mana_Guage : MonoBehaviour {

	public UISprite Shield_guage;
	private CharacterManager characterManager;
	
	private int stat_mana;
	private int manaPoint;
	private float manaGuage;
	
	private GameObject ManaCap02;
	private GameObject ManaCap03;
	private GameObject ManaCap04;
	private GameObject ManaCap05;

	private GameObject[] Shield = new GameObject[5];
	private UISprite[] Guage_power = new UISprite[5];


	void Start () {
		characterManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		ManaCap02 = GameObject.Find("Shield_Panel/SP02_Cap");
		ManaCap03 = GameObject.Find("Shield_Panel/SP03_Cap");
		ManaCap04 = GameObject.Find("Shield_Panel/SP04_Cap");
		ManaCap05 = GameObject.Find("Shield_Panel/SP05_Cap");

		ShowGuage ();
	}
	
	public void ShowGuage()
	{
		manaPoint = 0;
		manaGuage = 0f;
		
		// Empty strings count as 0, and the gauge is a percent, so "75" becomes a fill of 0.75.
		if(characterManager._playerList[characterManager.characterIndex]._currentManaPoint != string.Empty)
		{
			manaPoint = int.Parse(characterManager._playerList[characterManager.characterIndex]._currentManaPoint);
		}
		
		if(characterManager._playerList[characterManager.characterIndex]._currentManaGuage != string.Empty)
		{
			manaGuage = float.Parse(characterManager._playerList[characterManager.characterIndex]._currentManaGuage)/100;
		}
		
		StartShield();
		
		stat_mana = int.Parse(characterManager._playerList[characterManager.characterIndex]._status._mp);
		// A stat of n from 2 to 5 hides caps SP02 through SPn, e.g. 4 hides SP02, SP03 and SP04,
		// and any other value hides none here.
		if(stat_mana == 2)
		{
			ManaCap02.SetActive(false);
		}
		else if (stat_mana == 3)
		{
			ManaCap03.SetActive(false);
			ManaCap02.SetActive(false);
		}
		else if (stat_mana == 4)
		{
			ManaCap03.SetActive(false);
			ManaCap02.SetActive(false);
			ManaCap04.SetActive(false);
		}
		else if (stat_mana == 5)
		{
			ManaCap03.SetActive(false);
			ManaCap02.SetActive(false);
			ManaCap04.SetActive(false);
			ManaCap05.SetActive(false);
		}
	}
	
	public void StartShield()
	{
		if(Shield[0] ==  null) // assigning object at first start only
		{
			for(int i = 1; i <= 5; i++)
			{
				Shield[i-1] =  GameObject.Find("Shield_Power"+i);
				Guage_power[i-1] = GameObject.Find("Shield_Guage"+i).GetComponent<UISprite>();
				Guage_power[i-1].gameObject.SetActive(false);
			}
		}
		
		for(int i = 0; i < 5; i++)
		{
			// Shields below manaPoint are shown, so 3 shows the first three and hides the last
			// two.
			if(i >= manaPoint)
			{
				Shield[i].SetActive(false);
			}
			else
			{
				Shield[i].SetActive(true);
			}
		}
		
		if(manaPoint < 5)
		{
			Guage_power[manaPoint].gameObject.SetActive(true);
		}
			
		SettingGuage(manaPoint);
	}
	
	private void SettingGuage(int index)
	{
		// Hides the previous gauge and shows the one at index, and at 5 or more the last gauge
		// takes the fill.
		if(index < 5 && index > 0)
		{
			Guage_power[index-1].gameObject.SetActive(false);
			Guage_power[index].gameObject.SetActive(true);
			Shield_guage = Guage_power[index];
		}
		else if (index == 0)
		{
			Guage_power[0].gameObject.SetActive(true);
			Shield_guage = Guage_power[index];
		}
		else
		{
			Shield_guage = Guage_power[4];
		}
		Shield_guage.fillAmount = manaGuage;
	}
}
