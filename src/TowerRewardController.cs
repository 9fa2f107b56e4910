/*
 * Sets the tower reward lock from the parity of the current tournament season on Start, and opens
 * an item detail panel for an id taken from the end of a string.
 */
using UnityEngine;

public class TowerRewardController : MonoBehaviour {
    
    public ItemDetail_Setting itemInPackDetail_Equipment;
    public ItemDetail_Setting itemInPackDetail_Other;
    public GameObject lockReward;

	void Start () {
		CharacterManager character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		EventData toursourn=character_manager.GetCurrentPlayerCharacter()._currentGameEventList.Find(x=>x._type=="tournament");
		Debug.Log(toursourn);
		if(toursourn!=null)
		{
			int num=int.Parse(toursourn._season);
			// Even seasons unlock the reward and odd ones lock it.
			if(num%2==0)
			{
				lockReward.SetActive(false);
			}
			else
			{
				lockReward.SetActive(true);
			}
		}
	}
	
	public void SetCallItemDetail(string itemId)
    {
    	// Keeps the text after the last underscore, so "Reward_1203" gives "1203".
    	itemId=itemId.Substring(itemId.LastIndexOf('_')+1,itemId.Length -(itemId.LastIndexOf('_')+1));
    	
    	Debug.Log(itemId);
    	
    	// Items of type Other use the other panel; all other types use the equipment panel.
    	if(itemInPackDetail_Equipment.ChooseItemTypeWithNotSet(itemId)==ItemDetail_Setting.ItemType.Other)
    	{
    	itemInPackDetail_Other.Set_ItemDetailWithItemId(itemId);
    	TweenPosition.Begin(itemInPackDetail_Other.gameObject, 0.01f, new Vector3(-80.0f,5.0f,0.0f));
    	}
    	else
    	{
    	 itemInPackDetail_Equipment.Set_ItemDetailWithItemId(itemId);
    	TweenPosition.Begin(itemInPackDetail_Equipment.gameObject, 0.01f, new Vector3(-80.0f,5.0f,0.0f));
    	}
    }
}
