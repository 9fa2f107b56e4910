/*
 * Draws a 14-day Plutus login calendar and handles taps on it. Start finds each day's button, box
 * sprite and two labels by child name. It then reads the user's Plutus day and item pack id, plus
 * the service's claimed and show flags, and draws every slot as past, today or future. Today's
 * slot, while its gift is untaken and Plutus is shown, gets an animated box and the gift particle
 * and claims on tap. Every other slot opens a preview of that day's item pack rewards, and
 * SetClaimRewardList shows granted gifts in rewardUIController.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlutusLoginController : MonoBehaviour
{
    public QuestRewardUIController rewardUIController;
    public GameObject giftParticle;
    public Color32 disableColor;
    public Color32 enableColor;

    DailyLogInSystem_Service dailyLogin_service;
    UserDataManager user_manager;
    ItemPackManager itemPack_manager;

    private UIButton[] buttonList;
    private UISprite[] boxSpriteList;
    private UILabel[] dayTextList;
    private UILabel[] wordTextList;
    private int plutusDay;
    private int plutusItemPackId;
    private bool isGetGift;
    private bool isShowPlutus;

    /// <summary>
    /// Number of day slots; the lookup arrays and the child names Item_List_day_01 to
    /// Item_List_day_14 depend on it.
    /// </summary>
    private int MAXPLUSTUSDAY = 14;

    void Start()
    {
        dailyLogin_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DailyLogInSystem_Service>();
        user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        itemPack_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemPackManager>();
        buttonList = new UIButton[MAXPLUSTUSDAY];
        boxSpriteList = new UISprite[MAXPLUSTUSDAY];
        dayTextList = new UILabel[MAXPLUSTUSDAY];
        wordTextList = new UILabel[MAXPLUSTUSDAY];
        for (int i = 0; i < MAXPLUSTUSDAY; i++)
        {
            // ToString("00") pads the day number, so i 0 finds Item_List_day_01. A missing child
            // makes GetComponent throw.
            buttonList[i] = transform.Find("Item_List_day_" + (i + 1).ToString("00")).GetComponent<UIButton>();
            boxSpriteList[i] = buttonList[i].transform.Find("Sprite").GetComponent<UISprite>();
            dayTextList[i] = buttonList[i].transform.Find("DayLabel").GetComponent<UILabel>();
            wordTextList[i] = buttonList[i].transform.Find("WordLabel").GetComponent<UILabel>();
        }
        giftParticle.SetActive(false);
        plutusDay = user_manager.GetCurrentUserData().plutusDay;
        plutusItemPackId = user_manager.GetCurrentUserData().plutusItemPackId;
        isGetGift = dailyLogin_service.GetPlutusGet();
        isShowPlutus = dailyLogin_service.GetShowPlutus();
        // Slot state comes from plutusDay. With plutusDay 5, indices 0 to 3 are past (0), index 4
        // is today (1), and 5 to 13 are future (2); plutusDay 0 makes every slot future.
        for (int i = 0; i < MAXPLUSTUSDAY; i++)
        {
            if (i < plutusDay - 1)
            {
                SetRewardSlot(i, 0);
            }
            else if(i == plutusDay - 1)
            {             
                  SetRewardSlot(i, 1);
            }
            else
            {
                SetRewardSlot(i, 2 );
            }
        }
    }

    /// <summary>
    /// Clearing first keeps one handler per button, so redrawing a slot replaces its tap action
    /// instead of adding another.
    /// </summary>
    private void SetEvent(int index, EventDelegate.Callback newEvent)
    {
        if(buttonList[index].onClick.Count > 0)
        {
            buttonList[index].onClick.Clear();
        }
        EventDelegate.Add(buttonList[index].onClick, newEvent);
    }
    //แสดงรางวัล
    private void SetRewardSlot(int index, int result)
    {
        dayTextList[index].text = GameWordingUtility.Get_NormalLocalize("label_plutusdate") + " " + (index + 1);
        // Past slots, and today's slot when its gift is already taken or Plutus is not shown, all
        // get the opened box and the claimed text in disableColor.
        if (result == 0 || (result == 1 && this.isGetGift || (result == 1 && !this.isShowPlutus)))
        {
            //openbox text
            boxSpriteList[index].spriteName = "Plutus_Daily02";
            wordTextList[index].text = GameWordingUtility.Get_NormalLocalize("label_alreadyclaim");
            
            dayTextList[index].color = disableColor;
            wordTextList[index].color = disableColor;
            if (plutusItemPackId != 0)
            {
                // A pack id of 0 lets SetShowRewardList fall back to its default pack 301. The
                // handler passes index + 1 as the day.
                SetEvent(index, delegate { SetShowRewardList(index + 1, plutusItemPackId); });
            }
            else
            {
                SetEvent(index, delegate { SetShowRewardList(index + 1); });   
            }
        }
        else if (result == 1)
        {
            boxSpriteList[index].spriteName = "Plutus_Daily01";
            wordTextList[index].text = GameWordingUtility.Get_NormalLocalize("label_taptoclaim");
            dayTextList[index].color = enableColor;
            wordTextList[index].color = enableColor;
            // The particle is moved under today's slot at a fixed x offset of -105.
            giftParticle.transform.parent = boxSpriteList[index].transform.parent;
            giftParticle.transform.localPosition = new Vector3(-105f, 0f, 0);
            giftParticle.SetActive(true);
            // A new UISpriteAnimation is added each time this branch runs. It cycles the sprites
            // whose names start with Plutus_Daily0 at one frame per second.
            UISpriteAnimation animation = boxSpriteList[index].transform.gameObject.AddComponent<UISpriteAnimation>();
            animation.framesPerSecond = 1;
            animation.namePrefix = "Plutus_Daily0";
            animation.loop = true;
            SetEvent(index, delegate { ClaimReward(buttonList[index], animation); });
        }
        else
        {
            boxSpriteList[index].spriteName = "Plutus_Daily01";
            // Future slots keep the closed box and hide the word label through its alpha.
            wordTextList[index].alpha = 0f;
            if (plutusItemPackId != 0)
            {
                SetEvent(index, delegate { SetShowRewardList(index + 1, plutusItemPackId); });
            }
            else
            {
                SetEvent(index, delegate { SetShowRewardList(index + 1); });
            }
        }   
    }
    //กดรับรางวัล 
    public void ClaimReward(UIButton giftSlot, UISpriteAnimation animation)
    {
        // The server request is sent only in SERVER mode, but the local claim state changes in
        // every mode. The slot index comes from the last two characters of the button name, so
        // Item_List_day_07 redraws index 6 as claimed.
        if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
        {
            dailyLogin_service.sendClaimPlutusDailyLoginReward();
        }
        isGetGift = true;
        giftParticle.SetActive(false);
        giftSlot.onClick.Clear();
        animation.enabled = false;
        SetRewardSlot(int.Parse(giftSlot.gameObject.name.Substring(giftSlot.gameObject.name.Length - 2, 2)) - 1, 0);
    }

    //กดเปิดรางวัล
    public void SetClaimRewardList (List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        // Builds parallel id and amount lists with one entry per gift, taking the first non-zero
        // of gold, gem, energy and item id. A gift with all four at zero adds nothing.
        List<string> itemList = new List<string>();
        List<string> amountList = new List<string>();
        for (int i = 0; i < changedGiftList.Count; i++)
        {
            if (changedGiftList[i].getGold() != 0)
            {
                itemList.Add("gold");
                amountList.Add(changedGiftList[i].getGold().ToString());
            }else if (changedGiftList[i].getGem() != 0)
            {
                itemList.Add("gem");
                amountList.Add(changedGiftList[i].getGem().ToString());
            }else if (changedGiftList[i].getEnergy() != 0)
            {
                itemList.Add("energy");
                amountList.Add(changedGiftList[i].getEnergy().ToString());
            }else if (changedGiftList[i].getItemId() != 0)
            {
                itemList.Add(changedGiftList[i].getItemId().ToString());
                amountList.Add(changedGiftList[i].getAmount().ToString());
            }
            
        }
        rewardUIController.Set_RewardList(itemList, amountList);
        rewardUIController.SetButtonLabel("claim");
        TweenScale.Begin(rewardUIController.gameObject, 0.05f, Vector3.one);
    }

    /// <summary>
    /// Finds the pack by id and then its entry for the day, comparing both as text, so the pack and
    /// that day's entry must both exist. Unlike the claim list, one day can add gold, gem and an
    /// item together; each is skipped when empty or "0".
    /// </summary>
    public void SetShowRewardList (int day, int itemPackId = 301)
    {
  
        List<string> itemIdList = new List<string>();
        List<string> amountList = new List<string>();
        ItemPack itemPack = itemPack_manager._list.Find(x => x._id == itemPackId.ToString());
        ItemInPack itemInPack =  itemPack._itemInPackList.Find(x1 => x1._day == day.ToString());
        if (itemInPack._goldReceive != string.Empty && itemInPack._goldReceive != "0")
        {
            itemIdList.Add("gold");
            amountList.Add(itemInPack._goldReceive);
        }
        if (itemInPack._gemReceive != string.Empty && itemInPack._gemReceive != "0")
        {
            itemIdList.Add("gem");
            amountList.Add(itemInPack._gemReceive);
        }
        if (itemInPack._itemId != string.Empty && itemInPack._itemId != "0")
        {
            itemIdList.Add(itemInPack._itemId);
            amountList.Add(itemInPack._itemAmount);
        }
        rewardUIController.Set_RewardList(itemIdList, amountList);
        // The window's button reads close here, against claim for granted gifts. TweenScale to one
        // over 0.05 seconds shows the window.
        rewardUIController.SetButtonLabel("close");
        TweenScale.Begin(rewardUIController.gameObject, 0.05f, Vector3.one);
    }
}
