/*
 * Runs a daily login reward panel that closes at once while game time is still before the
 * inspector date startUseDate. Once that date has passed, it disables the close collider and asks
 * the service for the reward list. SetDailyLogin2 then places one grid slot per reward day, marks
 * the days already reached as collected, shows today's gift, and fades the panel in with closing
 * enabled again. closeDailyUI runs only once; it may add the Plutus panel, then fades out and
 * destroys this object.
 */
#pragma warning disable 0168
#pragma warning disable 0219
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;

public class Daily_Login2_Controller : MonoBehaviour
{
    [SerializeField] private GameObject PlustusObject;
    [SerializeField] private GameObject DAILYSLOT;
    [SerializeField] private Collider closeCollider;
    [SerializeField] private UISprite getRewardItemFrame;
    [SerializeField] private UISprite getRewardItemIcon;
    [SerializeField] private UISprite getRewardItemNameFrame;
    [SerializeField] private UILabel getRewardItemName;

    [SerializeField] private string startUseDate;
    [SerializeField] private int maxIcon;
    [SerializeField] private int maxIconInRow;    
    [SerializeField] private int maxRow;
    [SerializeField] private float startPosX;
    [SerializeField] private float startPosY;
    [SerializeField] private float gapX;
    [SerializeField] private float gapY;
    [SerializeField] private float size;

    DailyLogInSystem_Service dailyLogin_service;
    RewardManager rewardManager;
    Game_Time_Manager time_manager;

    Atlas_ItemIcon_Controller atlas_controller;
    
    private List<DailyLoginSlotDetail> dailyRewardListInGrid;
    private int dailyRewardListInGridIndex;
    private bool isClick;
    private bool isClose;

    void Start()
    {
        dailyLogin_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DailyLogInSystem_Service>();
        rewardManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<RewardManager>();
        time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
        atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        dailyRewardListInGrid = new List<DailyLoginSlotDetail>();
        CheckStartUseDailyLogin2();
    }

    void CheckStartUseDailyLogin2()
    {
        // Convert.ToDateTime parses the string with the current culture and throws on text it
        // cannot read. A negative difference means game time is still before that date, so the
        // panel closes without requesting rewards.
        DateTime checkTime = Convert.ToDateTime(startUseDate);
        if (time_manager.Get_CurrentGameTime().Subtract(checkTime).TotalSeconds < 0)
        {
            closeDailyUI();
        }
        else
        {
            GetDailyLogin2();
        }
    }

    void GetDailyLogin2()
    {
        // Closing stays off until SetDailyLogin2 has filled the panel and enables the collider
        // again.
        closeCollider.enabled = false;
        dailyLogin_service.sendGetDailyLogin2RewardList();
    }
    
    /// <summary>
    /// Picks what one reward entry shows, in the order gold, gem, energy, then its first item. A
    /// currency counts only if both its amount and its weight differ from "0". For example, gold
    /// "0" and gem "50" with weight "1" give id "gem" and amount "50". If nothing matches, the id
    /// stays empty and the caller skips that day.
    /// </summary>
    private void CheckReward(Reward currentReward, out string rewardId, out string rewardAmount)
    {
        rewardId = string.Empty;
        rewardAmount = "0";
        if (currentReward._gold != "0" && currentReward._gold_weight != "0")
        {
            rewardId = "gold";
            rewardAmount = currentReward._gold;
        }
        else if (currentReward._gem != "0" && currentReward._gem_weight != "0")
        {
            rewardId = "gem";
            rewardAmount = currentReward._gem;
        }
        else if (currentReward._energy != "0" && currentReward._energy_weight != "0")
        {
            rewardId = "energy";
            rewardAmount = currentReward._energy;
        }
        else if (currentReward._reward_item_id.Count > 0 && currentReward._reward_item_id[0] != string.Empty)
        {
            rewardId = currentReward._reward_item_id[0];
            rewardAmount = currentReward._reward_item_amount[0];
        }
    }

    public void SetDailyLogin2(int loginDay, List<DailyReward> rewardList, Gift currentGift)
    {
        string rewardDay;
        string rewardId = string.Empty;
        string rewardAmount = string.Empty;
        
        // Reads exactly maxIcon entries, so rewardList must hold at least that many. Each day is
        // matched to the reward table entry of type daily_login_2 whose value equals the day as
        // text. Days with no entry, or with no reward in it, get no slot.
        for(int currentIndex = 0; currentIndex < maxIcon ; currentIndex++)
        {   
            rewardDay = rewardList[currentIndex].getDay().ToString();
            Reward currentReward = rewardManager._list.Find(x => x._type == "daily_login_2" && x._value == rewardDay);

            if (currentReward != null)
            {
                CheckReward(currentReward, out rewardId, out rewardAmount);
                
                if (!string.IsNullOrEmpty(rewardId))
                {
                    var dailyLoginSlot = AddItemToListAndGrid(rewardList[currentIndex].getDay());
                    // A day counts as collected once loginDay has reached it, so loginDay 3 marks
                    // days 1 to 3.
                    dailyLoginSlot.Set_DailyReward(rewardId, rewardAmount, rewardDay, loginDay >= rewardList[currentIndex].getDay());    
                }               
            }
        }

        // List entries from the fill index onward are hidden.
        for (int currentIndex = dailyRewardListInGridIndex; currentIndex < dailyRewardListInGrid.Count; currentIndex++)
        {
            dailyRewardListInGrid[currentIndex].gameObject.SetActive(false);
        }

        // Today's gift shows the first non-zero value among gold, gem, energy and medal; otherwise
        // it shows the item its id refers to.
        if (currentGift.getGold() > 0)
        {
            rewardId = "gold";
            getRewardItemName.text = GameWordingUtility.Get_NormalLocalize(rewardId) + " x" + currentGift.getGold();
            StartCoroutine(SetItemSprite(rewardId));
        }
        else if (currentGift.getGem() > 0)
        {
            rewardId = "gem";
            getRewardItemName.text = GameWordingUtility.Get_NormalLocalize(rewardId) + " x" + currentGift.getGem();
            StartCoroutine(SetItemSprite(rewardId));
        }
        else if (currentGift.getEnergy() > 0)
        {
            rewardId = "energy";
            getRewardItemName.text = GameWordingUtility.Get_NormalLocalize(rewardId) + " x" + currentGift.getEnergy();
            StartCoroutine(SetItemSprite(rewardId));             
        }
        else if (currentGift.getMedal() > 0)
        {
            rewardId = "medal";
            getRewardItemName.text = GameWordingUtility.Get_NormalLocalize(rewardId) + " x" + currentGift.getMedal();
            StartCoroutine(SetItemSprite(rewardId));            
        }
        else
        {
            Item tempItem = atlas_controller.Get_ItemWithItemId(currentGift.getItemId().ToString());
            getRewardItemName.text = GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv) + " x " + currentGift.getAmount();
            StartCoroutine(SetItemSprite(tempItem._id));            
        }
        
        // The panel fades in over 0.2 seconds. The gift frame and name wait 0.2 seconds, then fade
        // in over 0.2 seconds.
        TweenAlpha.Begin(this.gameObject, 0.2f, 1f);
        TweenAlpha.Begin(getRewardItemFrame.gameObject, 0.2f, 1f).delay = 0.2f;
        TweenAlpha.Begin(getRewardItemNameFrame.gameObject, 0.2f, 1f).delay = 0.2f;
        closeCollider.enabled = true;
    }

    /// <summary>
    /// The int argument is the reward day, and its grid cell is the day minus 1, so day 1 lands in
    /// cell 0. An existing list entry at the fill index is reused; otherwise a new slot is made
    /// from DAILYSLOT. Either way the index then moves on, and the slot name joins the index and
    /// the day, such as RewardSlot0-1.
    /// </summary>
    private DailyLoginSlotDetail AddItemToListAndGrid(int rewardId)
    {
        DailyLoginSlotDetail dailyLoginSlotDetail;
        if (dailyRewardListInGridIndex < dailyRewardListInGrid.Count)
        {
            dailyRewardListInGrid[dailyRewardListInGridIndex].gameObject.name = "RewardSlot" + dailyRewardListInGridIndex + "-" + rewardId;
            SetItemIconPosition(dailyRewardListInGrid[dailyRewardListInGridIndex].gameObject, rewardId - 1);
            dailyRewardListInGrid[dailyRewardListInGridIndex].gameObject.SetActive(true);
            dailyLoginSlotDetail = dailyRewardListInGrid[dailyRewardListInGridIndex++];     
        }
        else
        {
            GameObject instantiateIcon = NGUITools.AddChild(this.gameObject, DAILYSLOT);
            instantiateIcon.transform.localScale = new Vector3(size, size, 1);
            SetItemIconPosition(instantiateIcon.gameObject, rewardId - 1);
            instantiateIcon.name = "RewardSlot" + dailyRewardListInGridIndex++ + "-" + rewardId;
            DailyLoginSlotDetail itemDetailSlot = instantiateIcon.GetComponent<DailyLoginSlotDetail>();
            dailyRewardListInGrid.Add(itemDetailSlot);
            dailyLoginSlotDetail = itemDetailSlot;
        }
        return dailyLoginSlotDetail;
    }

    /// <summary>
    /// Cells run left to right, then down one row. With maxIconInRow 7, index 9 is column 2 of row
    /// 1, placed at startPosX + 2 * gapX and startPosY - gapY. Indices at or past maxIconInRow *
    /// maxRow keep their current position.
    /// </summary>
    private void SetItemIconPosition(GameObject currentIcon, int index)
    {        
        if (index < maxIconInRow * maxRow)
        {
            currentIcon.transform.localPosition = new Vector3(startPosX + (index % maxIconInRow) * gapX, startPosY - gapY * Mathf.FloorToInt(index / maxIconInRow), 0);
        }
    }

    /// <summary>
    /// Sets the gift icon, its size and scale, and the frame sprite only after the atlas coroutine
    /// has assigned the atlas.
    /// </summary>
    IEnumerator SetItemSprite(string itemId)
    {        
        yield return StartCoroutine(atlas_controller.SelectChoiceIconAtlas(itemId, (x) => {
            getRewardItemIcon.atlas = x;
        }));
        getRewardItemIcon.spriteName = atlas_controller.SelectChoiceIconSpriteName(itemId);
        GameConstantUtility.GetSpriteSizeAndScaleFormType(itemId, getRewardItemIcon);
        getRewardItemFrame.spriteName = atlas_controller.Get_ChoiceItemSlotSpritemName(itemId);
    }    

    public void CloseChooseReward()
    {
        TweenAlpha.Begin(getRewardItemFrame.gameObject, 0.2f, 0f);
        TweenAlpha.Begin(getRewardItemNameFrame.gameObject, 0.2f, 0f);
    }

    public void closeDailyUI()
    {
        // isClose makes every call after the first do nothing.
        if (!isClose)
        {
            isClose = true;
            if (dailyLogin_service.GetShowPlutus())
            {
                // The Plutus panel is added at the centre of the Home_Panel path, and the
                // Destroy_Object_With_Time on its back button gets isMoveObjcet set to false.
                GameObject temp2 = NGUITools.AddChild(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel"), PlustusObject);
                temp2.transform.localPosition = Vector3.zero;
                temp2.name = "Plutus_Daily_Panel";
                temp2.transform.Find("Button_BACK").GetComponent<Destroy_Object_With_Time>().isMoveObjcet = false;
            }
            
            TweenAlpha.Begin(this.gameObject, 0.2f, 0f);
            // Destruction waits 2 seconds, well past the 0.2 second fade.
            Destroy(this.gameObject, 2f);
        }
    }
}
