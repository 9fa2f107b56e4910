/*
 * Fills an item-detail popup (name, refine level, required level, stats, special stats, sphere
 * slots, price, action button and expiry) from an item id, then slides it in or out with a
 * TweenPosition. Each public Set_ItemDetailWith* entry point first stores the context the popup
 * needs (selected inventory item, craft recipe, old item id, storage record, sell or owned flags,
 * panel type) and then calls the private Set_ItemDetail, which reads those fields while it fills
 * the labels. GetAllComponent looks up the item data controller and all child widgets once,
 * guarded by isGetComplete, and every entry path calls it before touching a widget. The panel type
 * and the item category together decide which widgets are filled, which price is shown and whether
 * the action button appears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemDetail_Setting : MonoBehaviour
{
    /// <summary>
    /// Item category used to pick widgets: Weapon and Equipment show stats, frame effects and
    /// sphere slots, Other shows a description instead.
    /// </summary>
    public enum ItemType { Weapon, Equipment, Other }
    /// <summary>
    /// Context the popup is opened from; it chooses the price source, the action button's text and
    /// visibility, and which widgets GetAllComponent looks up.
    /// </summary>
    public enum PanelType { Equipment, Inventory, Craft, Refine, Shop, PVPShop, CostumeShop, Fusion,Alchemy, Storage}

    /// <summary>
    /// Read by GetAllComponent on its first run, so the Inspector value must match the prefab's
    /// layout (for example Storage skips the cost label and CostumeShop needs the ownership label).
    /// </summary>
    public PanelType panelType = PanelType.Equipment;
    /// <summary>
    /// Overwritten by ChooseItemType, but GetAllComponent reads it before Set_ItemDetail classifies
    /// the item, so its value at first lookup decides whether stat widgets or the description label
    /// get fetched.
    /// </summary>
    public ItemType itemType = ItemType.Weapon;

    //For StorageItem
    public com.pelroFen.chaosSphere.common.networkObject.Storage storageItem;
    /// <summary>
    /// Also feeds SetTimeLeftText for every panel type except Storage, so entry points set or clear
    /// it before calling Set_ItemDetail.
    /// </summary>
    public InventoryItem selectedItem; //For Inventory Item
    /// <summary>
    /// Source of the price label for Craft, Refine, Fusion and Alchemy panels.
    /// </summary>
    public CraftItem craftItem;	//For Craft Item
    /// <summary>
    /// Loaded from oldItemId for Refine and Fusion so the new stats can be shown next to the old
    /// ones.
    /// </summary>
    public Item oldItem;   //For Refine and Fusion
    /// <summary>
    /// Set by Set_ItemDetail and read later by SetPrice, so SetPrice only works after a detail has
    /// been shown.
    /// </summary>
    public Item currentItem;   //For Refine and Fusion  

    //Tween Position
    public TweenPosition tweenPosition;
    /// <summary>
    /// Optional quantity picker; shown and hidden together with the sell button and given the stack
    /// size as its maximum.
    /// </summary>
    public SelectItemAmount sellItemAmount;
    public GameObject sellButton;


    //Panel UI
    private UILabel itemName, itemRefine, itemLevel, itemDesc, itemPrice;
    private UILabel equipButtonText, haveItemText, timeLeftText;
    private UISprite itemIcon, itemRank, itemClass;
    private UILabel[] statusValueList, statusLabelList, specialStatLabel, specialStatValue;
    private UISprite[] statusIconList;
    private GameObject SphereSlotPanel;
    private GameObject TimeFrame;

    private AbilitySphereDetail_Setting[] abilitySphereList;
    private SetRenderQueue[] itemFrameEffectList;

    //Detail Button
    private GameObject equipButton;

    /// <summary>
    /// Item id compared against in Refine and Fusion; set by their entry points before the detail
    /// is built.
    /// </summary>
    public string oldItemId;
	
	//Atlas_controller
	private Atlas_ItemIcon_Controller atlas_controller;

    /// <summary>
    /// Set at the start of GetAllComponent so widget and controller lookups run only once per
    /// component.
    /// </summary>
    public bool isGetComplete = false;

    /// <summary>
    /// Makes sphere slots load their data by item id instead of by the owner's inventory.
    /// </summary>
    private bool isFriendItem;
    /// <summary>
    /// Switched by SetPanelToStorageMode and SetPanelToInventoryMode; Set_ItemDetail reads it for
    /// button visibility and text.
    /// </summary>
    private bool isStorageMode;
    /// <summary>
    /// Only read on the CostumeShop panel to pick the owned or not-owned message.
    /// </summary>
    private bool haveItem;
    /// <summary>
    /// In Storage and Inventory panels an equipped sphere hides the action button or shows the
    /// remove text.
    /// </summary>
    public bool isEquip;
    /// <summary>
    /// Switches Shop prices and button text between buying (full gold price) and selling (a quarter
    /// of it, rounded).
    /// </summary>
    public bool isSell;

    void Start()
    {
        // GetAllComponent fetches this too, since an entry point can run before Start.
        tweenPosition = GetComponent<TweenPosition>();
    }

    //---------------------- for Ui go -------------------
    public void ClosePanel()
    {
        // Cleared so a later expiry or stack lookup cannot use the item that was just closed.
        selectedItem = null;
        tweenPosition.PlayReverse();
    }

    public void ActiveTweenPosition(bool isForward)
    {
        if (isForward)
        {
            tweenPosition.PlayForward();
        }
        else
        {
            tweenPosition.PlayReverse();
        }
    }

    /// <summary>
    /// Resolves the id through the item data controller first, which is why the widget lookup must
    /// have run to have a controller.
    /// </summary>
    public ItemDetail_Setting.ItemType ChooseItemType(string currentItem)
    {

        if (!isGetComplete)
        {
            GetAllComponent();
        }

        Item item = atlas_controller.Get_ItemWithItemId(currentItem);
        return ChooseItemType(item);
    }

    /// <summary>
    /// Classifies by the lower-cased type string and stores the result in itemType, which
    /// Set_ItemDetail then uses for all branching. Example: "Armor" lowers to "armor" and gives
    /// Equipment; "recipe" falls through to Other.
    /// </summary>
    public ItemDetail_Setting.ItemType ChooseItemType(Item currentItem)
    {

        if (currentItem._type.ToLower() == "weapon")
        {
            itemType = ItemType.Weapon;
        }
        else if (currentItem._type.ToLower() == "armor" || currentItem._type.ToLower() == "accessory" || currentItem._type.ToLower() == "costume" || currentItem._type.ToLower() == "sphere")
        {
            itemType = ItemType.Equipment;
        }
        else
        {
            itemType = ItemType.Other;
        }
        return itemType;
    }

    /// <summary>
    /// Same lookup as ChooseItemType(string) but leaves the itemType field untouched, for callers
    /// that only need to query a category.
    /// </summary>
    public ItemDetail_Setting.ItemType ChooseItemTypeWithNotSet(string currentItem)
    {
        if (!isGetComplete)
        {
            GetAllComponent();
        }

        Item item = atlas_controller.Get_ItemWithItemId(currentItem);
        return ChooseItemTypeWithNotSet(item);
    }

    /// <summary>
    /// Same mapping as ChooseItemType(Item) without writing itemType.
    /// </summary>
    public ItemDetail_Setting.ItemType ChooseItemTypeWithNotSet(Item currentItem)
    {

        if (currentItem._type.ToLower() == "weapon")
        {
            return ItemType.Weapon;
        }
        else if (currentItem._type.ToLower() == "armor" || currentItem._type.ToLower() == "accessory" || currentItem._type.ToLower() == "costume" || currentItem._type.ToLower() == "sphere")
        {
            return ItemType.Equipment;
        }
        else
        {
            return ItemType.Other;
        }
        
    }

    /// <summary>
    /// Builds the whole popup for one item; extensionSlotList holds the ids to show in the sphere
    /// slots, in slot order. Callers set panelType, craftItem, oldItemId, selectedItem, storageItem
    /// and the flags first, since each section below reads them.
    /// </summary>
    private void Set_ItemDetail(string itemId, List<string> extensionSlotList)
    {
        if (!isGetComplete)
        {
            GetAllComponent();
        }

        Item currentItem = atlas_controller.Get_ItemWithItemId(itemId);

        // Stored on the component so SetPrice can recompute the price later from this item.
        this.currentItem = currentItem;

        // Must run before the sections below, which all branch on the itemType it writes.
        this.ChooseItemType(currentItem);

        //Set : Item Name
        itemName.text = GameWordingUtility.Get_ItemLocalize(currentItem._name, currentItem._lv);

        //Set : Item refine(+X)

		
        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            // Weapons and armor show "+N" only when refined (level string not "0"); spheres always
            // show "Lv.N"; other equipment leaves the label empty.
            if (currentItem._type.ToLower() == "weapon" || currentItem._type.ToLower() == "armor")
            {
                if (currentItem._lv != "0")
                {
                    itemRefine.text = "+" + currentItem._lv;
                    atlas_controller.SetGradientLabelByRank(itemRefine, currentItem._rarity);
                }
                else
                {
                    itemRefine.text = string.Empty;
                }
            }
            else if (currentItem._type.ToLower() == "sphere")
            {
                itemRefine.text = "Lv." + currentItem._lv;
                atlas_controller.SetGradientLabelByRank(itemRefine, currentItem._rarity);
            }
            else
            {
                itemRefine.text = string.Empty;
            }
        }

        //Set : item Level
        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            // Costume is left out here, so costumes get an empty required-level label.
            if (currentItem._type.ToLower() == "weapon" || currentItem._type.ToLower() == "armor" || currentItem._type.ToLower() == "accessory" || currentItem._type.ToLower() == "sphere")
            {
                itemLevel.text = Localization.Get("label_require") + " Lv." + atlas_controller.Get_RequireLevel(currentItem._conditionList);
                atlas_controller.SetGradientLabelByRank(itemLevel, currentItem._rarity);
            }
            else
            {
                itemLevel.text = string.Empty;
            }
        }

        //Set : Class Icon
        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            if (currentItem._type.ToLower() == "weapon" || currentItem._type.ToLower() == "armor" || currentItem._type.ToLower() == "accessory" || currentItem._type.ToLower() == "costume"|| currentItem._type.ToLower() == "sphere")
            {
                itemClass.spriteName = atlas_controller.Get_ItemTypeIconSpriteName(currentItem);
                itemClass.gameObject.SetActive(true);
            }
            else
            {
                itemClass.gameObject.SetActive(false);
            }
        }

        //Set : Status 
        //   & Extra Status

        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            // Refine and Fusion compare against the previous item, so it is loaded before the stat
            // rows read it.
            if (this.panelType == PanelType.Refine || this.panelType == PanelType.Fusion)
            {
                oldItem = atlas_controller.Get_ItemWithItemId(oldItemId);
            }

            int specialStatCount;

            // One pass per stat row (two rows from GetAllComponent); each row is cleared first so
            // a row with no stat at index i+1 stays blank instead of keeping the last item's text.
            for (int i = 0; i < statusIconList.Length; i++)
            {
                //Clear all stat
                statusIconList[i].alpha = 0;
                statusLabelList[i].text = string.Empty;
                statusValueList[i].text = string.Empty;

                // Reset here but recomputed before the special stat loop, so it does not carry
                // between the two loops.
                specialStatCount = 0;  //for check Case [Existing Extra Stat = 2,Equipable extrastat =3]

                //status
                string status = atlas_controller.GetEquipmentStat(currentItem._statusEffectList, i + 1, currentItem._type, currentItem._subType);
                if (status != string.Empty)
                {
                    string[] split_stat = status.Split(new char[] { ',' });
                    statusIconList[i].alpha = 1;
                    statusIconList[i].spriteName = "info_icon_" + split_stat[0];

                    statusLabelList[i].text = Get_MainStatName(split_stat[1]).ToUpper();

                    // Refine shows old and new values side by side, using the old item's stat at
                    // the same index, and wraps the new value in NGUI green color markup when it
                    // went up. Example: old "10", new "12" gives "10[00FF00] ‣ 12[-]".
                    if (this.panelType == PanelType.Refine)
                    {
                        string status2 = atlas_controller.GetEquipmentStat(oldItem._statusEffectList, i + 1, oldItem._type, oldItem._subType);
                        string[] split_stat2 = status2.Split(new char[] { ',' });

                        if (float.Parse(split_stat[2]) > float.Parse(split_stat2[2]))
                        {
                            statusValueList[i].text = split_stat2[2] + "[00FF00] ‣ " + split_stat[2] + "[-]";
                        }
                        else
                        {
                            statusValueList[i].text = split_stat2[2] + " ‣ " + split_stat[2];
                        }
                    }
                    else
                    {
                        statusValueList[i].text = split_stat[2];
                    }
                }

            }

            //SpecialStat
            List<string> specialStatList = atlas_controller.GetEquipmentSpecialStatList(currentItem._statusEffectList, currentItem._type,currentItem._subType);
            // Doubles as the index into specialStatList and grows by one with i, so the five label
            // rows take the list entries in order and rows past the list's end stay blank.
            specialStatCount = 0;

            for (int i = 0; i < specialStatLabel.Length; i++)
            {
                //Clear all special stat
                specialStatLabel[i].text = string.Empty;
                specialStatValue[i].text = string.Empty;
                
                if (specialStatCount < specialStatList.Count)
                {
                    string[] split_stat = specialStatList[specialStatCount].Split(new char[] { ',' });
                    specialStatLabel[i].text = "• " + Get_MainStatName(split_stat[1]);

                    // Fusion compares each special stat with the old item's entry at the same
                    // position; when the old item has fewer entries, the new entry is copied and
                    // its value forced to "0". Example: new "…,x,5%" with no old entry shows
                    // "+0[00FF00] ‣ +5%[-]".
                    if (this.panelType == PanelType.Fusion)
                    {
                        List<string> specialStatList2 = atlas_controller.GetEquipmentSpecialStatList(oldItem._statusEffectList, oldItem._type, oldItem._subType);
                        string[] split_stat2 = new string[split_stat.Length];

                        if (specialStatCount < specialStatList2.Count)
                        {
                            split_stat2 = specialStatList2[specialStatCount].Split(new char[] { ',' });
                        }
                        else
                        {
                            split_stat.CopyTo(split_stat2, 0);
                            split_stat2[2] = "0";
                        }

                        // A trailing percent sign is removed before parsing so "5%" and "5"
                        // compare as 5.
                        float stat1;
                        if (split_stat[2].Contains("%"))
                        {
                            stat1 = float.Parse(split_stat[2].Replace("%", string.Empty));
                        }
                        else
                        {
                            stat1 = float.Parse(split_stat[2]);
                        }

                        float stat2;
                        if (split_stat2[2].Contains("%"))
                        {
                            stat2 = float.Parse(split_stat2[2].Replace("%", string.Empty));
                        }
                        else
                        {
                            stat2 = float.Parse(split_stat2[2]);
                        }

                        if (stat1 > stat2)
                        {
                            // Values already carrying a minus sign are shown as they are; others
                            // get a leading "+".
                            if (split_stat[2].Contains("-"))
                            {
                                specialStatValue[i].text = split_stat2[2] + "[00FF00] ‣ " + split_stat[2] + "[-]";
                            }
                            else
                            {
                                specialStatValue[i].text = "+" + split_stat2[2] + "[00FF00] ‣ +" + split_stat[2] + "[-]";
                            }
                        }
                        else
                        {
                            if (split_stat[2].Contains("-"))
                            {
                                specialStatValue[i].text = split_stat2[2] + " ‣ " + split_stat[2];
                            }
                            else
                            {
                                specialStatValue[i].text = "+" + split_stat2[2] + " ‣ +" + split_stat[2];
                            }
                        }
                    }
                    else
                    {
                        // Outside Fusion, a value with a minus sign is shown red and unchanged,
                        // any other value green with a "+" prefix.
                        if (split_stat[2].Contains("-"))
                        {
                            specialStatValue[i].color = new Color(1, 0, 0, 1);
                            specialStatValue[i].text = split_stat[2];
                        }
                        else
                        {
                            specialStatValue[i].color = new Color(0, 1, 0, 1);
                            specialStatValue[i].text = "+" + split_stat[2];
                        }
                    }
                }
                specialStatCount++;
            }
        }
        else
        {
            // Other items show a localized description instead of stats; if the localized text
            // still contains "_desc_", the label is left empty.
            itemDesc.text = string.Empty + GameWordingUtility.Get_NormalLocalize(currentItem._desc);

            if (itemDesc.text.Contains("_desc_"))
            {
                itemDesc.text = string.Empty;
            }
        }

        
        //Set : ItemIcon
        itemRank.spriteName = atlas_controller.Get_ItemSlotSpriteName(currentItem);
		// The atlas comes from an asset bundle through a coroutine and is assigned when it
		// finishes, while the sprite name is set right away.
		StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(currentItem, x => { itemIcon.atlas = x; }));
        itemIcon.spriteName = atlas_controller.SelectItemIconSpriteName(currentItem);

        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            // Rarity picks one of three frame effects: "rare" index 0, "special" index 1,
            // "legendary" index 2; any other rarity hides all of them.
            string eqRank = currentItem._rarity.ToLower();

            // All three effects sit under one FrameEffectList parent, so hiding it hides the
            // group; it is turned back on only when a rarity matches.
            itemFrameEffectList[0].transform.parent.gameObject.SetActive(false);

            for (int i = 0; i < 3; i++)
            {
                if (i == 0 && eqRank == "rare")
                {
                    itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    // One queue above the frame sprite's draw call, so the effect renders on top
                    // of the frame.
                    itemFrameEffectList[i].SetRenderQueueWithAllChild(itemRank.drawCall.renderQueue + 1);
                    itemFrameEffectList[i].gameObject.SetActive(true);
                }
                else if (i == 1 && eqRank == "special")
                {
                    itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    itemFrameEffectList[i].SetRenderQueueWithAllChild(itemRank.drawCall.renderQueue + 1);
                    itemFrameEffectList[i].gameObject.SetActive(true);
                }
                else if (i == 2 && eqRank == "legendary")
                {
                    itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    itemFrameEffectList[i].SetRenderQueueWithAllChild(itemRank.drawCall.renderQueue + 1);
                    itemFrameEffectList[i].gameObject.SetActive(true);
                }
                else
                {
                    itemFrameEffectList[i].gameObject.SetActive(false);
                }
            }

            //Set : Ability Sphere
            int sphereSlot = int.Parse(currentItem._sphere_flag);


            //Attach Ability Sphere
            for (int i = 0; i < 7; i++)
            {
                // GetAllComponent stops filling the array at the first missing Sphere_Slot child,
                // so the first null entry ends the slot list.
                if (abilitySphereList[i] == null || SphereSlotPanel == null)
                {
                    break;
                }

                // Sphere items cannot hold spheres, so slots and their backing panel are hidden;
                // this check is case-sensitive, unlike the other type checks.
                if (currentItem._type == "sphere")
                {
                    abilitySphereList[i].gameObject.SetActive(false);
                    SphereSlotPanel.gameObject.SetActive(false);
                }
                else
                {
                    abilitySphereList[i].gameObject.SetActive(true);
                    SphereSlotPanel.gameObject.SetActive(true);
                }

                if (i < sphereSlot)
                {
                    if (i < extensionSlotList.Count)
                    {
                        TweenAlpha.Begin(abilitySphereList[i].gameObject, 0, 1);

                        // The id's meaning depends on where it came from: a friend's item id, a
                        // storage record id, or the player's own inventory id.
                        if (isFriendItem)
                        {
                            abilitySphereList[i].Set_AbilitySphereDetailWithItemId(extensionSlotList[i]);
                        }
                        else if (panelType == PanelType.Storage)
                        {
                            abilitySphereList[i].Set_AbilitySphereDetailWithStorageId(extensionSlotList[i]);
                        }
                        else
                        {
                            abilitySphereList[i].Set_AbilitySphereDetail(extensionSlotList[i]);
                        }
                    }
                    else
                    {
                        TweenAlpha.Begin(abilitySphereList[i].gameObject, 0, 1);
                        abilitySphereList[i].Set_AbilitySphereDetail(string.Empty);
                    }

                }
                else
                {
                    TweenAlpha.Begin(abilitySphereList[i].gameObject, 0, 0.3f);
                    abilitySphereList[i].Set_AbilitySphereDetail("none");
                }
            }
        }

        //Set : Price (Craft/Refine)
        if (panelType == PanelType.Craft || panelType == PanelType.Refine || panelType == PanelType.Fusion || panelType == PanelType.Alchemy)
        {
            // Recipe panels show the recipe's cost instead of the result item's price.
            itemPrice.text = craftItem._price.ToString();
        }
        else if (panelType == PanelType.Shop)
        {
            if (isSell)
            {
                // Selling pays a quarter of the gold price, rounded half away from zero. Example:
                // "150" gives 37.5, shown as 38.
                itemPrice.text = (Math.Round(int.Parse(currentItem._goldPrice) * 0.25f, MidpointRounding.AwayFromZero)).ToString();
            }
            else
            {
                itemPrice.text = currentItem._goldPrice.ToString();
            }
        }
        else if (panelType == PanelType.PVPShop)
        {
            itemPrice.text = currentItem._pvpMedalPrice.ToString();
        }
        else if (panelType == PanelType.CostumeShop)
        {
            itemPrice.text = currentItem._gemPrice.ToString();
            if (haveItem)
            {
                haveItemText.text = string.Empty + Localization.Get("label_msg_alreadyown");
            }
            else
            {
                haveItemText.text = string.Empty + Localization.Get("label_msg_doesnotownitem");
            }

        }
        else if (panelType == PanelType.Inventory)
        {
            // Inventory shows the sell value of one unit; SetPrice is called again when the chosen
            // quantity changes.
            SetPrice(1);//default price
        }

        //Set Button Active when can be equip
        if (itemType == ItemType.Weapon)
        {
            if (panelType == PanelType.Craft
                || panelType == PanelType.Refine
                || panelType == PanelType.Fusion
                || panelType == PanelType.Shop
                || panelType == PanelType.PVPShop
                || panelType == PanelType.Storage)
            {
                equipButton.SetActive(true);
            }
            else if (panelType == PanelType.Equipment)
            {
                equipButton.SetActive(false);
            }
        }
        else if (itemType == ItemType.Equipment)
        {
            if (panelType == PanelType.Craft
                || panelType == PanelType.Refine
                || panelType == PanelType.Fusion
                || panelType == PanelType.Alchemy
                || panelType == PanelType.Shop
                || panelType == PanelType.PVPShop
                || panelType == PanelType.CostumeShop)
            {
                equipButton.SetActive(true);
            }
            else if (panelType == PanelType.Storage)
            {
                // An equipped sphere in storage gets no action button.
                if (currentItem._type.ToLower() == "sphere" && this.isEquip)
                {
                    equipButton.SetActive(false);
                }
                else
                {
                    equipButton.SetActive(true);
                }
            }
            else
            {
                // Recipes, unusable items and vouchers get a button only in storage mode, where it
                // moves the item.
                if (currentItem._type.ToLower() == "recipe"
                    || currentItem._type.ToLower() == "unusable"
                    || currentItem._type.ToLower() == "voucher")
                {
                    if (isStorageMode)
                    {
                        equipButton.SetActive(true);
                    }
                    else
                    {
                        equipButton.SetActive(false);
                    }
                }
                else
                {
                    if (panelType == PanelType.Equipment)
                    {
                        // On the Equipment panel the remove button is hidden while in these
                        // scenes.
                        if (GameSceneUtility.GetCurrentSceneName() == "Shop"
                            || GameSceneUtility.GetCurrentSceneName() == "PVP_Shop"
                            || GameSceneUtility.GetCurrentSceneName() == "Class_select")
                        {
                            equipButton.SetActive(false);
                        }
                        else
                        {
                            equipButton.SetActive(true);
                        }
                    }
                    else
                    {
                        equipButton.SetActive(true);
                    }
                }
            }

        }
        else
        {
            // Other items follow the same visibility rules as the Equipment branch above.
            if (panelType == PanelType.Craft
                || panelType == PanelType.Refine
                || panelType == PanelType.Fusion
                || panelType == PanelType.Alchemy
                || panelType == PanelType.Shop
                || panelType == PanelType.PVPShop
                || panelType == PanelType.CostumeShop)
            {
                equipButton.SetActive(true);
            }
            else if (panelType == PanelType.Storage)
            {
                if (currentItem._type.ToLower() == "sphere" && this.isEquip)
                {
                    equipButton.SetActive(false);
                }
                else
                {
                    equipButton.SetActive(true);
                }
            }
            else
            {
                if (currentItem._type.ToLower() == "recipe"
                    || currentItem._type.ToLower() == "unusable"
                    || currentItem._type.ToLower() == "voucher")
                {
                    if (isStorageMode)
                    {
                        equipButton.SetActive(true);
                    }
                    else
                    {
                        equipButton.SetActive(false);
                    }
                }
                else
                {
                    if (panelType == PanelType.Equipment)
                    {
                        if (GameSceneUtility.GetCurrentSceneName() == "Shop"
                            || GameSceneUtility.GetCurrentSceneName() == "PVP_Shop"
                            || GameSceneUtility.GetCurrentSceneName() == "Class_select")
                        {
                            equipButton.SetActive(false);
                        }
                        else
                        {
                            equipButton.SetActive(true);
                        }
                    }
                    else
                    {
                        equipButton.SetActive(true);
                    }
                }
            }

        }

        //Set Text for Craft/Refine/Fusion
        if (panelType == PanelType.Craft)
        {
            equipButtonText.text = Localization.Get("bt_craft");
        }
        else if (panelType == PanelType.Refine)
        {
            equipButtonText.text = Localization.Get("bt_refine");
        }
        else if (panelType == PanelType.Fusion)
        {
            equipButtonText.text = Localization.Get("bt_fusion");
        }
        else if (panelType == PanelType.Alchemy)
        {
            equipButtonText.text = Localization.Get("bt_cook");
        }
        else if (panelType == PanelType.Storage)
        {
            equipButtonText.text = Localization.Get("bt_storage");
        }
        else if (panelType == PanelType.Equipment)
        {
            equipButtonText.text = Localization.Get("bt_removeeq");
        }
        else if (panelType == PanelType.Inventory)
        {
            // In Inventory, storage mode wins over the sphere check, so an equipped sphere shows
            // "storage" text while storage mode is on.
            if (isStorageMode)
            {
                equipButtonText.text = Localization.Get("bt_storage");
            }
            else if (currentItem._type.ToLower() == "sphere" && this.isEquip)
            {
                equipButtonText.text = Localization.Get("bt_removeeq");
            }
            else
            {
                equipButtonText.text = Localization.Get("bt_equip");
            }
        }
        else if (panelType == PanelType.Shop)
        {
            if (isSell)
            {
                equipButtonText.text = Localization.Get("bt_sell");
            }
            else
            {
                equipButtonText.text = Localization.Get("bt_buy");
            }

        }

        // Both sell widgets are optional in the prefab, and are shown only when CheckSellItemType
        // allows selling this item.
        if (sellButton != null)
        {
            bool checkCanSell = CheckSellItemType(currentItem);
            sellButton.SetActive(checkCanSell);

            if (sellItemAmount != null)
                sellItemAmount.gameObject.SetActive(checkCanSell);
        }

        // Storage panels read expiry from the storage record, all others from selectedItem, which
        // is null for id-only entry points and hides the time frame.
        if (panelType == PanelType.Storage)
        {
            SetTimeLeftText(storageItem);
        }
        else
        {
            SetTimeLeftText(selectedItem);
        }
    }

    /// <summary>
    /// Sets the quantity picker's maximum after the detail is built, from the stack amount string.
    /// </summary>
    public void Set_ItemDetailWithInventoryItem(InventoryItem selected_item)
    {
        this.selectedItem = selected_item;

        Set_ItemDetail(selected_item._item_id, selected_item._extension_SlotList);

        if (sellItemAmount != null)
            sellItemAmount.SetMaxItemAmount(int.Parse(selected_item._amount));
    }


    /// <summary>
    /// Shows an item by id alone, with no sphere ids and no inventory record.
    /// </summary>
    public void Set_ItemDetailWithItemId(string itemId)
    {
        this.selectedItem = null;

        List<string> extensionSlotList = new List<string>();
        Set_ItemDetail(itemId, extensionSlotList);

    }

    /// <summary>
    /// Turns sell mode on and leaves it on for later calls until an entry point sets it back.
    /// </summary>
    public void Set_ItemDetailWithInventoryItemAndIsSell(InventoryItem selected_item)
    {
        this.isSell = true;
        this.selectedItem = selected_item;

        Set_ItemDetail(selected_item._item_id, selected_item._extension_SlotList);
    }

    /// <summary>
    /// Despite the name, this switches to buy mode, so Shop shows the full gold price.
    /// </summary>
    public void Set_ItemDetailWithItemIdAndIsSell(string itemId)
    {
        this.selectedItem = null;
        this.isSell = false;

        List<string> extensionSlotList = new List<string>();
        Set_ItemDetail(itemId, extensionSlotList);

    }

    /// <summary>
    /// The flag is only read on the CostumeShop panel.
    /// </summary>
    public void Set_ItemDetailWithItemIdAndHaveItem(string itemId, bool _haveItem)
    {
        this.selectedItem = null;
        this.haveItem = _haveItem;

        List<string> extensionSlotList = new List<string>();
        Set_ItemDetail(itemId, extensionSlotList);

    }
	
	public void Set_ItemDetailWithCraftItem(CraftItem _craftItem)
	{
		this.selectedItem = null;
        this.panelType = PanelType.Craft;
		this.craftItem = _craftItem;
		
		List<string> extensionSlotList = new List<string>();
		
		Set_ItemDetail(_craftItem._result_item_id, extensionSlotList);
	}

    /// <summary>
    /// The old inventory item gives both the compared-to id and the sphere ids carried to the
    /// refined result.
    /// </summary>
    public void Set_ItemDetailWithRefineItem(CraftItem _refineItem, InventoryItem _oldItem)
    {
        this.panelType = PanelType.Refine;
        this.craftItem = _refineItem;
        this.oldItemId = _oldItem._item_id;
        this.selectedItem = _oldItem;

        Set_ItemDetail(_refineItem._result_item_id, this.selectedItem._extension_SlotList);
    }

    /// <summary>
    /// Fusion passes an empty sphere list, so every open slot shows as empty.
    /// </summary>
    public void Set_ItemDetailWithFusionItem(CraftItem _fusionItem, string _oldItemId)
    {
        this.selectedItem = null;
        this.panelType = PanelType.Fusion;
        this.craftItem = _fusionItem;
        this.oldItemId = _oldItemId;

        List<string> extensionSlotList = new List<string>();
        Set_ItemDetail(_fusionItem._result_item_id, extensionSlotList);
    }

    public void Set_ItemDetailWithAlchemyItem(CraftItem _alchemyItem, bool _haveRecipe)
    {
        this.selectedItem = null;
        this.panelType = PanelType.Alchemy;
        this.craftItem = _alchemyItem;

        List<string> extensionSlotList = new List<string>();
        Set_ItemDetail(_alchemyItem._result_item_id, extensionSlotList);

    }


    /// <summary>
    /// Sets isFriendItem, which makes sphere slots load by item id; nothing here clears it
    /// afterward.
    /// </summary>
    public void Set_ItemDetailWithFriendInventoryItem(InventoryItem selected_item, List<string> extensionSlotList)
    {
        isFriendItem = true;

        this.selectedItem = selected_item;

        Set_ItemDetail(selected_item._item_id, extensionSlotList);
    }

	public void Set_ItemDetailWithStorageData(com.pelroFen.chaosSphere.common.networkObject.Storage _storageItem,bool _isEquip = false)
	{
        this.selectedItem = null;
        this.isEquip = _isEquip;
        this.storageItem = _storageItem;

		List<string> extensionSlotList = new List<string>();
		// The storage record gives its equipped spheres as a list of longs; zero entries are
		// skipped, so the remaining ids are packed into the leading slots in order.
		long[] equipedSphereList = (long[])_storageItem.getEquippedSphereList().ToArray(typeof(long));
		
		for (int i = 0; i < equipedSphereList.Length; i++) {
			if(equipedSphereList[i] != 0)
			{
				extensionSlotList.Add(equipedSphereList[i].ToString());
			}
		}
		
        Set_ItemDetail(_storageItem.getItemId().ToString(), extensionSlotList);
	}

	
    /// <summary>
    /// Changes only the button text; Set_ItemDetail reads isStorageMode for visibility, so call
    /// this before showing an item for the mode to affect the button.
    /// </summary>
    public void SetPanelToInventoryMode()
    {
        if (!isGetComplete)
        {
            GetAllComponent();
        }

        isStorageMode = false;

        // Uses the remove text for the Equipment panel or when the last shown item was equipment,
        // otherwise the equip text.
        if (this.panelType == PanelType.Equipment || itemType == ItemType.Equipment)
        {
            equipButtonText.text = string.Empty + Localization.Get("bt_remove");
        }
        else
        {
            equipButtonText.text = string.Empty + Localization.Get("bt_equip");
        }
    }

    /// <summary>
    /// Like SetPanelToInventoryMode, the visibility rules only see the mode on the next
    /// Set_ItemDetail call.
    /// </summary>
    public void SetPanelToStorageMode()
    {
        if (!isGetComplete)
        {
            GetAllComponent();
        }

        isStorageMode = true;
        equipButtonText.text = string.Empty + Localization.Get("bt_move");
    }

    /// <summary>
    /// Recomputes the price label for a chosen quantity from currentItem. Inventory and sell mode
    /// use the rounded quarter price per unit, others the full price. Example: gold "150", amount 3
    /// gives 38 × 3 = 114 selling, or 450 buying.
    /// </summary>
    public void SetPrice(int amount)
    {
        if (itemPrice != null)
        {
            if (panelType == PanelType.Inventory)
            {
                itemPrice.text = ((Math.Round(int.Parse(currentItem._goldPrice) * 0.25f, MidpointRounding.AwayFromZero)) * amount).ToString();
            }
            else if (isSell)
            {
                itemPrice.text = ((Math.Round(int.Parse(currentItem._goldPrice) * 0.25f, MidpointRounding.AwayFromZero)) * amount).ToString();
            }
            else
            {
                itemPrice.text = (amount * int.Parse(currentItem._goldPrice)).ToString();
            }
        }
    }

    /// <summary>
    /// Shows "label_expiredate" with the expiry text when the item has one, otherwise hides the
    /// frame. Does nothing if the prefab lacks either widget.
    /// </summary>
    private void SetTimeLeftText(InventoryItem currentItem)
    {
        if (timeLeftText != null && TimeFrame != null)
        {
            if (currentItem != null)
            {
                if (currentItem._expiry_date != null && currentItem._expiry_date != string.Empty)
                {
                    timeLeftText.text = Localization.Get("label_expiredate") + " " + currentItem._expiry_date;
                    TimeFrame.SetActive(true);
                }
                else
                {
                    timeLeftText.text = string.Empty;
                    TimeFrame.SetActive(false);
                }
            }
            else
            {
                timeLeftText.text = string.Empty;
                TimeFrame.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Same as the inventory overload, reading expiry from a storage record.
	/// </summary>
	private void SetTimeLeftText(com.pelroFen.chaosSphere.common.networkObject.Storage currentItem)
	{
		if(timeLeftText != null && TimeFrame != null)
		{
			if (currentItem != null){
				
				if (currentItem.getExpiryDate() != null && currentItem.getExpiryDate() != string.Empty){
					timeLeftText.text = Localization.Get("label_expiredate") + " " + currentItem.getExpiryDate();
					TimeFrame.SetActive(true);	
				} else {
					timeLeftText.text = string.Empty;
					TimeFrame.SetActive(false);	
				}
			} else {
				timeLeftText.text = string.Empty;
				TimeFrame.SetActive(false);	
			}
		}

	}

    //------------------- for search componet
    public void GetAllComponent()
    {
        // Set before any lookup, so later calls skip the lookups even if one of them fails here.
        isGetComplete = true;

        // The item data controller lives on a different object in each scene. Other scenes try "UI
        // Root/Camera" and fall back to "UI_Root/Camera".
        if (GameSceneUtility.GetCurrentSceneName() == "Class_select")
        {
            atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        }
        else if (GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
        {
            atlas_controller = GameObject.Find("Offering_Root").GetComponent<Atlas_ItemIcon_Controller>();
        }
        else
        {
            if (GameObject.Find("UI Root/Camera") == null)
                atlas_controller = GameObject.Find("UI_Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
            else
                atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
        }

        tweenPosition = GetComponent<TweenPosition>();

        itemName = transform.Find("Header/ItemName").GetComponent<UILabel>();

        itemRank = transform.Find("Header/Item_Frame").GetComponent<UISprite>();
        itemIcon = transform.Find("Header/Item_Frame/Item_Icon").GetComponent<UISprite>();

        // Which widgets exist depends on the item category and panel type at this moment; widgets
        // not fetched stay null and must not be touched by later code for that setup.
        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            itemLevel = transform.Find("Header/Item_Frame/Item_Level").GetComponent<UILabel>();
            itemRefine = transform.Find("Header/Item_Frame/Item_Refine").GetComponent<UILabel>();

            itemFrameEffectList = new SetRenderQueue[3];
            for (int i = 0; i < 3; i++)
            {
                // Effects are named FrameEffect1 to FrameEffect3 and map to array slots 0–2.
                itemFrameEffectList[i] = transform.Find("Header/Item_Frame/FrameEffectList/FrameEffect" + (i + 1)).GetComponent<SetRenderQueue>();
            }
        }
        else
        {
            itemDesc = transform.Find("Header/Item_Description").GetComponent<UILabel>();
        }

        if (itemType == ItemType.Weapon || itemType == ItemType.Equipment)
        {
            itemClass = transform.Find("Header/Class_Icon").GetComponent<UISprite>();

            statusValueList = new UILabel[2];
            statusLabelList = new UILabel[2];
            statusIconList = new UISprite[2];

            // Two main stat rows, named with a zero-padded suffix 01 and 02.
            for (int i = 0; i < 2; i++)
            {
				statusIconList[i] = transform.Find("Header/Icon_Stat_0" + (i + 1)).GetComponent<UISprite>();
				statusLabelList[i] = transform.Find("Header/Stat_Label_0" + (i + 1)).GetComponent<UILabel>();
				statusValueList[i] = transform.Find("Header/Stat_Value_0" + (i + 1)).GetComponent<UILabel>();

            }


            specialStatLabel = new UILabel[5];
            specialStatValue = new UILabel[5];

            // Five special stat rows, which is the most special stats the popup can show.
            for (int i = 0; i < 5; i++)
            {
                specialStatLabel[i] = transform.Find("Special_Ability/Special_Stat_Label_0" + (i + 1)).GetComponent<UILabel>();
                specialStatValue[i] = transform.Find("Special_Ability/Special_Stat_Value_0" + (i + 1)).GetComponent<UILabel>();
            }

            abilitySphereList = new AbilitySphereDetail_Setting[7];

            //Find Ability Sphere
            for (int i = 0; i < 7; i++)
            {
                // Stops at the first missing slot child, so a prefab with fewer than seven slots
                // leaves the remaining entries null.
                Transform AbilityGroup = transform.Find("Sphere_Slot_" + (i + 1));

                if (AbilityGroup != null)
                {
                    abilitySphereList[i] = AbilityGroup.GetComponent<AbilitySphereDetail_Setting>();
                }
                else
                {
                    break;
                }

            }

            // Optional backing panel behind the sphere slots; when absent, Set_ItemDetail skips
            // the slot setup.
            if (transform.Find("BlackCover") != null)
            {
                SphereSlotPanel = transform.Find("BlackCover").gameObject;
            }
        }


        if (panelType == PanelType.CostumeShop)
        {
            haveItemText = transform.Find("Quantity_Frame/Label").GetComponent<UILabel>();
        }

        // Storage panels have no price label, so itemPrice stays null there and SetPrice skips its
        // update.
        if (panelType != PanelType.Storage)
        {
            if (transform.Find("Cost_Frame") != null)
            {
                itemPrice = transform.Find("Cost_Frame/Label").GetComponent<UILabel>();
            }
        }

        equipButton = transform.Find("Button_OK").gameObject;
        equipButtonText = equipButton.transform.Find("Label").GetComponent<UILabel>();

        // Both expiry widgets must exist, or neither is stored and SetTimeLeftText does nothing.
        if (transform.Find("Timeleft_Label") != null && transform.Find("TimeFrame") != null)
        {
            timeLeftText = transform.Find("Timeleft_Label").GetComponent<UILabel>();
            TimeFrame = transform.Find("TimeFrame").gameObject;
        }
    }
	//------------------

    //For help function
    private string Get_MainStatName(string stat)
    {

        // Keeps only the text before the first underscore. Example: "power_x" gives "power"; a
        // name with no underscore is returned unchanged.
        string TempStat = stat;
        if (stat.IndexOf('_') != -1)
        {
            TempStat = stat.Substring(0, (stat.IndexOf('_'))); //Gel Real Status name (Remove Element Name) 	
        }

        return TempStat;
    }

    /// <summary>
    /// Decides sell eligibility from the item's type string and gold price; a gold price of "0"
    /// never allows selling.
    /// </summary>
    private bool CheckSellItemType(Item checkItem)
    {
        bool canSell = false;

        List<string> miscSellType = new List<string>() { "recipe", "sphere", "usable", "unusable" };

        if (checkItem._type == "misc")
        {
            if (miscSellType.Contains(checkItem._type) && checkItem._goldPrice != "0")
            {
                canSell = true;
            }
        }
        else if (checkItem._type.Equals(checkItem._type))
        {
            if (checkItem._goldPrice != "0")
            {
                canSell = true;
            }
        }

        return canSell;
    }

}
