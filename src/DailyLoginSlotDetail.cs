/*
 * Displays one day's reward slot in a daily login grid: the day label, the amount, a collected
 * marker and the item icon. Set_DailyReward stores the four values and redraws straight away. The
 * icon atlas controller is looked up only on the first draw, from an object named MainCamera or
 * else one named Camera. The icon sprite is set in a coroutine once the atlas has been chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyLoginSlotDetail : MonoBehaviour
{

    [SerializeField] private UISprite itemIcon;
    [SerializeField] private UISprite itemFrame;
    [SerializeField] private UISprite collectedIcon;
    [SerializeField] private UILabel dayLabel;
    [SerializeField] private UILabel amountLabel;

    Atlas_ItemIcon_Controller atlas_controller;

    private string currentRewardId;
    private string currentRewardAmount;
    private string rewardDay;

    private bool isGetcomponent;
    private bool isCollected;

    void GetAllComponent()
    {
        if (GameObject.Find("MainCamera") == null)
        {
            atlas_controller = GameObject.Find("Camera").GetComponent<Atlas_ItemIcon_Controller>();
        }
        else
        {
            atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        }
        isGetcomponent = true;
    }

    void Set_RewardDetail()
    {
        if (!isGetcomponent)
        {
            GetAllComponent();
        }

        dayLabel.text = GameWordingUtility.Get_NormalLocalize("label_dayDate") + " " + rewardDay;
        amountLabel.text = "x" + currentRewardAmount;

        // The collected icon is shown or hidden through its alpha, so its object stays active
        // either way.
        if (isCollected)
        {
            collectedIcon.alpha = 1;
        }
        else
        {
            collectedIcon.alpha = 0;
        }

        StartCoroutine(SetItemSprite());
    }

    IEnumerator SetItemSprite()
    {        
        // Waiting for the atlas coroutine first means the sprite name and size below are applied
        // to the atlas it picked.
        yield return StartCoroutine(atlas_controller.SelectChoiceIconAtlas(currentRewardId, (x) => {
            itemIcon.atlas = x;
        }));
        
        itemIcon.spriteName = atlas_controller.SelectChoiceIconSpriteName(currentRewardId);
        GameConstantUtility.GetSpriteSizeFormType(currentRewardId, itemIcon);
    }

    public void Set_DailyReward(string newRewardId, string newRewardAmount, string newRewardDay, bool newIsCollected)
    {
        currentRewardId = newRewardId;
        currentRewardAmount = newRewardAmount;
        rewardDay = newRewardDay;
        isCollected = newIsCollected;
        Set_RewardDetail();
    }

}
