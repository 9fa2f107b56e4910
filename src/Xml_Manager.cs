/*
 * Loads game data for monsters, spawn sets, treasure boxes, items with abilities, and quests from
 * XML text assets under Resources/XML, loading and parsing the file again on every call. Three
 * readers write their results into the public fields monsterSetData, monsterStat and treasureBox,
 * which callers read after the call; when no matching node is found, those fields keep whatever an
 * earlier call left there. The item and quest readers return new structs instead. Item loading
 * rolls each ability's value, scales it by the item's atk, def or hp in a shared helper, and
 * writes the number into a description template.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
  
public class XML_Manager : MonoBehaviour {
    /// <summary>
    /// Stats of one monster as filled by Read_Monster_Status; the integer fields come straight from
    /// the Monster element's attributes of the same name.
    /// </summary>
    public struct monsterStatus
	{
		public string name;
		public string element;
		public int exp;
		public int exp_job;
		public int gold;
		public int hp;
        public int defence;
        public int attackspeed_min;
        public int attackspeed_max;
        /// <summary>
        /// Not assigned by any reader here, so it stays at its default of all zeros.
        /// </summary>
        public monsterMultiplier multiplier;
		/// <summary>
		/// One entry per skill child element, in document order; zero-length when the monster has
		/// no skill children.
		/// </summary>
		public monsterSkill[] skill;
		public monsterItemDrop[] item;
	};

    /// <summary>
    /// Level and base multipliers for a monster; Read_Monster_Status doesn't fill this struct, so
    /// its values stay zero unless set elsewhere.
    /// </summary>
    public struct monsterMultiplier
    {
        public float multiplier_lv_hp;
        public float multiplier_lv_defence;
        public float multiplier_lv_gold;
        public float multiplier_lv_exp;
        public float multiplier_lv_exp_job;
        public float multiplier_base_hp;
        public float multiplier_base_defence;
        public float multiplier_base_gold;
        public float multiplier_base_exp;
        public float multiplier_base_exp_job;
    }

	/// <summary>
	/// One monster skill; percent, damage, damage_error, effect and effect_percent come from
	/// attributes of the same name.
	/// </summary>
	public struct monsterSkill
	{
		public string name;
		public int percent;
        public int damage;
        public int damage_error;
        /// <summary>
        /// These two multipliers aren't read from XML here and stay zero after Read_Monster_Status.
        /// </summary>
        public float multiplier_lv_damage;
        public float multiplier_base_damage;    
		public string effect;
		public int effect_percent;
        /// <summary>
        /// Read from the delay_time, hit and hit_period attributes respectively, with the two
        /// floats parsed in the invariant culture.
        /// </summary>
        public float attack_hit_delay;
        public int attack_hit;
        public float attack_hit_period; 
	};
	
	/// <summary>
	/// One possible drop: item id, drop percent and amount, read from the monster's item children.
	/// </summary>
	public struct monsterItemDrop
	{
        public string id;
		public int percent;
        public int amount;
	};

	/// <summary>
	/// One spawn set for a stage: percent comes from the SetMonster element, and the four arrays
	/// are parallel, so index j in each describes the same Monster child.
	/// </summary>
	public struct monsterSetForm
	{
		public int percent;

        public string[] monsterName;
        public int[] monsterLV;
        public string[] monsterID;
        public int[] monsterPOS;
	};
	
	/// <summary>
	/// Parallel arrays for one treasure box: index i in every array comes from the same Item
	/// element, so all five always have equal length after Read_Treasure_Box.
	/// </summary>
	public struct treasureForm
	{
		public string[] id;
		public string[] name;
		public string[] rank;
		public int[] amount;
		public float[] weight;
	};
	
	/// <summary>
	/// A single item ability; values holds the scaled roll from RandomValue_By_Type, and
	/// description is the template text with each "?" replaced by that number.
	/// </summary>
	public struct itemAbility
	{
		public string id;
		public string name;
        public string description;
		public int rank;
		public int values;
	}

    /// <summary>
    /// Full item record built by Read_ItemList or ReadAndCollectItemList; the second one never
    /// fills ability, so it stays null there.
    /// </summary>
    public struct itemDetail
    {
		public string id;
		public string name;
		public string rank;
		public string element;
		public int minLV;
		public int atk;
		public int def;
		public int hp;
        public int atkPercent;
        public int defPercent;
        public int hpPercent;
        public int mp;
		public float cridmg;
		public float crich;
		public int price;
		public string desc;
		/// <summary>
		/// Null when the item has no Ability children; otherwise one entry per child, filled either
		/// randomly or from fixed bounds.
		/// </summary>
		public itemAbility[] ability;

		public int fireElementChance;
		public int waterElementChance;
		public int earthElementChance;
		public int windElementChance;
		public int darkElementChance;
		public int lightElementChance;

		public int fireElementDmg;
		public int waterElementDmg;
		public int earthElementDmg;
		public int windElementDmg;
		public int darkElementDmg;
		public int lightElementDmg;

		public int fireElementDef;
		public int waterElementDef;
		public int earthElementDef;
		public int windElementDef;
		public int darkElementDef;
		public int lightElementDef;

		/// <summary>
		/// Read from its own "slot" attribute; nothing here compares it with the length of the
		/// ability array.
		/// </summary>
		public int slot; // count of abliity list
    }

    /// <summary>
    /// One quest objective: complete_amount is read from the Condition element's "amount"
    /// attribute, and current_amount is the running count.
    /// </summary>
    public struct questCondition
    {
        public string id;
        public int complete_amount;
        public int current_amount;
    }

    /// <summary>
    /// A reward entry read from a Reward element's id, name, rank and amount attributes.
    /// </summary>
    public struct questReward
    {
        public string id;
        public string name;
        public string rank;
        public int amount;
    }

    /// <summary>
    /// Quest record returned by Read_QuestList; condition and reward are null when the quest has no
    /// such child elements.
    /// </summary>
    public struct questDetail
    {
        public string id;
        public string name;
        public string type;
        public string process;
        public string desc;
        public int minLV;
        public int gold_amount;
        public int exp_amount;
        public int job_amount;
        public questCondition[] condition;
        public questReward[] reward;
    }
	
	/// <summary>
	/// Output of Read_GenMonster: one entry per SetMonster element of the matched stage, replaced
	/// whole on each successful match.
	/// </summary>
	public monsterSetForm[] monsterSetData;
    /// <summary>
    /// Output of Read_Monster_Status; callers read it after that call, and it keeps its old
    /// contents when the id isn't found.
    /// </summary>
    public monsterStatus monsterStat;
    /// <summary>
    /// Output of Read_Treasure_Box, replaced only when the requested box exists.
    /// </summary>
    public treasureForm treasureBox;

	void Start() 
	{

    }

    void Update () 
	{
	
	}
	
    /// <summary>
    /// Finds the Stage element under the Dungeon whose Number equals dungeonNumber, where the stage
    /// Number matches stageNumber case-insensitively and SubStage matches exactly, then rebuilds
    /// monsterSetData from its SetMonster children. The period argument and the Period attribute
    /// aren't used in the match.
    /// </summary>
    public void Read_GenMonster (string dungeonNumber, string stageNumber, string period, string subStage)
    {
		// Loads Resources/XML/GenMonster as a TextAsset and parses its whole text into an
		// in-memory document.
		TextAsset textXml = (TextAsset)Resources.Load("XML/GenMonster", typeof(TextAsset));
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textXml.ToString());

		XmlNodeList dungeonList = xmlDoc.GetElementsByTagName("DungeonList");
		if(dungeonList!=null)
  		{			
			// Only the first DungeonList element is searched; Dungeon elements are its direct
			// children.
			XmlNode dungeonRoot = dungeonList[0];
			XmlNodeList dunList = dungeonRoot.SelectNodes("Dungeon");
			if(dunList!=null)
      		{		
				foreach(XmlNode dunInfo in dunList)
				{
					XmlAttribute dunNumber = dunInfo.Attributes["Number"];
					// Reads the Number attribute directly, so a Dungeon element without it throws
					// here.
					if(dunNumber.Value.Equals(dungeonNumber.ToString()))
		  			{
						XmlNodeList stageList = dunInfo.SelectNodes("Stage");
						if(stageList!=null)
		      			{
							foreach(XmlNode stageInfo in stageList)
							{
								XmlAttribute stgNumber = stageInfo.Attributes["Number"];
                                XmlAttribute stgPeriod = stageInfo.Attributes["Period"];
                                XmlAttribute stgSubStage = stageInfo.Attributes["SubStage"];
								// Example: stageNumber "B2" matches Number="b2" because both sides
								// are lower-cased, while subStage "1" matches only SubStage="1"
								// exactly.
								if(stgNumber.Value.ToLower().Equals(stageNumber.ToLower()) && stgSubStage.Value.Equals(subStage))
		  						{
									XmlNodeList monList = stageInfo.SelectNodes("SetMonster");
									if(monList!=null)
		      						{	
										// The array is sized to the SetMonster count, so a stage
										// with no SetMonster children yields a zero-length array,
										// not null.
										monsterSetData = new monsterSetForm[monList.Count];
										
										int i=0;
										foreach(XmlNode monInfo in monList)
										{	
											XmlAttribute monPercent = monInfo.Attributes["Percent"];
											
											// XmlConvert.ToInt32 throws on text that isn't a plain
											// integer, such as "50%".
											monsterSetData[i].percent = XmlConvert.ToInt32(monPercent.Value);
										
											XmlNodeList subList = monInfo.SelectNodes("Monster");
											if(subList!=null)
		  									{
                                                // All four arrays get the Monster count so index j
                                                // lines up across them.
                                                monsterSetData[i].monsterName = new string[subList.Count];
                                                monsterSetData[i].monsterLV = new int[subList.Count];
                                                monsterSetData[i].monsterID = new string[subList.Count];
                                                monsterSetData[i].monsterPOS = new int[subList.Count];
												
												int j=0;
												foreach(XmlNode subInfo in subList)
												{
													XmlAttribute subName = subInfo.Attributes["Name"];
													XmlAttribute subLv = subInfo.Attributes["LV"];
													XmlAttribute subID = subInfo.Attributes["ID"];
													XmlAttribute subPOS = subInfo.Attributes["POS"];
                                                    
													monsterSetData[i].monsterName[j] = subName.Value;
                                                    monsterSetData[i].monsterLV[j] = XmlConvert.ToInt32(subLv.Value);
                                                    monsterSetData[i].monsterID[j] = subID.Value;
                                                    monsterSetData[i].monsterPOS[j] = XmlConvert.ToInt32(subPOS.Value);
													
													j++;
												}
											}
											
											i++;
			      						}  
		      						}
									
									// Stops after the first matching stage; later stages with the
									// same number and sub-stage are never read.
									break;
		      					}
		      				}
		      			}
		      			// Leaves the dungeon loop after the first Dungeon with the requested
		      			// number, whether or not a stage in it matched.
		      			break;
		      		}
		      	}
	      	}
      	}
    }

    /// <summary>
    /// Looks up the Monster element whose id attribute equals monsterName in
    /// Resources/XML/MonsterList and overwrites monsterStat field by field.
    /// </summary>
    public void Read_Monster_Status(string monsterName)
    {
        TextAsset textXml = (TextAsset)Resources.Load("XML/MonsterList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());

        // The id is placed between single quotes in the XPath, so an id containing a quote gives
        // an invalid expression.
        XmlNode monInfo = xmlDoc.SelectSingleNode("MonsterList/Monster[@id='" + monsterName + "']");
        if (monInfo != null)
        {
            monsterStat.name = monInfo.Attributes["name"].Value;
            monsterStat.element = monInfo.Attributes["element"].Value;
            monsterStat.exp = XmlConvert.ToInt32(monInfo.Attributes["exp"].Value);
            monsterStat.exp_job = XmlConvert.ToInt32(monInfo.Attributes["exp_job"].Value);
            monsterStat.gold = XmlConvert.ToInt32(monInfo.Attributes["gold"].Value);
            monsterStat.hp = XmlConvert.ToInt32(monInfo.Attributes["hp"].Value);
            monsterStat.defence = XmlConvert.ToInt32(monInfo.Attributes["defence"].Value);
            monsterStat.attackspeed_min = XmlConvert.ToInt32(monInfo.Attributes["attackspeed_min"].Value);
            monsterStat.attackspeed_max = XmlConvert.ToInt32(monInfo.Attributes["attackspeed_max"].Value);

            
            // SelectNodes finds only direct skill children; the array is rebuilt each call, so
            // skills from a previous monster don't remain.
            XmlNodeList monSkillInfo = monInfo.SelectNodes("skill");
            if (monSkillInfo != null)
            {
                int cnt = monSkillInfo.Count;
                monsterStat.skill = new monsterSkill[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    monsterStat.skill[i].name = monSkillInfo[i].Attributes["name"].Value;
                    monsterStat.skill[i].percent = XmlConvert.ToInt32(monSkillInfo[i].Attributes["percent"].Value);
                    monsterStat.skill[i].damage = XmlConvert.ToInt32(monSkillInfo[i].Attributes["damage"].Value);
                    monsterStat.skill[i].damage_error = XmlConvert.ToInt32(monSkillInfo[i].Attributes["damage_error"].Value);
                    monsterStat.skill[i].effect = monSkillInfo[i].Attributes["effect"].Value;
                    monsterStat.skill[i].effect_percent = XmlConvert.ToInt32(monSkillInfo[i].Attributes["effect_percent"].Value);
                    // The invariant culture makes "0.5" parse the same way on machines whose
                    // locale uses a comma as the decimal mark.
                    monsterStat.skill[i].attack_hit_delay = float.Parse(monSkillInfo[i].Attributes["delay_time"].Value, CultureInfo.InvariantCulture);
                    monsterStat.skill[i].attack_hit = XmlConvert.ToInt32(monSkillInfo[i].Attributes["hit"].Value);
                    monsterStat.skill[i].attack_hit_period = float.Parse(monSkillInfo[i].Attributes["hit_period"].Value, CultureInfo.InvariantCulture);
                }
            }

            XmlNodeList monItemInfo = monInfo.SelectNodes("item");
            if (monItemInfo != null)
            {
                int cnt = monItemInfo.Count;
                // A monster with no item children ends up with a zero-length drop array.
                monsterStat.item = new monsterItemDrop[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    monsterStat.item[i].id = monItemInfo[i].Attributes["id"].Value;
                    monsterStat.item[i].percent = XmlConvert.ToInt32(monItemInfo[i].Attributes["percent"].Value);
                    monsterStat.item[i].amount = XmlConvert.ToInt32(monItemInfo[i].Attributes["amount"].Value);
                }
            }

        }
    }
	
	/// <summary>
	/// Fills treasureBox from the Item children of the Treasure element selected by dungeon, stage
	/// and box number, all matched by their Number attributes.
	/// </summary>
	public void Read_Treasure_Box(string dungeonNumber, string stageNumber, int boxNumber)
	{		
		TextAsset textXml = (TextAsset)Resources.Load("XML/Treasure", typeof(TextAsset));
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textXml.ToString());
		
  		// boxNumber is turned into text by concatenation, so box 3 matches only Number='3' and not
  		// '03'.
  		XmlNode dungeonInfo = xmlDoc.SelectSingleNode("TreasureList/Dungeon[@Number='" + dungeonNumber + "']/Stage[@Number='" + stageNumber + "']/Treasure[@Number='" + boxNumber + "']");
		if(dungeonInfo!=null)
      	{
			XmlNodeList itemList = dungeonInfo.SelectNodes("Item");
			if(itemList!=null)
      		{
				int count = itemList.Count;
				// All five arrays are reallocated to the item count before filling, so a box with
				// no items gives zero-length arrays.
				treasureBox.id = new string[count];
				treasureBox.name = new string[count];
				treasureBox.rank = new string[count];
				treasureBox.amount = new int[count];
				treasureBox.weight = new float[count];
				
				for(int i=0; i<count; i++)
				{
					treasureBox.id[i] = itemList[i].Attributes["id"].Value;
					treasureBox.name[i] = itemList[i].Attributes["name"].Value;
					treasureBox.rank[i] = itemList[i].Attributes["rank"].Value;
					treasureBox.amount[i] = XmlConvert.ToInt32(itemList[i].Attributes["amount"].Value);
					// Read as a double via XmlConvert, which always uses invariant number
					// formatting, then narrowed to float.
					treasureBox.weight[i] = (float)XmlConvert.ToDouble(itemList[i].Attributes["weight"].Value);					
				}
			}
		}
	}

    /// <summary>
    /// Returns a new itemDetail for the Item with the given id, or a default struct with a null id
    /// when none exists, rolling a value for every Ability child along the way.
    /// </summary>
    public itemDetail Read_ItemList(string itemID)
    {
        // weapon -------------------------------------
        itemDetail selectItem = new itemDetail();
        TextAsset textXml = (TextAsset)Resources.Load("XML/ItemList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());
        // Item ids are matched exactly; the first two characters of the id decide which ability
        // table is used later.
        XmlNode itemInfo = xmlDoc.SelectSingleNode("ItemList/Item[@id='" + itemID + "']");
        if (itemInfo != null)
        {
            selectItem.id = itemInfo.Attributes["id"].Value;
            selectItem.name = itemInfo.Attributes["name"].Value;
            selectItem.rank = itemInfo.Attributes["rank"].Value;
            selectItem.element = itemInfo.Attributes["element"].Value;
            selectItem.minLV = XmlConvert.ToInt32(itemInfo.Attributes["minLV"].Value);
            selectItem.atk = XmlConvert.ToInt32(itemInfo.Attributes["atk"].Value);
            selectItem.def = XmlConvert.ToInt32(itemInfo.Attributes["def"].Value);
            selectItem.hp = XmlConvert.ToInt32(itemInfo.Attributes["hp"].Value);
            selectItem.atkPercent = XmlConvert.ToInt32(itemInfo.Attributes["atkPercent"].Value);
            selectItem.defPercent = XmlConvert.ToInt32(itemInfo.Attributes["defPercent"].Value);
            selectItem.hpPercent = XmlConvert.ToInt32(itemInfo.Attributes["hpPercent"].Value);
            selectItem.mp = XmlConvert.ToInt32(itemInfo.Attributes["mp"].Value);
            selectItem.cridmg = (float)XmlConvert.ToDouble(itemInfo.Attributes["cridmg"].Value);
            selectItem.crich = (float)XmlConvert.ToDouble(itemInfo.Attributes["crich"].Value);
            selectItem.price = XmlConvert.ToInt32(itemInfo.Attributes["price"].Value);
            selectItem.desc = itemInfo.Attributes["desc"].Value;
            selectItem.fireElementChance = XmlConvert.ToInt32(itemInfo.Attributes["fireElementChance"].Value);
            selectItem.fireElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["fireElementDmg"].Value);
            selectItem.fireElementDef = XmlConvert.ToInt32(itemInfo.Attributes["fireElementDef"].Value);
            selectItem.waterElementChance = XmlConvert.ToInt32(itemInfo.Attributes["waterElementChance"].Value);
            selectItem.waterElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["waterElementDmg"].Value);
            selectItem.waterElementDef = XmlConvert.ToInt32(itemInfo.Attributes["waterElementDef"].Value);
            selectItem.windElementChance = XmlConvert.ToInt32(itemInfo.Attributes["windElementChance"].Value);
            selectItem.windElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["windElementDmg"].Value);
            selectItem.windElementDef = XmlConvert.ToInt32(itemInfo.Attributes["windElementDef"].Value);
            selectItem.earthElementChance = XmlConvert.ToInt32(itemInfo.Attributes["earthElementChance"].Value);
            selectItem.earthElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["earthElementDmg"].Value);
            selectItem.earthElementDef = XmlConvert.ToInt32(itemInfo.Attributes["earthElementDef"].Value);
            selectItem.lightElementChance = XmlConvert.ToInt32(itemInfo.Attributes["lightElementChance"].Value);
            selectItem.lightElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["lightElementDmg"].Value);
            selectItem.lightElementDef = XmlConvert.ToInt32(itemInfo.Attributes["lightElementDef"].Value);
            selectItem.darkElementChance = XmlConvert.ToInt32(itemInfo.Attributes["darkElementChance"].Value);
            selectItem.darkElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["darkElementDmg"].Value);
            selectItem.darkElementDef = XmlConvert.ToInt32(itemInfo.Attributes["darkElementDef"].Value);
            selectItem.slot = XmlConvert.ToInt32(itemInfo.Attributes["slot"].Value);


            // ability --------------------------------------
            XmlNodeList abilityInfo = itemInfo.SelectNodes("Ability");
            if (abilityInfo != null)
            {
                if (abilityInfo.Count > 0)
                {
                    // ref selectItem.ability[i] passed below refers to this array element, so the
                    // helpers write straight into the returned item's abilities.
                    selectItem.ability = new itemAbility[abilityInfo.Count];
                    for (int i = 0; i < abilityInfo.Count; i++)
                    {
                        string item_ability_ID = abilityInfo[i].Attributes["id"].Value;
                        int item_ability_Rank = XmlConvert.ToInt32(abilityInfo[i].Attributes["rank"].Value);

                        // 랜덤능력치
                        if (item_ability_ID == "0")
                        {
                            // An Ability with id "0" asks for a random ability of the given rank
                            // from the table picked by the item id's prefix, e.g. "WE" for an id
                            // like "WE0012"; selectItem is passed as a copy whose atk, def and hp
                            // are already set.
                            Read_AbilityList(selectItem.id.Substring(0, 2), item_ability_Rank, ref selectItem.ability[i], selectItem);
                        }
                        // 고정능력치
                        else
                        {
                            // Fixed ability: id, name and rank are copied as written, and only the
                            // value is rolled.
                            selectItem.ability[i].id = abilityInfo[i].Attributes["id"].Value;
                            selectItem.ability[i].name = abilityInfo[i].Attributes["name"].Value;
                            selectItem.ability[i].rank = XmlConvert.ToInt32(abilityInfo[i].Attributes["rank"].Value);
                            
                            int min = XmlConvert.ToInt32(abilityInfo[i].Attributes["min"].Value);
                            int max = XmlConvert.ToInt32(abilityInfo[i].Attributes["max"].Value);
                            int valueType = XmlConvert.ToInt32(abilityInfo[i].Attributes["type"].Value); // 1: atk
                                                                                                         // 2: def
                                                                                                         // 3: hp

                            int randomValue = UnityEngine.Random.Range(min, max + 1);
                            // Random.Range with ints excludes its upper bound, hence max + 1; for
                            // min 5 and max 10 the roll is 5 to 10 inclusive before scaling.
                            selectItem.ability[i].values = RandomValue_By_Type(valueType, randomValue, selectItem);
                            // Runs after values is set, because the description template gets the
                            // scaled number written into it.
                            Add_AbilityDesc(selectItem.ability[i].id, ref selectItem.ability[i]);
                        }
                    }
                }
            }
        }
        return selectItem;
    }

    /// <summary>
    /// Turns a roll into a percentage of the item's own stat for types 1 to 3, rounding up; any
    /// other type returns the roll unchanged.
    /// </summary>
    private int RandomValue_By_Type(int type, int randomValue, itemDetail itemData)
    {
        int returnValue = randomValue;
        // 공격력
        if (type == 1)
        {
            // Example: atk 37 and roll 10 give 370 / 100.0 = 3.7, which rounds up to 4; atk 0
            // always gives 0.
            returnValue = Mathf.CeilToInt((itemData.atk * randomValue) / 100.0f);
        }
        // 방어력
        else if (type == 2)
        {
            returnValue = Mathf.CeilToInt((itemData.def * randomValue) / 100.0f);
        }
        // 체력
        else if (type == 3)
        {
            returnValue = Mathf.CeilToInt((itemData.hp * randomValue) / 100.0f);
        }

        return returnValue;
    }

    /// <summary>
    /// Fills ability.description from the AbilityList table, using the id's first two characters to
    /// pick the section and its fourth character as the rank.
    /// </summary>
    private void Add_AbilityDesc(string abilityId, ref itemAbility ability)
    {
        TextAsset textXml = (TextAsset)Resources.Load("XML/AbilityList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());

        XmlNode node;
        // Needs an id of at least four characters; for "WE0305" the prefix is "WE" and the rank
        // character is "3", matching the layout built in Read_AbilityList.
        string typeAbility = abilityId.Substring(0, 2);
        // Only one character is read, so the rank is found correctly only for single-digit ranks.
        string rankAbility = abilityId.Substring(3, 1);

        if (typeAbility == "WE")
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Weapon/Rank[@id='" + rankAbility + "']");
        }
        else if (typeAbility == "AR")
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Armor/Rank[@id='" + rankAbility + "']");
        }
        else
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Accessory/Rank[@id='" + rankAbility + "']");
        }

        if (node != null)
        {
            XmlNode abilityInfo = node.SelectSingleNode("Ability[@id='" + abilityId + "']");
            if (abilityInfo != null)
            {                
                // Replace swaps every "?" in the template, so "+? ATK" with values 4 becomes "+4
                // ATK"; description stays unchanged if the section or ability isn't found.
                ability.description = abilityInfo.Attributes["Desc"].Value.Replace("?", ability.values + string.Empty);
            }
        }
    }

    /// <summary>
    /// Chooses one ability uniformly from the rank's entries in the section for itemType, rolls its
    /// value and fills the ref target; if the built id isn't found, the target is left untouched.
    /// </summary>
    private void Read_AbilityList(string itemType, int rank, ref itemAbility ability, itemDetail itemData)
    {
        TextAsset textXml = (TextAsset)Resources.Load("XML/AbilityList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());

        XmlNode node;
        // "WE" and "AR" have their own sections; every other prefix, such as "SP", falls through
        // to Accessory.
        if (itemType == "WE")
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Weapon/Rank[@id='" + rank + "']");
        }
        else if (itemType == "AR")
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Armor/Rank[@id='" + rank + "']");
        }
        else
        {
            node = xmlDoc.SelectSingleNode("AbilityList/Accessory/Rank[@id='" + rank + "']");
        }

        if (node != null)
        {
            // The count of Ability children sets the range of the pick, so the lookup below finds
            // an entry only when the ids are numbered 01 through that count.
            int cnt = node.SelectNodes("Ability").Count;
            // Range(0, cnt) gives 0 to cnt - 1, and adding 1 shifts it to 1 to cnt.
            int randomId = UnityEngine.Random.Range(0, cnt) + 1;
            string idStr;
            // Pads to two digits: 4 becomes "04", while 12 stays "12".
            if (randomId < 10)
            {
                idStr = "0" + randomId;
            }
            else
            {
                idStr = randomId + string.Empty;
            }

            // Builds the id as prefix, "0", rank, then the two-digit number; for "WE", rank 3 and
            // pick 5 this gives "WE0305".
            XmlNode abilityInfo = node.SelectSingleNode("Ability[@id='" + itemType + "0" + rank + idStr + "']");

            if (abilityInfo != null)
            {
                ability.id = abilityInfo.Attributes["id"].Value;
                ability.name = abilityInfo.Attributes["name"].Value;
                ability.rank = rank;
                
                int min = XmlConvert.ToInt32(abilityInfo.Attributes["min"].Value);
                int max = XmlConvert.ToInt32(abilityInfo.Attributes["max"].Value);
                int valueType = XmlConvert.ToInt32(abilityInfo.Attributes["type"].Value); // 1: atk
                                                                                          // 2: def
                                                                                          // 3: hp

                int randomValue = UnityEngine.Random.Range(min, max + 1);
                // Scaled against the copy of the item taken before this ability, so abilities
                // never scale off one another.
                ability.values = RandomValue_By_Type(valueType, randomValue, itemData);
                ability.description = abilityInfo.Attributes["Desc"].Value.Replace("?", ability.values + string.Empty);
            }
        }
    }

    /// <summary>
    /// Returns a new questDetail for the Quest with the given id, or a default struct with null
    /// fields and zero numbers when the id isn't present.
    /// </summary>
    public questDetail Read_QuestList(string questID)
    {
        // quest ------------------------------------------------------
        questDetail selectQuest = new questDetail();
        TextAsset textXml = (TextAsset)Resources.Load("XML/QuestList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());
        XmlNode questInfo = xmlDoc.SelectSingleNode("QuestList/Quest[@id='" + questID + "']");
        if (questInfo != null)
        {
            selectQuest.id = questInfo.Attributes["id"].Value;
            selectQuest.name = questInfo.Attributes["name"].Value;
            selectQuest.type = questInfo.Attributes["type"].Value;
            selectQuest.process = questInfo.Attributes["process"].Value;
            selectQuest.desc = questInfo.Attributes["desc"].Value;
            selectQuest.minLV = XmlConvert.ToInt32(questInfo.Attributes["minLV"].Value);
            selectQuest.gold_amount = XmlConvert.ToInt32(questInfo.Attributes["gold_amount"].Value);
            selectQuest.exp_amount = XmlConvert.ToInt32(questInfo.Attributes["exp_amount"].Value);
            selectQuest.job_amount = XmlConvert.ToInt32(questInfo.Attributes["job_amount"].Value);

            // condition -------------------------------------------------
            XmlNodeList conditionInfo = questInfo.SelectNodes("Condition");
            if (conditionInfo != null)
            {
                if (conditionInfo.Count > 0)
                {
                    // Arrays are created only when there is at least one Condition, so callers see
                    // null rather than an empty array when there are none.
                    selectQuest.condition = new questCondition[conditionInfo.Count];
                    for (int i = 0; i < conditionInfo.Count; i++)
                    {
                        selectQuest.condition[i].id = conditionInfo[i].Attributes["id"].Value;
                        selectQuest.condition[i].complete_amount = XmlConvert.ToInt32(conditionInfo[i].Attributes["amount"].Value);
                        selectQuest.condition[i].current_amount = 0; // 처음엔 항상 0 부터 시작    
                    }
                }
            }

            // reward ---------------------------------------------------
            XmlNodeList rewardInfo = questInfo.SelectNodes("Reward");
            if (rewardInfo != null)
            {
                if (rewardInfo.Count > 0)
                {
                    selectQuest.reward = new questReward[rewardInfo.Count];
                    for (int i = 0; i < rewardInfo.Count; i++)
                    {
                        selectQuest.reward[i].id = rewardInfo[i].Attributes["id"].Value;
                        selectQuest.reward[i].name = rewardInfo[i].Attributes["name"].Value;
                        selectQuest.reward[i].rank = rewardInfo[i].Attributes["rank"].Value;
                        selectQuest.reward[i].amount = XmlConvert.ToInt32(rewardInfo[i].Attributes["amount"].Value);
                    }
                }
            }

        }
        return selectQuest;
    }

    /// <summary>
    /// Reads every Item in ItemList into full records without abilities and sorts them by id
    /// prefix, "WE" into WEAPON and "SP" into SPHERE.
    /// </summary>
    public void ReadAndCollectItemList(ref List<itemDetail> WEAPON, ref List<itemDetail> SPHERE)
    {
        List<itemDetail> myWeapon = new List<itemDetail>();
        List<itemDetail> mySphere = new List<itemDetail>();
        TextAsset textXml = (TextAsset)Resources.Load("XML/ItemList", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textXml.ToString());
        // Only the first ItemList element is read; its direct Item children are visited in
        // document order.
        XmlNodeList itemRoot = xmlDoc.GetElementsByTagName("ItemList");
        if (itemRoot != null)
        {
            XmlNode notice = itemRoot[0];
            // weapon -------------------------------------
            XmlNodeList itemList = notice.SelectNodes("Item");
           
            if (itemList != null)
            {
                foreach (XmlNode itemInfo in itemList)
                {
                    itemDetail selectItem = new itemDetail();                   
                    selectItem.id = itemInfo.Attributes["id"].Value;
                    string typeStr = selectItem.id.Substring(0, 2);
                    // This break ends the whole loop, so items after the first one whose prefix is
                    // neither "WE" nor "SP" are never visited; the item order in the file decides
                    // which are collected.
                    if (typeStr != "WE" && typeStr != "SP") break;

                    selectItem.name = itemInfo.Attributes["name"].Value;
                    selectItem.rank = itemInfo.Attributes["rank"].Value;
                    selectItem.element = itemInfo.Attributes["element"].Value;
                    selectItem.minLV = XmlConvert.ToInt32(itemInfo.Attributes["minLV"].Value);
                    selectItem.atk = XmlConvert.ToInt32(itemInfo.Attributes["atk"].Value);
                    selectItem.def = XmlConvert.ToInt32(itemInfo.Attributes["def"].Value);
                    selectItem.hp = XmlConvert.ToInt32(itemInfo.Attributes["hp"].Value);
                    selectItem.atkPercent = XmlConvert.ToInt32(itemInfo.Attributes["atkPercent"].Value);
                    selectItem.defPercent = XmlConvert.ToInt32(itemInfo.Attributes["defPercent"].Value);
                    selectItem.hpPercent = XmlConvert.ToInt32(itemInfo.Attributes["hpPercent"].Value);
                    selectItem.mp = XmlConvert.ToInt32(itemInfo.Attributes["mp"].Value);
                    selectItem.cridmg = (float)XmlConvert.ToDouble(itemInfo.Attributes["cridmg"].Value);
                    selectItem.crich = (float)XmlConvert.ToDouble(itemInfo.Attributes["crich"].Value);
                    selectItem.price = XmlConvert.ToInt32(itemInfo.Attributes["price"].Value);
                    selectItem.desc = itemInfo.Attributes["desc"].Value;
                    selectItem.fireElementChance = XmlConvert.ToInt32(itemInfo.Attributes["fireElementChance"].Value);
                    selectItem.fireElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["fireElementDmg"].Value);
                    selectItem.fireElementDef = XmlConvert.ToInt32(itemInfo.Attributes["fireElementDef"].Value);

                    selectItem.waterElementChance = XmlConvert.ToInt32(itemInfo.Attributes["waterElementChance"].Value);
                    selectItem.waterElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["waterElementDmg"].Value);
                    selectItem.waterElementDef = XmlConvert.ToInt32(itemInfo.Attributes["waterElementDef"].Value);

                    selectItem.windElementChance = XmlConvert.ToInt32(itemInfo.Attributes["windElementChance"].Value);
                    selectItem.windElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["windElementDmg"].Value);
                    selectItem.windElementDef = XmlConvert.ToInt32(itemInfo.Attributes["windElementDef"].Value);

                    selectItem.earthElementChance = XmlConvert.ToInt32(itemInfo.Attributes["earthElementChance"].Value);
                    selectItem.earthElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["earthElementDmg"].Value);
                    selectItem.earthElementDef = XmlConvert.ToInt32(itemInfo.Attributes["earthElementDef"].Value);

                    selectItem.lightElementChance = XmlConvert.ToInt32(itemInfo.Attributes["lightElementChance"].Value);
                    selectItem.lightElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["lightElementDmg"].Value);
                    selectItem.lightElementDef = XmlConvert.ToInt32(itemInfo.Attributes["lightElementDef"].Value);

                    selectItem.darkElementChance = XmlConvert.ToInt32(itemInfo.Attributes["darkElementChance"].Value);
                    selectItem.darkElementDmg = XmlConvert.ToInt32(itemInfo.Attributes["darkElementDmg"].Value);
                    selectItem.darkElementDef = XmlConvert.ToInt32(itemInfo.Attributes["darkElementDef"].Value);

                    selectItem.slot = XmlConvert.ToInt32(itemInfo.Attributes["slot"].Value);
                    

                    // The prefix test above guarantees one of these two branches is taken.
                    if(typeStr == "WE")
                    {
                        myWeapon.Add(selectItem);
                    }
                    else if (typeStr == "SP")
                    {
                        mySphere.Add(selectItem);
                    }
                }
            }          
        }

        // The caller's lists are replaced by new instances rather than added to, so references to
        // the old lists keep their previous contents.
        WEAPON = myWeapon;
        SPHERE = mySphere;
    }
}
