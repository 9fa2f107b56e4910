/*
 * Runs a treasure-chest daily login panel. When GAME_MODE is CLIENT or unset, Start shows day 1
 * with no reward; otherwise it asks the service for a random reward, and SetDailyLogin later
 * receives the day and that reward. In SERVER mode the reward icon, name, day text and chest art
 * are prepared before the player picks a chest. Click_On_Treasure shrinks the chests and plays a
 * timed reveal on the picked one, after which the close button works again. GetReward either
 * closes the panel locally or sends a single claim request.
 */
using UnityEngine;
using System.Collections;

public class Daily_Login_Controller : MonoBehaviour {

    public GameObject PlustusObject;
    public UISprite[] boxList;
    public GameObject Reveal_Effect;
    public UISprite Reward_Rank;
    public UISprite Reward_Item;
    public UILabel Item_Name;
    public UILabel Days;

    DailyLogInSystem_Service dailyLogin_service;

    private Atlas_ItemIcon_Controller atlas_controller;

    Collider close_button_collider;

    Collider box_collider;

    private bool isClick;

    void Start()
    {
        dailyLogin_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DailyLogInSystem_Service>();
        atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        GetDailyLogin();
    }

    void GetDailyLogin()
    {
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            // The null reward is never read, because SetDailyLogin uses it only in SERVER mode,
            // which this branch excludes.
            SetDailyLogin(1, null);
        }
        else
        {
            dailyLogin_service.sendRandomDailyLoginReward();
        }
    }

    public void SetDailyLogin(int loginDay, com.pelroFen.chaosSphere.common.networkObject.ChoosableItem reward)
    {
        if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
        {
            SetTreasure(reward, loginDay);
        }     
        close_button_collider = Item_Name.parent.GetComponent<Collider>();
        // The close button stays off until the reveal coroutine ends.
        close_button_collider.enabled = false;
        TweenAlpha.Begin(this.gameObject, 0.2f, 1f);
    }

    /// <summary>
    /// Chest art follows the day: days up to 3 get common, 4 to 6 uncommon, and 7 or later rare, so
    /// day 5 gives Item_chest_uncommon. Each button's normalSprite is set too, so its idle state
    /// uses the same art.
    /// </summary>
    void SetTreasureList(int loginDay)
    {
        string boxName = "Item_chest_common";
        if (loginDay <= 3)
        {
            boxName = "Item_chest_common";
        }
        else if (loginDay <= 6)
        {
            boxName = "Item_chest_uncommon";
        }
        else
        {
            boxName = "Item_chest_rare";
        }

        for (int i = 0; i < boxList.Length; i++)
        {            

            boxList[i].spriteName = boxName;
            boxList[i].transform.parent.GetComponent<UIButton>().normalSprite = boxName;
        }
    }

    void SetTreasure(com.pelroFen.chaosSphere.common.networkObject.ChoosableItem reward, int loginDay)
    {
        string itemId = string.Empty;
       
        // Gold is shown at native size and then scaled to 1.25, and gems at a fixed 80 by 80. Any
        // other reward is looked up as an item by its id and shown at native size.
        if (reward.getGold() > 0)
        {
            itemId = "gold";
            Item_Name.text =  "Gold x " + reward.getGold();
            SetSpriteAndAtlas(itemId);
            Reward_Item.MakePixelPerfect();
            Reward_Item.transform.localScale = new Vector3(1.25f, 1.25f, 1);
        }
        else if (reward.getGem() > 0)
        {
            itemId = "gem";
            Item_Name.text = "Diamond x " + reward.getGem();
            SetSpriteAndAtlas(itemId);
            Reward_Item.width = 80;
            Reward_Item.height = 80;
            Reward_Item.transform.localScale = new Vector3(1f, 1f, 1);
        }       
        else
        {
            Item newItem = atlas_controller.Get_ItemWithItemId(reward.getItemId().ToString());
            itemId = newItem._id;
            Item_Name.text = GameWordingUtility.Get_ItemLocalize(newItem._name, newItem._lv) + " x " + reward.getAmount();
            SetSpriteAndAtlas(itemId);
            Reward_Item.MakePixelPerfect();
            Reward_Item.transform.localScale = new Vector3(1f, 1f, 1);
        }
        Days.text = Localization.Get("label_login_daily") + " " + loginDay + " " + Localization.Get("label_day_daily");

        SetTreasureList(loginDay);
    }

    void SetSpriteAndAtlas(string itemID)
    {        
        StartCoroutine(atlas_controller.SelectChoiceIconAtlas(itemID, (x) => {
            Reward_Item.atlas = x;            
        }));
        Reward_Item.spriteName = atlas_controller.SelectChoiceIconSpriteName(itemID);
        Reward_Rank.spriteName = atlas_controller.Get_ChoiceItemSlotSpritemName(itemID);
    }

    public void Click_On_Treasure(GameObject selectedBox)
    {
        box_collider = selectedBox.GetComponent<Collider>();
        // Disabling the picked chest's collider stops it from being clicked again during the
        // reveal.
        box_collider.enabled = false;

        for (int i = 0; i < boxList.Length; i++)
        {
            iTween.ScaleTo(boxList[i].parent.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.25f, "easetype", iTween.EaseType.easeInBack));
        }

        // Stopping iTween on the picked chest cancels any tween running on it before the reveal
        // coroutine animates it.
        iTween.Stop(selectedBox);
        StartCoroutine(Reveal_Treasure_Flow(selectedBox));        
    }

    /// <summary>
    /// Reveal timeline: after 0.4 seconds the chest moves to the local origin, and 0.25 seconds
    /// later it grows 2.5 times. After another 0.1 seconds a firework appears at the reward frame.
    /// After a further 0.1 seconds the frame grows, the chest fades out, and the reward and name
    /// fade in. The close button turns on one second after that.
    /// </summary>
    IEnumerator Reveal_Treasure_Flow(GameObject selected_Box)
    {
        yield return new WaitForSeconds(0.4f);
        iTween.MoveTo(selected_Box, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

        yield return new WaitForSeconds(0.25f);
        iTween.ScaleBy(selected_Box, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));

        yield return new WaitForSeconds(0.1f);
        GameObject Effect_Complete = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Effect_FireWork", typeof(GameObject)));
        Effect_Complete.transform.position = Reward_Rank.transform.position;
		
        yield return new WaitForSeconds(0.1f);
        iTween.ScaleTo(Reward_Rank.gameObject, iTween.Hash("scale", new Vector3(2, 2, 1), "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
        TweenAlpha.Begin(selected_Box, 0.2f, 0f);
        TweenAlpha.Begin(Reward_Rank.gameObject, 0.2f, 1f);
        TweenAlpha.Begin(Item_Name.parent.gameObject, 0.2f, 1f);
    
        yield return new WaitForSeconds(1);
        close_button_collider.enabled = true;
    }
    
    public void GetReward()
    {
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
			closeDailyUI();
        }
		else if(!isClick)
		{
			// isClick lets only the first tap send a claim request.
			isClick = true;
			dailyLogin_service.sendClaimDailyLoginReward();
		}
    }
    
    public void closeDailyUI()
    {
        // Needs an Instantiate_Object_Child on this object. Its CreateObject runs before the panel
        // fades out, and the panel is destroyed 2 seconds later.
        Instantiate_Object_Child parent = transform.GetComponent<Instantiate_Object_Child>();
        parent.CreateObject();        
        TweenAlpha.Begin(this.gameObject, 0.2f, 0f);
        Destroy(this.gameObject, 2f);    
    }
}
