/*
 * Works out which UI atlas, sprite name, frame sprite, label colors and stat text to show for
 * items and reward choices. Item atlas lookups are coroutines. Each builds an asset-bundle name
 * and an atlas name from the item's type, subtype, rarity and numeric id, waits on the inherited
 * FindAtlasFromAssetBundle, then passes the result to a caller callback. Choice ids gold, gem,
 * energy, medal and diamond take the currency paths; any other id is first resolved to an Item
 * through ItemManager. Manager references are found lazily under Game_System_Manager and cached in
 * fields, but the status-effect manager is set only in GetEquipmentStat.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Atlas_ItemIcon_Controller : Atlas_Controller {

    /// <summary>
    /// Set by GetAllComponent so that colorRank is built only once, on the first
    /// SetGradientLabelByRank call.
    /// </summary>
    private bool isGetComplete = false;

    /// <summary>
    /// Gradient colors indexed by rarity: 0 for common or any unrecognized rarity, 1 uncommon, 2
    /// rare, 3 legendary, 4 special.
    /// </summary>
    private Color[] colorRank;
    private ItemManager item_manager;
    private ConditionManager condition_manager;
    private StatusEffectManager statusEffect_manager;
    private CharacterManager character_manager;
    private UserDataManager user_manager;

    /// <summary>
    /// Attribute names that GetStatByJob returns. GetEquipmentStat and GetEquipmentSpecialStatList
    /// match them against status-effect attributes and types. Every weapon shares the first stat,
    /// and the second depends on the weapon subtype.
    /// </summary>
    private string WEAPON_STAT1 = "atk";
    private string WEAPON_STAT2_WARRIOR = "def";
    private string WEAPON_STAT2_MAGE = "mp_crystal_rate";
    private string WEAPON_STAT2_RANGER = "hp_crystal_rate";
    private string WEAPON_STAT2_THIEF = "cri_rate";

    /// <summary>
    /// Armor uses the same two stats for every subtype.
    /// </summary>
    private string ARMOR_STAT1 = "def";
    private string ARMOR_STAT2 = "max_hp";

    /// <summary>
    /// Number of icons per atlas sheet; with (n - 1) / 25, numbers 1–25 land on sheet 0, 26–50 on
    /// sheet 1, and so on.
    /// </summary>
    private int MAXICONPERATLAS = 25;

    /// <summary>
    /// The flag is raised before the colors are filled in; nothing in between can fail, so later
    /// calls can rely on the array.
    /// </summary>
    private void GetAllComponent() {
        isGetComplete = true;

        colorRank = new Color[5];
        colorRank[0] = new Color(1.0f, 1.0f, 1.0f);
        colorRank[1] = new Color(0, 1.0f, 0.047f);
        colorRank[2] = new Color(0, 0.753f, 1.0f);
        colorRank[3] = new Color(0.89f, 0.5725f, 0);
        colorRank[4] = new Color(1.0f, 0, 0.847f);
    }

    /// <summary>
    /// Coroutine that calls newAction exactly once, after the bundle lookup finishes; the atlas
    /// passed may be null if FindAtlasFromAssetBundle reports none. Every branch reads item._type,
    /// and the id-based branches also need at least five characters in item._id.
    /// </summary>
    public IEnumerator SelectItemIconAtlasFromAssetBundle(Item item, Action<UIAtlas> newAction) {
              
        if (atlasList == null) {
            atlasList = new List<UIAtlas>();
        }

        UIAtlas newAtlas = null;

        string itemType = item._type.ToLower();
        string assetBundleName = "itemicon";

        // Vouchers have no bundle of their own and are looked up with the unusable items.
        if (itemType == "voucher") {
            itemType = "unusable";
        }

        // For a weapon with subtype "Mage", rarity "rare" and id digits 2–4 "027", the bundle
        // becomes "itemiconequipment_weaponmage_atlas_bundle". The atlas becomes
        // "weapon_mage_rare_1". Rarity keeps its original casing.
        if (itemType == "weapon" || itemType == "costume") {
            assetBundleName = assetBundleName + "equipment_" + itemType;

            string weaponType = "all";
            if (item._subType != string.Empty) {
                weaponType = item._subType.ToLower();
            }
            assetBundleName = assetBundleName + weaponType;

            // Characters 2–4 of the id are read as the icon number. For "027": (27 - 1) / 25 is
            // integer division giving 1, and Mathf.Floor leaves 1. A non-numeric slice makes
            // int.Parse throw.
            string atlasNamePrefix = Mathf.Floor((int.Parse(item._id.Substring(2, 3)) - 1) / MAXICONPERATLAS).ToString();

            string atlasName = itemType + "_" + weaponType + "_" + item._rarity + "_" + atlasNamePrefix;

            yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName + "_atlas_bundle", atlasName, (x) => {
                newAtlas = x;
            }));
        } else if (itemType == "armor") {
            assetBundleName = assetBundleName + "equipment_" + itemType;

            string atlasName = "Icon_" + itemType;

            yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName + "_atlas_bundle", atlasName, (x) => {
                newAtlas = x;
            }));
        } else if (itemType == "accessory") {
            assetBundleName = assetBundleName + "equipment_" + itemType;

            string atlasNamePrefix = Mathf.Floor((int.Parse(item._id.Substring(2, 3)) - 1) / MAXICONPERATLAS).ToString();

            string atlasName = itemType + "_" + item._rarity + "_" + atlasNamePrefix;

            yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName + "_atlas_bundle", atlasName, (x) => {
                newAtlas = x;
            }));
        } else if (itemType == "usable" || itemType == "unusable" || itemType == "sphere") {
            assetBundleName = assetBundleName + itemType;

            string atlasNamePrefix = Mathf.Floor((int.Parse(item._id.Substring(2, 3)) - 1) / MAXICONPERATLAS).ToString();

            string atlasName = itemType + "_" + item._rarity + "_" + atlasNamePrefix;

            yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName + "_atlas_bundle", atlasName, (x) => {
                newAtlas = x;
            }));
        } else {
            string atlasName = "Icon_Recipe";

            assetBundleName = assetBundleName + itemType;

            yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName + "_atlas_bundle", atlasName, (x) => {
                newAtlas = x;
            }));
        }

        newAction(newAtlas);
    }

    /// <summary>
    /// The currency argument does not affect the result. Every currency icon comes from the
    /// Global_Button_Atlas loaded from the "Global/Global_Button_Atlas" path.
    /// </summary>
    public UIAtlas SelectcurrencyIconAtlas(string currency) {      

        if (atlasList == null) {
            atlasList = new List<UIAtlas>();
        }
        UIAtlas selectedAtlas;

        string atlasName = "Global_Button_Atlas";
        string path = "Global/" + atlasName;
        selectedAtlas = FindAtlas(path, atlasName);

        return selectedAtlas;
    }

    /// <summary>
    /// Currency ids resolve synchronously, with no yield. Other ids are looked up as items and go
    /// through the asset-bundle coroutine. In both cases newAction receives the atlas at the end.
    /// </summary>
    public IEnumerator SelectChoiceIconAtlas(string itemID, Action<UIAtlas> newAction) {

        UIAtlas newAtlas = null;

        if (itemID == "gold" || itemID == "gem" || itemID == "energy" || itemID == "medal" || itemID == "diamond") {
            newAtlas = SelectcurrencyIconAtlas(itemID);
        } else {
            yield return StartCoroutine(SelectItemIconAtlasFromAssetBundle(Get_ItemWithItemId(itemID), (x) => {
                newAtlas = x;
            }));
        }

        newAction(newAtlas);
    }

    /// <summary>
    /// The result of Find_Item is returned as is; callers in this class use it directly, so an
    /// unknown id surfaces there.
    /// </summary>
    public Item Get_ItemWithItemId(string itemId) {
        if (item_manager == null) {
            item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
        }

        return item_manager.Find_Item(itemId);
    }

    /// <summary>
    /// Searches the current character's equipped items before the inventory. It returns null when
    /// neither list holds the slot id.
    /// </summary>
    public InventoryItem Get_InvItemWithSlotId(string slotId) {
        if (character_manager == null) {
            character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        }

        InventoryItem returnItem = null;
        returnItem = character_manager._playerList[character_manager.characterIndex]._equipmentItemList.Find(x => x._slot_id.Equals(slotId));
        if (returnItem == null) {
            returnItem = character_manager._playerList[character_manager.characterIndex]._inventoryItemList.Find(x => x._slot_id.Equals(slotId));
        }

        return returnItem;
    }

    public global::com.pelroFen.chaosSphere.common.networkObject.Storage Get_StorageItemWithSlotId(string slotId) {
        if (user_manager == null) {
            user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        }

        // Storage ids are compared as their ToString text against slotId; null if none matches.
        global::com.pelroFen.chaosSphere.common.networkObject.Storage returnItem = user_manager.GetCurrentUserData()._storageList.Find(x => x.getStorageId().ToString().Equals(slotId));

        return returnItem;
    }

    /// <summary>
    /// The default sprite name replaces the last two id characters with "00", e.g. "AB12345"
    /// becomes "AB12300", so variants sharing a prefix share one icon. Ids shorter than two
    /// characters make Substring throw.
    /// </summary>
    public string SelectItemIconSpriteName(Item item) {
        string spritename = item._id.Substring(0, item._id.Length - 2) + "00";

        // Recipes use fixed sprites by subtype; a subtype matching none of the checks keeps the
        // id-based default.
        if (item._type.ToLower() == "recipe") {
            string recipeSubType = item._subType.ToLower();
            if (recipeSubType.Contains("weapon")) {
                spritename = "CR02";
            } else if (recipeSubType.Contains("armor")) {
                spritename = "CR03";
            } else if (recipeSubType.Contains("accessory")) {
                spritename = "CR04";
            } else if (recipeSubType.Contains("unusable")) {
                spritename = "CR05";
            } else if (recipeSubType.Contains("usable")) {
                spritename = "CR00";
            }
        } else if (item._type.ToLower() == "armor") {
            spritename = item._subType.ToLower() + "_" + item._rarity.ToLower() + "_" + item._type.ToLower();
        }

        return spritename;
    }

    /// <summary>
    /// Gem and diamond share a sprite; any currency not listed, gold included, falls back to
    /// "icon_money".
    /// </summary>
    public string SelectCurrencyIconSpriteName(string currency) {

        string spriteName = "icon_money";
        if (currency == "diamond" || currency == "gem") {
            spriteName = "diamond";
        } else if (currency == "energy") {
            spriteName = "Home_bar_energy";
        } else if (currency == "medal") {
            spriteName = "PVP_medal";
        }

        return spriteName;
    }

    public string SelectChoiceIconSpriteName(string itemID) {

        string spriteName;
        if (itemID == "gold" || itemID == "gem" || itemID == "energy" || itemID == "medal" || itemID == "diamond") {
            spriteName = SelectCurrencyIconSpriteName(itemID);
        } else {
            spriteName = SelectItemIconSpriteName(Get_ItemWithItemId(itemID));
        }

        return spriteName;
    }

    /// <summary>
    /// Currencies return their raw id. Ids starting with "1", "2" or "7" are localized together
    /// with the item level; all others use plain localization. An empty id makes Substring throw.
    /// </summary>
    public string selectChoiceItemName(string itemID) {

        string itemName;

        if (itemID == "gold" || itemID == "gem" || itemID == "energy" || itemID == "medal" || itemID == "diamond") {
            itemName = itemID;
        } else if (itemID.Substring(0, 1) == "1" || itemID.Substring(0, 1) == "2" || itemID.Substring(0, 1) == "7") {
            Item tempItem = Get_ItemWithItemId(itemID);
            itemName = GameWordingUtility.Get_ItemLocalize(Get_ItemWithItemId(itemID)._name, tempItem._lv);
        } else {
            itemName = GameWordingUtility.Get_NormalLocalize(Get_ItemWithItemId(itemID)._name);
        }

        return itemName;
    }

    /// <summary>
    /// Only the top of the gradient varies by rarity, and the bottom is always colorRank[0]. Rarity
    /// is matched case-insensitively, and an unknown value gives index 0.
    /// </summary>
    public void SetGradientLabelByRank(UILabel label, string rarity) {
        if (!isGetComplete) { GetAllComponent(); }

        int rarityIndex = 0;

        if (rarity.ToLower() == "uncommon") {
            rarityIndex = 1;
        } else if (rarity.ToLower() == "rare") {
            rarityIndex = 2;
        } else if (rarity.ToLower() == "legendary") {
            rarityIndex = 3;
        } else if (rarity.ToLower() == "special") {
            rarityIndex = 4;
        }
        label.gradientTop = colorRank[rarityIndex];
        label.gradientBottom = colorRank[0];
    }

    /// <summary>
    /// Both level getters make the same ConditionManager call and return its string unchanged.
    /// </summary>
    public string Get_RequireLevel(List<string> conditionList) {
        if (condition_manager == null) {
            condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
        }

        string requireLv = condition_manager.Get_RequireLevelOfItem(conditionList);

        return requireLv;
    }

    public string Get_RequireJobLevel(List<string> conditionList) {
        if (condition_manager == null) {
            condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
        }

        string requireLv = condition_manager.Get_RequireLevelOfItem(conditionList);

        return requireLv;
    }

    /// <summary>
    /// Frame sprites go from item_frame_00 to item_frame_04 in rarity order; unrecognized rarity
    /// keeps item_frame_00.
    /// </summary>
    public string Get_ItemSlotSpriteName(Item item) {
        string spriteName = "item_frame_00";
        string itemRarity = item._rarity.ToLower();

        if (itemRarity == "uncommon") {
            spriteName = "item_frame_01";
        } else if (itemRarity == "rare") {
            spriteName = "item_frame_02";
        } else if (itemRarity == "legendary") {
            spriteName = "item_frame_03";
        } else if (itemRarity == "special") {
            spriteName = "item_frame_04";
        }

        return spriteName;
    }

    /// <summary>
    /// Currencies always get the plain item_frame_00 frame without any item lookup.
    /// </summary>
    public string Get_ChoiceItemSlotSpritemName(string itemID) {

        string spriteName = "item_frame_00";

        if (itemID != "gold" && itemID != "gem" && itemID != "energy" && itemID != "medal" && itemID != "diamond") {
            spriteName = Get_ItemSlotSpriteName(Get_ItemWithItemId(itemID));
        }

        return spriteName;
    }

    /// <summary>
    /// Returns an empty string for types with no matching branch. Weapons and armor use the class
    /// icon of their subtype.
    /// </summary>
    public string Get_ItemTypeIconSpriteName(Item item) {
        string returnString = string.Empty;
         
        if (item._type.ToLower() == "weapon" || item._type.ToLower() == "armor") {
            returnString = "class_icon_" + item._subType.ToLower();
        } else if (item._type.ToLower() == "accessory" || item._type.ToLower() == "costume") {
            returnString = "icon_" + item._type.ToLower();
        } else if (item._type.ToLower() == "sphere") {

            if (condition_manager == null) {
                condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
            }

            // Sphere icons depend on the equip type the ConditionManager derives from the item's
            // condition list.
            returnString = "icon_" + condition_manager.Get_EquipTypeOfAbilitySphere(item._conditionList);

        } else if (item._type.ToLower() == "recipe" && item._subType.ToLower().Contains("_armor")) {
            returnString = "class_icon_" + item._subType.ToLower().Replace("_armor", string.Empty);
        } else if (item._type.ToLower() == "recipe" && item._subType.ToLower().Contains("_weapon")) {
            returnString = "class_icon_" + item._subType.ToLower().Replace("_weapon", string.Empty);
        }

        return returnString;
    }

    /// <summary>
    /// Builds "attribute,LOCALIZED NAME,total" for main stat 1 or 2. For two absolute atk effects
    /// of 10 and 5 it gives "atk,&lt;NAME&gt;,15". With no match it gives ",0", and for a type or
    /// subtype with no such stat it gives an empty string.
    /// </summary>
    public string GetEquipmentStat(List<string> statusEffectIdList, int statNumber, string itemType, string itemSubType) {
        if (statusEffect_manager == null) {
            statusEffect_manager = GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent<StatusEffectManager>();
        }

        string statOutput = string.Empty;
        string checkStat = GetStatByJob(statNumber, itemType, itemSubType);
        float checkStatValue = 0;

        // An empty checkStat skips the loop entirely.
        for (int i = 0; i < statusEffectIdList.Count && checkStat != string.Empty; i++) {
            // Only absolute effects whose attribute equals the wanted stat count, so percentage
            // bonuses are left to other displays.
            StatusEffect checkStatusEffect = statusEffect_manager._list.Find(x => x._id.Equals(statusEffectIdList[i]) && x._attribute.Equals(checkStat) && x._atr_affect_type.Equals("absolute"));
            if (checkStatusEffect != null) {
                // The text part is overwritten on each match, so the last matching effect's
                // attribute and name are kept while values are summed.
                statOutput = checkStatusEffect._attribute + "," + GameWordingUtility.Get_EffectLocalize(checkStatusEffect._name, string.Empty).ToUpper(); 
                checkStatValue += float.Parse(checkStatusEffect._atr_value);
            }
        }

        if (checkStat != string.Empty) {
            statOutput = statOutput + "," + checkStatValue;
        }

        return statOutput;
    }

    /// <summary>
    /// Builds "type,text,amount[suffix]" lines for every effect not shown as a main stat. Effects
    /// of the same type and target are merged into one line. This method reads statusEffect_manager
    /// without setting it, so GetEquipmentStat must have run on this component first.
    /// </summary>
    public List<string> GetEquipmentSpecialStatList(List<string> statusEffectList, string itemType, string itemSubType) {
        List<string> StatList = new List<string>();
        List<string> tempStatList = new List<string>();
        List<string> tempStatTypeList = new List<string>();
        List<string> tempStatTargetList = new List<string>();
        List<float> tempStatAmountList = new List<float>();
        List<string> tempStatSufixList = new List<string>();

        for (int i = 0; i < statusEffectList.Count; i++) {
            StatusEffect tempStatusEffect = statusEffect_manager._list.Find(x => x._id.Equals(statusEffectList[i]));


            string checkStat = GetStatByJob(1, itemType, itemSubType);
            string checkStat2 = GetStatByJob(2, itemType, itemSubType);
            // An effect is skipped only when it is one of the job's main stats, absolute, and not
            // aimed at the enemy; those are already shown by GetEquipmentStat.
            if ((tempStatusEffect._type != checkStat && tempStatusEffect._type != checkStat2) || tempStatusEffect._atr_affect_type != "absolute" || tempStatusEffect._target == "enemy") {
                // FindIndex returns the first entry of the same type; if its target differs the
                // effect starts a new line, even when a later entry would match.
                int checkIndex = tempStatTypeList.FindIndex(x => x.Equals(tempStatusEffect._type));

                if (checkIndex != -1 && tempStatTargetList[checkIndex] != tempStatusEffect._target) {
                    checkIndex = -1;
                }

                // anti_status entries are never merged, because each one carries its own attribute
                // text.
                if (checkIndex != -1 && tempStatusEffect._type != "anti_status") {
                    tempStatAmountList[checkIndex] += float.Parse(tempStatusEffect._atr_value);
                } else {
                    if (tempStatusEffect._target == "self") {
                        string tempString = GameWordingUtility.Get_EffectLocalize(tempStatusEffect._name, string.Empty);
                        if (tempStatusEffect._type == "anti_status") {
                            tempString += GameWordingUtility.Get_EffectLocalize(tempStatusEffect._attribute, string.Empty);
                        }
                        tempStatList.Add(tempString);
                    } else {
                        string tempString = GameWordingUtility.Get_EffectLocalize(tempStatusEffect._name, string.Empty);
                        if (tempStatusEffect._type == "anti_status") {
                            tempString += GameWordingUtility.Get_EffectLocalize(tempStatusEffect._attribute, GetStatusEffectLevel(tempStatusEffect._target_status_effect_id));
                        }
                        // Non-self entries show the effect name localized with the level found by
                        // GetStatusEffectLevel for the effect they apply.
                        tempStatList.Add(GameWordingUtility.Get_EffectLocalize(tempStatusEffect._name, GetStatusEffectLevel(tempStatusEffect._target_status_effect_id)));
                    }

                    tempStatTypeList.Add(tempStatusEffect._type);
                    tempStatTargetList.Add(tempStatusEffect._target);
                    // Enemy-targeted effects display their chance instead of their attribute
                    // value.
                    if (tempStatusEffect._target == "enemy") {
                        tempStatAmountList.Add(float.Parse(tempStatusEffect._chance));
                    } else {
                        tempStatAmountList.Add(float.Parse(tempStatusEffect._atr_value));
                    }
                    // Character 3 of the effect id decides the percent suffix, so ids shorter than
                    // four characters make Substring throw.
                    if (statusEffectList[i].Substring(3, 1) == "1" || statusEffectList[i].Substring(3, 1) == "2" || statusEffectList[i].Substring(3, 1) == "5" || statusEffectList[i].Substring(3, 1) == "8" || tempStatusEffect._type == "anti_status") {
                        tempStatSufixList.Add("%");
                    } else {
                        tempStatSufixList.Add(string.Empty);
                    }
                }

            }
        }

        for (int i = 0; i < tempStatList.Count; i++) {

            // A "%" inside the localized text is removed from it and moved to the suffix, so the
            // sign follows the number.
            if (tempStatList[i].IndexOf("%") != -1) {
                tempStatList[i] = tempStatList[i].Remove(tempStatList[i].IndexOf("%"), 1);
                tempStatSufixList[i] = "%";
            }

            // The six temp lists are kept index-aligned, each entry adding one item to every list,
            // so index i describes one line.
            StatList.Add(tempStatTypeList[i] + "," + tempStatList[i] + "," + tempStatAmountList[i] + tempStatSufixList[i]);
        }

        return StatList;
    }

    /// <summary>
    /// Returns an empty string for any type other than weapon or armor and for stat numbers other
    /// than 1 and 2. The weapon subtype is compared case-sensitively, unlike itemType.
    /// </summary>
    private string GetStatByJob(int StatNumber, string itemType, string itemSubType) {
        if (character_manager == null) {
            character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        }

        string outputString = string.Empty;

        if (itemType.ToLower() == "weapon") {
            if (StatNumber == 1) {
                outputString = WEAPON_STAT1;
            } else if (StatNumber == 2) {
                if (itemSubType == "warrior") {
                    outputString = WEAPON_STAT2_WARRIOR;
                } else if (itemSubType == "mage") {
                    outputString = WEAPON_STAT2_MAGE;
                } else if (itemSubType == "ranger") {
                    outputString = WEAPON_STAT2_RANGER;
                } else if (itemSubType == "thief") {
                    outputString = WEAPON_STAT2_THIEF;
                }
            }
        } else if (itemType.ToLower() == "armor") {
            if (StatNumber == 1) {
                outputString = ARMOR_STAT1;
            } else if (StatNumber == 2) {
                outputString = ARMOR_STAT2;
            }
        }

        return outputString;
    }

    /// <summary>
    /// Maps the effect referenced by checkStatusEffectId to a level 1–5 by matching its value and
    /// duration against the tables for its type, and returns "0" otherwise. For an atk effect with
    /// value "-30" and duration "30", the index is 2 and the level is "3". A missing id makes the
    /// _type access throw.
    /// </summary>
    private string GetStatusEffectLevel(string checkStatusEffectId) {
        string levelString = "0";
        StatusEffect checkStatusEffect = statusEffect_manager._list.Find(x => x._id.Equals(checkStatusEffectId));
        string checkType = checkStatusEffect._type;

        List<string> singleAmountTypeList = new List<string> { "atk", "def", "cri_rate", "cri_dmg", "earth_def", "wind_def", "dark_def", "light_def", "fire_def", "water_def" };

        List<string> amountLvList = new List<string>() { "-10", "-20", "-30", "-40", "-50" };
        List<string> durationLvList = new List<string>() { "30", "30", "30", "30", "30" };

        // All types in the single-amount list share one table.
        if (singleAmountTypeList.Contains(checkType)) {
            levelString = GetLevelFromList(amountLvList, durationLvList, checkStatusEffect._atr_value, checkStatusEffect._duration_value);

        } else if (checkType == "poison") {
            List<string> poisonAmountLvList = new List<string>() { "-2", "-3", "-4", "-5", "-6" };
            List<string> poisonDurationLvList = new List<string>() { "40", "40", "40", "40", "40" };

            levelString = GetLevelFromList(poisonAmountLvList, poisonDurationLvList, checkStatusEffect._atr_value, checkStatusEffect._duration_value);

        } else if (checkType == "stun") {
            List<string> stunAmountLvList = new List<string>() { "-2", "-3", "-4", "-5", "-6" };
            List<string> stunDurationLvList = new List<string>() { "40", "40", "40", "40", "40" };

            levelString = GetLevelFromList(stunAmountLvList, stunDurationLvList, checkStatusEffect._atr_value, checkStatusEffect._duration_value);

        } else if (checkType == "silence") {
            List<string> silenceAmountLvList = new List<string>() { "-2", "-3", "-4", "-5", "-6" };
            List<string> silenceDurationLvList = new List<string>() { "40", "40", "40", "40", "40" };

            levelString = GetLevelFromList(silenceAmountLvList, silenceDurationLvList, checkStatusEffect._atr_value, checkStatusEffect._duration_value);

        } else if (checkType == "sleep") {
            List<string> sleepAmountLvList = new List<string>() { "-2", "-3", "-4", "-5", "-6" };
            List<string> sleepDurationLvList = new List<string>() { "40", "40", "40", "40", "40" };

            levelString = GetLevelFromList(sleepAmountLvList, sleepDurationLvList, checkStatusEffect._atr_value, checkStatusEffect._duration_value);
        }

        return levelString;
    }

    /// <summary>
    /// Both lists present: the value's index counts only if the duration at that index also
    /// matches. For value index 2 with the wrong duration, 2 and -1 differ, so "0". A value not
    /// found gives -1 and -1, which is also "0".
    /// </summary>
    private string GetLevelFromList(List<string> valueList, List<string> durationList, string value, string duration) {
        string levelString = "0";

        int checkIndex = -1;
        int checkIndex2 = -1;

        if (valueList != null && durationList != null) {
            checkIndex = valueList.FindIndex(x => x.Equals(value));
            if (checkIndex != -1 && duration != durationList[checkIndex]) {
                checkIndex2 = -1;
            } else {
                checkIndex2 = checkIndex;
            }
        } else if (valueList != null) {
            checkIndex = valueList.FindIndex(x => x.Equals(value));
        } else if (durationList != null) {
            checkIndex2 = durationList.FindIndex(x => x.Equals(duration));
        }

        // Matching -1 indexes produce "0" as well, since -1 + 1 is 0.
        if (checkIndex == checkIndex2) {
            levelString = (checkIndex + 1).ToString();
        }

        return levelString;
    }
}
