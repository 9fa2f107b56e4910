/*
 * Keeps a character list, a learned-skill list and a learned-talent list as XML strings in
 * PlayerPrefs, and edits each by loading the whole stored document, changing it and writing its
 * OuterXml back. The create and remove methods each touch one list, so a new or deleted character
 * needs one call per list with the same ID. Private builders make the default CHARACTER elements
 * those calls insert, with skill and talent IDs built from a job digit. Save_XML_CharacterData
 * rebuilds the character list from the live players held by a CharacterManager. Item arrays are
 * also saved per inventory type, and equipment is read back with ability descriptions taken from a
 * bundled AbilityList resource.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Text;

/// <summary>
/// As a MonoBehaviour it sits on a GameObject, but no Unity callbacks appear here; every method
/// runs only when a caller invokes it.
/// </summary>
public class SaveData_Manager : MonoBehaviour {

    //-----------------------------------------------------------------------//
    CharacterManager character_manager;

    //-----------------------------------------------------------------------//
    //-------------------[Create XML For Character List] ----------------------//
    //-----------------------------------------------------------------------//
    public void Create_XML_CharacterLearnedSkillList(string ID, string JOB)
    {
        // LoadXml throws on an empty or malformed string, so Resource_LearnedSkill must already
        // hold a document with a root element before this runs.
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_LearnedSkill"));

        XmlNode oldDoc = doc.DocumentElement;
        if (oldDoc != null)
        {
            XmlElement elem = Create_XML_LearnedSkillData(doc, ID, JOB);
            // Inserting after the current last child appends the element; when the root has no
            // children LastChild is null and the element becomes the first child, which gives the
            // same result.
            oldDoc.InsertAfter(elem, oldDoc.LastChild);
        }


        // The whole document replaces the stored value; the character and talent lists are
        // separate keys that this call leaves alone.
        PlayerPrefs.SetString("Resource_LearnedSkill", doc.OuterXml);
    }
    public void Create_XML_CharacterLearnedTalentList(string ID, string JOB)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_LearnedTalent"));

        XmlNode oldDoc = doc.DocumentElement;
        if (oldDoc != null)
        {
            // Same load, append and store sequence as the skill list, against
            // Resource_LearnedTalent and the talent builder.
            XmlElement elem = Create_XML_LearnedTalentData(doc, ID, JOB);
            oldDoc.InsertAfter(elem, oldDoc.LastChild);
        }

        PlayerPrefs.SetString("Resource_LearnedTalent", doc.OuterXml);
    }
    /// <summary>
    /// Returns the ID actually stored, which differs from the argument only when the argument is
    /// empty.
    /// </summary>
    public string Create_XML_CharacterList(string ID, string NAME, string JOB, string GENDER)
    {
        string server_ID = ID;

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_Character"));

        XmlNode oldDoc = doc.DocumentElement;
        if (oldDoc != null)
        {
            XmlNodeList nodeList = oldDoc.SelectNodes("CHARACTER");

            if(nodeList != null)
            {
                // An empty ID means take the smallest non-negative integer not yet used as a
                // CHARACTER ID. Example: with IDs 0, 1 and 3 stored, the probes for 0 and 1 match,
                // 2 misses, so the new ID is "2". IDs that are not plain integers are never
                // matched by this probe.
                if(server_ID == string.Empty)
                {
                    int i = 0;
                    while (true)
                    {
                        // The path is absolute, so only CHARACTER elements directly under a
                        // CHARACTER_LIST root count as taken.
                        XmlNode node = doc.SelectSingleNode("CHARACTER_LIST/CHARACTER[@ID='" + i + "']");

                        if (node == null)
                        {
                            break;
                        }
                        i++;
                    }
                    server_ID = i.ToString();
                }

                XmlElement elem = Create_XML_CharacterData(doc, server_ID, NAME, JOB, GENDER);
                oldDoc.InsertAfter(elem, oldDoc.LastChild);
            }
        }

        PlayerPrefs.SetString("Resource_Character", doc.OuterXml);

        return server_ID;
    }

    //-----------------------------------------------------------------------//
    //-------------------[Remove XML For Character List] ----------------------//
    //-----------------------------------------------------------------------//
    public void Remove_XML_CharacterList(string ID)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_Character"));

        XmlNode oldDoc = doc.DocumentElement;

        if (oldDoc != null)
        {
            // The ID must match a CHARACTER under CHARACTER_LIST; only the first match is removed
            // before the document is written back.
            XmlNode oldNode = doc.SelectSingleNode("CHARACTER_LIST/CHARACTER[@ID='" + ID + "']");

            oldNode.ParentNode.RemoveChild(oldNode);
        }

        PlayerPrefs.SetString("Resource_Character", doc.OuterXml);
    }
    public void Remove_XML_CharacterLearnedSkillList(string ID)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_LearnedSkill"));

        XmlNode oldDoc = doc.DocumentElement;

        if (oldDoc != null)
        {
            // Same removal on the skill list, whose root is SKILL_LIST and whose entries carry the
            // ID given to Create_XML_CharacterLearnedSkillList.
            XmlNode oldNode = doc.SelectSingleNode("SKILL_LIST/CHARACTER[@ID='" + ID + "']");

            oldNode.ParentNode.RemoveChild(oldNode);
        }

        PlayerPrefs.SetString("Resource_LearnedSkill", doc.OuterXml);
    }

    public void Remove_XML_CharacterLearnedTalentList(string ID)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(PlayerPrefs.GetString("Resource_LearnedTalent"));

        XmlNode oldDoc = doc.DocumentElement;

        if (oldDoc != null)
        {
            // Talent entries sit under a TALENT_LIST root, keyed by the same character ID.
            XmlNode oldNode = doc.SelectSingleNode("TALENT_LIST/CHARACTER[@ID='" + ID + "']");

            oldNode.ParentNode.RemoveChild(oldNode);
        }

        PlayerPrefs.SetString("Resource_LearnedTalent", doc.OuterXml);
    }


    //-----------------------------------------------------------------------//
    //-------------------[Save XML For Character List] ----------------------//
    //-----------------------------------------------------------------------//
    private XmlElement Create_XML_LearnedSkillData(XmlDocument oldDoc, string ID, string JOB)
    {
        // The element is created by the target document so it can be inserted there, but it is not
        // attached here; the caller does that.
        XmlDocument doc = oldDoc;

        XmlElement newCharacter = doc.CreateElement("CHARACTER");
        newCharacter.SetAttribute("ID", ID);


        // Job digit: mage 2, thief 3, ranger 4, and any other job, warrior included, falls back to
        // 1. Each comparison lowercases JOB first, so case does not matter.
        string jobString = "1";
        if (JOB.ToLower() == "mage")
            jobString = "2";
        else if (JOB.ToLower() == "ranger")
            jobString = "4";
        else if (JOB.ToLower() == "thief")
            jobString = "3";

        //Create_Active_SkillList
        XmlElement newSkill_1 = doc.CreateElement("SKILL");
        // One active skill per job, ID 2 + job digit + 01011; a mage gets 2201011.
        newSkill_1.SetAttribute("ID", "2" + jobString + "01011");
        newCharacter.AppendChild(newSkill_1);


        //Create_Passive_SkillList
        if (JOB.ToLower() != "ranger")
        {
            // Non-ranger jobs get five passives, ID 3 + job digit + 0 + j + 011, so a thief's
            // third is 3303011. With the active skill that makes six SKILL children.
            for (int j = 1; j <= 5; j++)
            {
                XmlElement newSkill_3 = doc.CreateElement("SKILL");
                newSkill_3.SetAttribute("ID", "3" + jobString + "0" + j + "011");
                newCharacter.AppendChild(newSkill_3);
            }
        }
        else
        {
            // Rangers get passives for j = 1, 2, 3 and 5 in the same form, while j = 4 expands
            // into twelve entries, for 1 + 4 + 12 = 17 SKILL children in all.
            for (int j = 1; j <= 5; j++)
            {
                if (j != 4)
                {
                    XmlElement newSkill_3 = doc.CreateElement("SKILL");
                    newSkill_3.SetAttribute("ID", "3" + jobString + "0" + j + "011");
                    newCharacter.AppendChild(newSkill_3);
                }
                else
                {
                    for(int r = 1; r <= 12; r ++)
                    {
                        XmlElement newSkill_3 = doc.CreateElement("SKILL");

                        // The r part is kept two digits wide so each ID has seven characters: r =
                        // 3 gives 3404031 and r = 11 gives 3404111.
                        if (r < 10)
                            newSkill_3.SetAttribute("ID", "3" + jobString + "0" + j + "0" + r + "1");
                        else
                            newSkill_3.SetAttribute("ID", "3" + jobString + "0" + j + r + "1");
                        newCharacter.AppendChild(newSkill_3);
                    }
                }
                
            }
        }
        
        return newCharacter;
    }
    private XmlElement Create_XML_LearnedTalentData(XmlDocument oldDoc, string ID, string JOB)
    {
        XmlDocument doc = oldDoc;

        XmlElement newCharacter = doc.CreateElement("CHARACTER");
        newCharacter.SetAttribute("ID", ID);


        // Same job digit mapping as the skill builder.
        string jobString = "1";
        if (JOB.ToLower() == "mage")
            jobString = "2";
        else if (JOB.ToLower() == "ranger")
            jobString = "4";
        else if (JOB.ToLower() == "thief")
            jobString = "3";


        //Create_TelentList
        if (JOB.ToLower() != "ranger")
        {
            // Groups 1 to 3 stop after k = 2 and groups 4 and 5 run to k = 3, giving 3 × 2 + 2 × 3
            // = 12 TALENT children. ID is job digit + 0 + j + 01 + k + 0, so a warrior's group 4,
            // k 3 talent is 1040130.
            for (int j = 1; j <= 5; j++)
            {
                for (int k = 1; k <= 3; k++)
                {
                    if (j < 4 && k == 3)
                        break;

                    XmlElement newtalent = doc.CreateElement("TALENT");
                    newtalent.SetAttribute("ID", jobString + "0" + j + "01" + k + "0");
                    newCharacter.AppendChild(newtalent);
                }
            }
        }
        else
        {
            for (int j = 1; j <= 5; j++)
            {
                for (int k = 1; k <= 3; k++)
                {
                    // Precedence reads this as (j < 4 && k < 3) || (j == 5 && k <= 3): groups 1 to
                    // 3 take k = 1 and 2, group 5 takes k = 1 to 3, nine talents in the shared
                    // format.
                    if (j < 4 && k < 3 || j == 5 && k <= 3)
                    {
                        XmlElement newtalent = doc.CreateElement("TALENT");

                        // k never passes 3, so only the first form runs here.
                        if(k <10)
                            newtalent.SetAttribute("ID", jobString + "0" + j + "01" + k + "0");
                        else
                            newtalent.SetAttribute("ID", jobString + "0" + j + k + "0");

                        newCharacter.AppendChild(newtalent);
                    }
                    else if(j == 4 && k <3)
                    {
                        // Group 4 gets one talent for k = 1 and twelve for k = 2, and none for k =
                        // 3, so a ranger ends with 9 + 1 + 12 = 22 TALENT children.
                        if (k == 1)
                        {
                            XmlElement newtalent = doc.CreateElement("TALENT");
                            // With the ranger digit 4 this literal equals what the shared format
                            // would give for j = 4, k = 1.
                            newtalent.SetAttribute("ID", "4040110");
                            newCharacter.AppendChild(newtalent);
                        }
                        else
                        {
                            for(int r = 1; r <= 12; r++)
                            {
                                XmlElement newtalent = doc.CreateElement("TALENT");

                                // Two-digit r as in the skill list: r = 5 gives 4040520 and r = 12
                                // gives 4041220.
                                if (r < 10)
                                    newtalent.SetAttribute("ID", jobString + "0" + j + "0" + r + k + "0");
                                else
                                    newtalent.SetAttribute("ID", jobString + "0" + j + r + k + "0");
                                newCharacter.AppendChild(newtalent);
                            }
                        }
                    }
                }
            }
        }



        return newCharacter;
    }
    private XmlElement Create_XML_CharacterData(XmlDocument oldDoc, string ID, string NAME, string JOB, string GENDER)
    {
        XmlDocument doc = oldDoc;

        // Default record for a new level 1 character with no experience or skill points, 100 gold,
        // 10 of 10 energy, 60 inventory slots and 3 bag slots; USERNAME stays empty.
        XmlElement newCharacter = doc.CreateElement("CHARACTER");


        newCharacter.SetAttribute("ID", ID);
        newCharacter.SetAttribute("USERNAME", string.Empty);
        newCharacter.SetAttribute("NAME", NAME);
        newCharacter.SetAttribute("LV", "1");
        newCharacter.SetAttribute("LV_JOB", "1");
        newCharacter.SetAttribute("EXP", "0");
        newCharacter.SetAttribute("EXP_JOB", "0");
        newCharacter.SetAttribute("JOB", JOB);
        newCharacter.SetAttribute("MULTIPLIER_ID", "MTPR_NOVICE");
        newCharacter.SetAttribute("GENDER", GENDER);
        newCharacter.SetAttribute("SKILL_POINT", "0");
		newCharacter.SetAttribute("GOLD", "100");
		newCharacter.SetAttribute("CURRENT_ENERGY", "10");
		newCharacter.SetAttribute("MAX_ENERGY", "10");
		newCharacter.SetAttribute("MAX_INV", "60");
		newCharacter.SetAttribute("MAX_BAG", "3");


        // Starting STATUS holds flat values: most are 1, ATK_ERR is 10, HP_PER and DEF_PER are 0,
        // and HIT and EVASION are empty strings.
        XmlElement stList = doc.CreateElement("STATUS");
        stList.SetAttribute("MAX_HP", "1");
        stList.SetAttribute("HP_PER", "0");
        stList.SetAttribute("MAX_MP", "1");
        stList.SetAttribute("ATK", "1");
        stList.SetAttribute("ATK_MAX", "1");
        stList.SetAttribute("ATK_ERR", "10");
        stList.SetAttribute("DEF", "1");
        stList.SetAttribute("DEF_PER", "0");
        stList.SetAttribute("HIT", string.Empty);
        stList.SetAttribute("EVASION", string.Empty);
        stList.SetAttribute("CRI_RATE", "1");
        stList.SetAttribute("CRI_DMG", "1");
        stList.SetAttribute("ATK_SPD_MIN", "1");
        stList.SetAttribute("ATK_SPD_MAX", "1");
        stList.SetAttribute("FIRE_CHANCE", "1");
        stList.SetAttribute("WATER_CHANCE", "1");
        stList.SetAttribute("EARTH_CHANCE", "1");
        stList.SetAttribute("WIND_CHANCE", "1");
        stList.SetAttribute("DARK_CHANCE", "1");
        stList.SetAttribute("LIGHT_CHANCE", "1");
        stList.SetAttribute("FIRE_DMG", "1");
        stList.SetAttribute("WATER_DMG", "1");
        stList.SetAttribute("EARTH_DMG", "1");
        stList.SetAttribute("WIND_DMG", "1");
        stList.SetAttribute("DARK_DMG", "1");
        stList.SetAttribute("LIGHT_DMG", "1");
        stList.SetAttribute("FIRE_DEF", "1");
        stList.SetAttribute("WATER_DEF", "1");
        stList.SetAttribute("EARTH_DEF", "1");
        stList.SetAttribute("WIND_DEF", "1");
        stList.SetAttribute("DARK_DEF", "1");
        stList.SetAttribute("LIGHT_DEF", "1");
        stList.SetAttribute("MP_DROP_RATE", "1");
        stList.SetAttribute("MP_DROP_AMOUNT", "1");
        stList.SetAttribute("HP_DROP_RATE", "1");
        stList.SetAttribute("HP_DROP_AMOUNT", "1");
        stList.SetAttribute("POISON_RESIST", "1");
        stList.SetAttribute("STUN_RESIST", "1");
        stList.SetAttribute("SLEEP_RESIST", "1");
        stList.SetAttribute("SILENCE_RESIST", "1");
        stList.SetAttribute("WEAPON_BREAK_RESIST", "1");
        stList.SetAttribute("SHIELD_BREAK_RESIST", "1");

        newCharacter.AppendChild(stList);

        //Create_InventoryList
        XmlElement invenList = doc.CreateElement("INVENTORY_LIST");
        // Kept equal to the MAX_INV value set on the character above.
        int maxSlot = 60;
        invenList.SetAttribute("MAXSLOT", maxSlot.ToString());

        // Three starting items fill slots 1 to 3: two equipped job-specific items, then five of
        // item 6000100 unequipped.
        for (int i = 0; i < 3; i++)
        {
            XmlElement Item = doc.CreateElement("ITEM");

            if (i == 0)
            {
                // Item IDs follow warrior 1, mage 2, ranger 3, thief 4, which differs from the
                // skill job digits; a job outside these four leaves slots 1 and 2 without an ID
                // attribute.
                if (JOB.ToLower() == "warrior")
                    Item.SetAttribute("ID", "1000100");
                else if (JOB.ToLower() == "mage")
                    Item.SetAttribute("ID", "1000200");
                else if (JOB.ToLower() == "ranger")
                    Item.SetAttribute("ID", "1000300");
                else if (JOB.ToLower() == "thief")
                    Item.SetAttribute("ID", "1000400");

                Item.SetAttribute("AMOUNT", "1");
                Item.SetAttribute("EQUIP_STATUS", "true");
            }
            else if (i == 1)
            {
                if (JOB.ToLower() == "warrior")
                    Item.SetAttribute("ID", "2000100");
                else if (JOB.ToLower() == "mage")
                    Item.SetAttribute("ID", "2000200");
                else if (JOB.ToLower() == "ranger")
                    Item.SetAttribute("ID", "2000300");
                else if (JOB.ToLower() == "thief")
                    Item.SetAttribute("ID", "2000400");

                Item.SetAttribute("AMOUNT", "1");
                Item.SetAttribute("EQUIP_STATUS", "true");
            }
            else
            {
                Item.SetAttribute("ID", "6000100");
                Item.SetAttribute("AMOUNT", "5");
                Item.SetAttribute("EQUIP_STATUS", "false");
            }

            Item.SetAttribute("SLOT_ID", (i + 1).ToString());
            Item.SetAttribute("EXPIRY_DATE", "0000-00-00 00:00:00");
            invenList.AppendChild(Item);
        }

        newCharacter.AppendChild(invenList);


        return newCharacter;
    }

    //-----------------------------------------------------------------------//
    //-------------------[Save XML For Character List] ----------------------//
    //-----------------------------------------------------------------------//
    public void Save_XML_CharacterData()
    {
        // The manager is found under a GameObject named Game_System_Manager only when the field is
        // still null, then kept for later saves.
        if (character_manager == null)
            character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();


        // A fresh document is built instead of loading the stored one, so the stored character
        // list is replaced by exactly what _playerList holds; characters not in it are dropped.
        XmlDocument doc = new XmlDocument();
        
        XmlNode oldDoc = doc.CreateElement("CHARACTER_LIST");

        int charCount = character_manager._playerList.Count;
        for (int i = 0; i < charCount; i++)
        {
            XmlElement newCharacter = doc.CreateElement("CHARACTER");
            PlayerCharacter playerCharacter = character_manager._playerList[i];

            newCharacter.SetAttribute("ID", playerCharacter._id);
            newCharacter.SetAttribute("USERNAME", string.Empty);
            newCharacter.SetAttribute("NAME", playerCharacter._name);
            newCharacter.SetAttribute("LV", playerCharacter._lv);
            newCharacter.SetAttribute("LV_JOB", playerCharacter._lv_job);
            newCharacter.SetAttribute("EXP", playerCharacter._exp);
            newCharacter.SetAttribute("EXP_JOB", playerCharacter._exp_job);
            newCharacter.SetAttribute("JOB", playerCharacter._job);
            // No MULTIPLIER_ID attribute is written here, although Create_XML_CharacterData gives
            // new characters one.
            newCharacter.SetAttribute("GENDER", playerCharacter._gender);
            newCharacter.SetAttribute("SKILL_POINT", playerCharacter._skill_point);
            newCharacter.SetAttribute("GOLD", playerCharacter._gold);
            newCharacter.SetAttribute("CURRENT_ENERGY", playerCharacter._current_energy);
            newCharacter.SetAttribute("MAX_ENERGY", playerCharacter._max_energy);
            newCharacter.SetAttribute("MAX_INV", playerCharacter._max_inventory_slot);
            newCharacter.SetAttribute("MAX_BAG", playerCharacter._max_bag_slot);


            Status status = playerCharacter._status;
            XmlElement stList = doc.CreateElement("STATUS");
            // This first group adds HP, MP, ATK_MIN and CRI_CHANCE, which creation does not write.
            // SetAttribute replaces an existing attribute, so names repeated in the second group,
            // such as DEF and HIT, appear once with the same field's value.
            stList.SetAttribute("HP", status._hp);
            stList.SetAttribute("MP", status._mp);
            stList.SetAttribute("ATK_MIN", status._atk_min);
            stList.SetAttribute("ATK_MAX", status._atk_max);
            stList.SetAttribute("DEF", status._def);
            stList.SetAttribute("HIT", status._hit);
            stList.SetAttribute("EVASION", status._evasion);
            stList.SetAttribute("CRI_CHANCE", status._cri_chance);
            stList.SetAttribute("CRI_DMG", status._cri_dmg);
            stList.SetAttribute("ATK_SPD_MIN", status._atk_spd_min);
            stList.SetAttribute("ATK_SPD_MAX", status._atk_spd_max);

            // The second group matches the attribute set written at creation, with MAX_HP and
            // MAX_MP taken from the current _hp and _mp fields.
            stList.SetAttribute("MAX_HP", status._hp);
            stList.SetAttribute("HP_PER", status._hp_per);
            stList.SetAttribute("MAX_MP", status._mp);
            stList.SetAttribute("ATK", status._atk_min);
            stList.SetAttribute("ATK_MAX", status._atk_max);
            stList.SetAttribute("ATK_ERR", status._atk_err);
            stList.SetAttribute("DEF", status._def);
            stList.SetAttribute("DEF_PER", status._def_per);
            stList.SetAttribute("HIT", status._hit);
            stList.SetAttribute("EVASION", status._evasion);
            stList.SetAttribute("CRI_RATE", status._cri_chance);
            stList.SetAttribute("CRI_DMG", status._cri_dmg);
            stList.SetAttribute("ATK_SPD_MIN", status._atk_spd_min);
            stList.SetAttribute("ATK_SPD_MAX", status._atk_spd_max);
            stList.SetAttribute("FIRE_CHANCE", status._fire_chance);
            stList.SetAttribute("WATER_CHANCE", status._water_chance);
            stList.SetAttribute("EARTH_CHANCE", status._earth_chance);
            stList.SetAttribute("WIND_CHANCE", status._wind_chance);
            stList.SetAttribute("DARK_CHANCE", status._dark_chance);
            stList.SetAttribute("LIGHT_CHANCE", status._light_chance);
            stList.SetAttribute("FIRE_DMG", status._fire_damage);
            stList.SetAttribute("WATER_DMG", status._water_damage);
            stList.SetAttribute("EARTH_DMG", status._earth_damage);
            stList.SetAttribute("WIND_DMG", status._wind_damage);
            stList.SetAttribute("DARK_DMG", status._dark_damage);
            stList.SetAttribute("LIGHT_DMG", status._light_damage);
            stList.SetAttribute("FIRE_DEF", status._fire_defence);
            stList.SetAttribute("WATER_DEF", status._water_defence);
            stList.SetAttribute("EARTH_DEF", status._earth_defence);
            stList.SetAttribute("WIND_DEF", status._wind_defence);
            stList.SetAttribute("DARK_DEF", status._dark_defence);
            stList.SetAttribute("LIGHT_DEF", status._light_defence);
            stList.SetAttribute("MP_DROP_RATE", status._mp_drop_rate);
            stList.SetAttribute("MP_DROP_AMOUNT", status._mp_drop_amount);
            stList.SetAttribute("HP_DROP_RATE", status._hp_drop_rate);
            stList.SetAttribute("HP_DROP_AMOUNT", status._hp_drop_amount);
            stList.SetAttribute("POISON_RESIST", status._poison_resis);
            stList.SetAttribute("STUN_RESIST", status._stun_resis);
            stList.SetAttribute("SLEEP_RESIST", status._sleep_resis);
            stList.SetAttribute("SILENCE_RESIST", status._silent_resis);
            stList.SetAttribute("WEAPON_BREAK_RESIST", status._weapon_break_resis);
            stList.SetAttribute("SHIELD_BREAK_RESIST", status._shield_break_resis);

            newCharacter.AppendChild(stList);

            //Create_InventoryList
            XmlElement invenList = doc.CreateElement("INVENTORY_LIST");
            int inventoryCount = playerCharacter._inventoryItemList.Count;
            for (int j = 0; j < inventoryCount; j++)
            {
                InventoryItem inventoryItem = playerCharacter._inventoryItemList[j];
                XmlElement Item = doc.CreateElement("ITEM");

                Item.SetAttribute("ID", inventoryItem._item_id);
                Item.SetAttribute("SLOT_ID", inventoryItem._slot_id);
                Item.SetAttribute("EQUIP_STATUS", inventoryItem._equipStatus.ToString());
                Item.SetAttribute("EXPIRY_DATE", inventoryItem._expiry_date);
                Item.SetAttribute("AMOUNT", inventoryItem._amount);


                // Extension slots become numbered attributes from EXTENSION_SLOT_0 upward; an item
                // with an empty list gets none.
                for (int k = 0; k < inventoryItem._extension_SlotList.Count; k++)
                {
                    Item.SetAttribute("EXTENSION_SLOT_" + k, inventoryItem._extension_SlotList[k]);
                }

                invenList.AppendChild(Item);
            }

            // MAXSLOT repeats the character's MAX_INV value.
            invenList.SetAttribute("MAXSLOT", playerCharacter._max_inventory_slot.ToString());
            newCharacter.AppendChild(invenList);

            oldDoc.AppendChild(newCharacter);
        }

        // The root is attached after all characters are built; an empty _playerList still stores
        // an empty CHARACTER_LIST root.
        doc.AppendChild(oldDoc);

        PlayerPrefs.SetString("Resource_Character", doc.OuterXml);

    }




    //-----------------------------------------------------------------------//
    //-------------------[Save XML For inventory_Data] ----------------------//
    //-------------           and Convert It        --------------------------//
    //-------------           XML -> String         --------------------------//
    //-------------           String -> XML         --------------------------//
    //-----------------------------------------------------------------------//
    public string Convert_XMLDataToString(XML_Manager.itemDetail[] itemList, string Inventory_Type, int slot)
    {
        XmlDocument doc = new XmlDocument();

        // The slot count goes to its own integer key only for the four listed types; any other
        // type still has its XML saved below, without a slot count.
        if (Inventory_Type == "Inventory_Equipment")
            PlayerPrefs.SetInt("Inventory_Equipment_Slot", slot);
        else if (Inventory_Type == "Inventory_Junk")
            PlayerPrefs.SetInt("Inventory_Junk_Slot", slot);
        else if (Inventory_Type == "Inventory_Usable")
            PlayerPrefs.SetInt("Inventory_Usable_Slot", slot);
        else if (Inventory_Type == "Inventory_Sphere")
            PlayerPrefs.SetInt("Inventory_Sphere_Slot", slot);

        // The root element is named after Inventory_Type, so the type must be a valid XML name and
        // a reader must select by that same name.
        XmlNode subDoc = doc.CreateElement(Inventory_Type);

        for (int i = 0; i < itemList.Length; i++)
        {
            XmlElement newItem = doc.CreateElement("Item");

            newItem.SetAttribute("id", itemList[i].id);
            newItem.SetAttribute("name", itemList[i].name);
            newItem.SetAttribute("rank", itemList[i].rank);
            // Appending string.Empty turns each numeric field into its string form.
            newItem.SetAttribute("minLV", itemList[i].minLV + string.Empty);
            newItem.SetAttribute("atk", itemList[i].atk + string.Empty);
            newItem.SetAttribute("def", itemList[i].def + string.Empty);
            newItem.SetAttribute("hp", itemList[i].hp + string.Empty);
            newItem.SetAttribute("price", itemList[i].price + string.Empty);
            newItem.SetAttribute("element", itemList[i].element);

            // A null ability array leaves the Item without Ability children.
            if (itemList[i].ability != null)
            {
                for (int j = 0; j < itemList[i].ability.Length; j++)
                {
                    XmlElement newItemAbility = doc.CreateElement("Ability");

                    newItemAbility.SetAttribute("id", itemList[i].ability[j].id);
                    newItemAbility.SetAttribute("name", itemList[i].ability[j].name);
                    newItemAbility.SetAttribute("rank", itemList[i].ability[j].rank + string.Empty);
                    newItemAbility.SetAttribute("values", itemList[i].ability[j].values + string.Empty);

                    newItem.AppendChild(newItemAbility);
                }
            }

            subDoc.AppendChild(newItem);
        }
        doc.AppendChild(subDoc);

        // Stored under the type plus _Data_Xml, for example Inventory_Equipment_Data_Xml, and the
        // same string is returned.
        PlayerPrefs.SetString(Inventory_Type + "_Data_Xml", doc.OuterXml);

        return doc.OuterXml;
    }


    
    /// <summary>
    /// Fills ability.description from the AbilityList text asset, loaded and parsed again on every
    /// call. The ability comes by ref so the write lands in the caller's array element.
    /// </summary>
    private void Add_AbilityDesc(string abilityId, ref XML_Manager.itemAbility ability)
    {
        TextAsset xmlData = (TextAsset)Resources.Load("XML/AbilityList", typeof(TextAsset));

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlData.ToString());

        XmlNode rankNode;

        // abilityId needs at least four characters: the first two choose the section and the
        // fourth is the rank. An ID starting AR with 2 as its fourth character looks in
        // AbilityList/Armor/Rank[@id='2']; any prefix other than WE or AR falls to Accessory.
        string type = abilityId.Substring(0, 2);
        string rank = abilityId.Substring(3, 1);

        if (type == "WE")
            rankNode = doc.SelectSingleNode("AbilityList/Weapon/Rank[@id='" + rank + "']");
        else if (type == "AR")
            rankNode = doc.SelectSingleNode("AbilityList/Armor/Rank[@id='" + rank + "']");
        else
            rankNode = doc.SelectSingleNode("AbilityList/Accessory/Rank[@id='" + rank + "']");

        if (rankNode != null)
        {
            XmlNode node = rankNode.SelectSingleNode("Ability[@id='" + abilityId + "']");

            if (node != null)
                ability.description = node.Attributes["Desc"].Value.Replace("?", ability.values + string.Empty);
        }
    }

    /// <summary>
    /// Reads the Equipment_Data_Xml key with an Equipment root, which is what
    /// Convert_XMLDataToString writes when Inventory_Type is Equipment. The array is filled in
    /// place by index, so it needs at least as many entries as stored Item nodes; later entries
    /// stay untouched.
    /// </summary>
    public void Import_EquipmentFromString(ref XML_Manager.itemDetail[] equipment)
    {
        string xmlData = PlayerPrefs.GetString("Equipment_Data_Xml");

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlData);

        XmlNodeList nodeList = doc.SelectNodes("Equipment/Item");
        if (nodeList != null && nodeList.Count > 0)
        {
            for (int i = 0; i < nodeList.Count; i++)
            {
                equipment[i].id = nodeList[i].Attributes["id"].Value;
                equipment[i].name = nodeList[i].Attributes["name"].Value;
                equipment[i].rank = nodeList[i].Attributes["rank"].Value;
                equipment[i].element = nodeList[i].Attributes["element"].Value;
                // Each numeric attribute must be present and hold an integer, since
                // XmlConvert.ToInt32 throws a FormatException otherwise.
                equipment[i].minLV = XmlConvert.ToInt32(nodeList[i].Attributes["minLV"].Value);
                equipment[i].atk = XmlConvert.ToInt32(nodeList[i].Attributes["atk"].Value);
                equipment[i].def = XmlConvert.ToInt32(nodeList[i].Attributes["def"].Value);
                equipment[i].hp = XmlConvert.ToInt32(nodeList[i].Attributes["hp"].Value);
                equipment[i].price = XmlConvert.ToInt32(nodeList[i].Attributes["price"].Value);

                XmlNodeList ablityNodeList = nodeList[i].SelectNodes("Ability");
                if (ablityNodeList != null && ablityNodeList.Count > 0)
                {
                    // A new ability array replaces the old one only when the item has Ability
                    // children; otherwise the entry keeps its earlier abilities.
                    equipment[i].ability = new XML_Manager.itemAbility[ablityNodeList.Count];

                    for (int j = 0; j < ablityNodeList.Count; j++)
                    {
                        equipment[i].ability[j].id = ablityNodeList[j].Attributes["id"].Value;
                        equipment[i].ability[j].name = ablityNodeList[j].Attributes["name"].Value;
                        equipment[i].ability[j].rank = XmlConvert.ToInt32(ablityNodeList[j].Attributes["rank"].Value);
                        equipment[i].ability[j].values = XmlConvert.ToInt32(ablityNodeList[j].Attributes["values"].Value);
                        // The description is looked up after id and values are set, because the
                        // lookup uses the id and the text substitutes the value.
                        Add_AbilityDesc(equipment[i].ability[j].id, ref equipment[i].ability[j]);
                    }
                }
            }
        }
    }
}
