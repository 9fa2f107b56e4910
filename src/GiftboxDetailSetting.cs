/*
 * Fills one gift box row from a network Gift and wires up its take button. Set_GiftItem stores the
 * gift and the click callback, then builds the row. Child widgets are looked up by path on the
 * first build and reused after that. The reward shown is chosen in a fixed order: gold, gem,
 * energy, medal, chest, then a catalogue item. Icon atlases arrive through a coroutine, so sprite
 * names and sizes are set before the atlas is in place.
 */
using UnityEngine;
using System.Collections;

public class GiftboxDetailSetting : MonoBehaviour 
{
    Atlas_ItemIcon_Controller atlas_controller;

    UISprite giftItemSprite;
    UISprite giftItemRank;

    UILabel giftEventName;
    UILabel giftItemDesc;
    UILabel giftItemExpire;

    UIButton giftCollectButton;
    EventDelegate.Callback collectButtonEvent;

    com.pelroFen.chaosSphere.common.networkObject.Gift currentGift;

    bool isGetComponent = false;

    private void GetAllComponent()
    {
        atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();

        giftItemSprite = transform.Find("Item_frame/Pic_sprite").GetComponent<UISprite>();
        giftItemRank = transform.Find("Item_frame").GetComponent<UISprite>();

        giftEventName = transform.Find("Inner_Frame/Label_Name").GetComponent<UILabel>();
        giftItemDesc = transform.Find("Inner_Frame/label_guild").GetComponent<UILabel>();
        giftItemExpire = transform.Find("Inner_Frame/label_timeleft").GetComponent<UILabel>();

        giftCollectButton = transform.Find("Take_Button").GetComponent<UIButton>();

        isGetComponent = true;
    }

    private void Set_EventDelegate(UIButton newButton, EventDelegate.Callback newEvent)
    {
        // Clears each delegate already on the button before adding the new one, so a reused row
        // does not also fire the callback of a gift it showed earlier.
        for(int i = 0; i < newButton.onClick.Count; i++)
        {
            newButton.onClick[i].Clear();
        }

        EventDelegate.Add(newButton.onClick, newEvent);
    }

    private string SelectEventNameWording(string eventName)
    {
        string result = string.Empty;

        result = GameWordingUtility.Get_NormalLocalize(GameWordingUtility.Get_GiftboxLocalizeKey(eventName));

        return result;
    }

    private void SetSpriteAndAtlas(string itemID)
    {
        // The atlas is reset to null first so that SetSpriteSize, which waits for a non-null
        // atlas, continues only after the coroutine's callback has set the new one.
        giftItemSprite.atlas = null;
        StartCoroutine(atlas_controller.SelectChoiceIconAtlas(itemID, (x => { giftItemSprite.atlas = x; })));
        giftItemSprite.spriteName = atlas_controller.SelectChoiceIconSpriteName(itemID);
        giftItemRank.spriteName = atlas_controller.Get_ChoiceItemSlotSpritemName(itemID);
    }

    private IEnumerator SetSpriteSize(bool isResetSize, Vector3 size)
    {
        // Resumes only after the atlas callback has run. With isResetSize the sprite first takes
        // its pixel-perfect size, then the given scale is applied.
        yield return new WaitUntil(() => giftItemSprite.atlas != null);

        if (isResetSize)
            giftItemSprite.MakePixelPerfect();

        giftItemSprite.transform.localScale = size;
    }

    private void Set_GiftDetail()
    {
        if (!isGetComponent)
            GetAllComponent();

        string itemID = string.Empty;
        giftEventName.text = SelectEventNameWording(currentGift.getSender());

        // Only the first positive amount in this order is shown, so a gift carrying both gold and
        // gems displays gold alone.
        if (currentGift.getGold() > 0)
        {
            itemID = "gold";

            giftItemDesc.text = Localization.Get("label_Gold") + " x" + currentGift.getGold();
            SetSpriteAndAtlas(itemID);

            giftItemSprite.MakePixelPerfect();
            giftItemSprite.transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);
        }
        else if (currentGift.getGem() > 0)
        {
            itemID = "gem";

            giftItemDesc.text = Localization.Get("label_Diamond") + " x" + currentGift.getGem();
            SetSpriteAndAtlas(itemID);

            giftItemSprite.width = 80;
            giftItemSprite.height = 80;
            giftItemSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (currentGift.getEnergy() > 0)
        {
            itemID = "energy";

            giftItemDesc.text = "Energy x " + currentGift.getEnergy();
            SetSpriteAndAtlas(itemID);
            giftItemSprite.MakePixelPerfect();
            giftItemSprite.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        }
        else if (currentGift.getMedal() > 0)
        {
            itemID = "medal";

            giftItemDesc.text = "Medal x " + currentGift.getMedal();
            SetSpriteAndAtlas(itemID);

            giftItemSprite.width = 80;
            giftItemSprite.height = 80;
            giftItemSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (currentGift.getChestId() > 0)
        {
            itemID = "medal";

            giftItemDesc.text = "Chest x " + currentGift.getChestId();
            SetSpriteAndAtlas(itemID);

            giftItemSprite.width = 80;
            giftItemSprite.height = 80;
            giftItemSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            // Reached when every currency amount and the chest id are zero or below; the item's
            // level fills the !1! span of its localized name.
            Item currnetItem = atlas_controller.Get_ItemWithItemId(currentGift.getItemId().ToString());
            itemID = currnetItem._id;
            giftItemDesc.text = GameWordingUtility.Get_ItemLocalize(currnetItem._name, currnetItem._lv) + " x " + currentGift.getAmount();

            SetSpriteAndAtlas(itemID);
            giftItemSprite.MakePixelPerfect();
            // The MakePixelPerfect call above runs before the new atlas has arrived, so the
            // coroutine repeats it and sets the scale once the atlas is in place.
            StartCoroutine(SetSpriteSize(true, new Vector3(1.0f, 1.0f, 1.0f)));
        }

        giftItemExpire.text = GameWordingUtility.Get_NormalLocalize("label_timeleft") + " " + currentGift.getExpiryDate();

        Set_EventDelegate(giftCollectButton, collectButtonEvent);
    }

    //--------------------------
    // outSide Method
    //--------------------------

    public void Set_GiftItem(com.pelroFen.chaosSphere.common.networkObject.Gift newGift, EventDelegate.Callback newEvent)
    {
        currentGift = newGift;
        collectButtonEvent = newEvent;

        Set_GiftDetail();
    }
}
