using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Simulation_MonsterDrop : MonoBehaviour
{
	public Simulation_MonsterDrop.checkType type;

	private Game_System_Manager gameSystemManager;

	private CharacterManager character_manager;

	private TreasureManager treasure_manager;

	private ConditionManager condition_manager;

	private CraftManager craft_manager;

	private DungeonManager dungeon_manager;

	private MonsterGroupManager monsterGroup_manager;

	private Atlas_ItemIcon_Controller atlas_controller;

	private string monsterId;

	private string monsterDropList;

	private string monsterName;

	private string monsterLv;

	private bool isFinishCreateResource;

	private GUIStyle textStyle;

	private Vector2 scrollPosition;

	public Canvas dungeonSimulationCanvas;

	public InputField dungeonInputField;

	public InputField stageInputField;

	public InputField avgBattlePerStageInputField;

	public InputField selectBossTreasureAmountInputField;

	public InputField selectStageTreasureAmountInputField;

	public InputField bronzeTreasureWeightInputField;

	public InputField silverTreasureWeightInputField;

	public InputField goldTreasureWeightInputField;

	public InputField avgPlayMiniGamePerStageInputField;

	public InputField avgWinMiniGamePerPlayInputField;

	public InputField miningWeightInputField;

	public InputField fishingWeightInputField;

	public InputField repeatPlayTimeInputField;

	public ToggleGroup dayOrNightToggleGroup;

	public ToggleGroup normalOrHardToggleGroupl;

	public Toggle playMinigameToggle;

	public Toggle fightSpecialbossToggle;

	public Text progressText;

	public Text summaryText;

	private string dungeonId;

	private string stageId;

	private bool isDay;

	private bool isNormalMode;

	private bool isFightSpecialBoss;

	private bool isPlayMiniGame;

	private bool haveBronzeTreasure;

	private bool haveSilverTreasure;

	private bool haveGoldTreasure;

	private bool haveMiningGame;

	private bool haveFishingGame;

	private int selectBossTreasureAmount;

	private int selectStageTreasureAmount;

	private int avgBattlePerStage;

	private int bronzeTreasureWeight;

	private int silverTreasureWeight;

	private int goldTreasureWeight;

	private int avgPlayMiniGamePerStage;

	private int avgWinMiniGamePerPlay;

	private int miningWeight;

	private int fishingWeight;

	private int repeatPlayTime;

	private void Awake()
	{
		Localization.language = "ENGLISH";
	}

	private void Start()
	{
		gameSystemManager = GameObject.Find("Game_System_Manager").GetComponent<Game_System_Manager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		treasure_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<TreasureManager>();
		condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
		craft_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CraftManager>();
		dungeon_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
		monsterGroup_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>();
		atlas_controller = GetComponent<Atlas_ItemIcon_Controller>();
		monsterId = string.Empty;
		monsterName = string.Empty;
		monsterLv = string.Empty;
		monsterDropList = string.Empty;
		scrollPosition = default(Vector2);
		dungeonSimulationCanvas.gameObject.SetActive(false);
		StartCoroutine(gameSystemManager.Create_Resource());
		StartCoroutine(CheckCreateResource());
	}

	private IEnumerator CheckCreateResource()
	{
		// Lookups need the game data loaded by Create_Resource, so the GUI stays hidden until the
		// manager signals it has finished.
		yield return new WaitUntil(() => gameSystemManager.isFinishCreateResource);
		isFinishCreateResource = true;
		dungeonSimulationCanvas.gameObject.SetActive(type == Simulation_MonsterDrop.checkType.dungeon);
	}

	private void OnGUI()
	{
		// The dungeon mode uses the canvas UI instead, so the immediate mode lookup panel is drawn
		// only for the other modes.
		if (isFinishCreateResource && type != Simulation_MonsterDrop.checkType.dungeon)
		{
			monsterId = GUI.TextField(new Rect(660f, 15f, 100f, 20f), monsterId);
			if (GUI.Button(new Rect(450f, 10f, 200f, 30f), "Find Monster"))
			{
				FindMonster();
			}
			GUI.Label(new Rect(10f, 10f, 50f, 20f), "Name");
			GUI.TextField(new Rect(60f, 10f, 200f, 20f), monsterName);
			GUI.Label(new Rect(10f, 40f, 50f, 20f), "Level");
			GUI.TextField(new Rect(60f, 40f, 200f, 20f), monsterLv);
			GUI.Label(new Rect(10f, 70f, 50f, 20f), "Item drop list");
			// An empty text field is drawn under the scroll area only as a background box for the
			// drop list.
			GUI.TextField(new Rect(10f, 100f, 600f, 500f), string.Empty);
			GUILayout.BeginArea(new Rect(10f, 100f, 600f, 500f));
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, new GUILayoutOption[]
			{
				GUILayout.Width(600f),
				GUILayout.Height(500f)
			});
			GUILayout.TextField(monsterDropList, "Label", new GUILayoutOption[0]);
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
	}

	private void FindMonster()
	{
		monsterDropList = string.Empty;
		if (type == Simulation_MonsterDrop.checkType.monster)
		{
			MonsterCharacter monsterCharacter = character_manager._monsterList.Find((MonsterCharacter x) => x._id.Equals(monsterId));
			if (monsterCharacter != null)
			{
				monsterName = monsterCharacter._name;
				monsterLv = monsterCharacter._lv;
				// Percent is each entry's weight divided by the sum of all weights, times 100.
				// Example: weights 30 and 10 give 75% and 25%.
				float num = SumWeight(monsterCharacter);
				for (int i = 0; i < monsterCharacter._dropItemList.Count; i++)
				{
					Item item = atlas_controller.Get_ItemWithItemId(monsterCharacter._dropItemList[i]._item_id);
					monsterDropList = monsterDropList + "Item ID = " + monsterCharacter._dropItemList[i]._item_id + "\tItemname = " + GameWordingUtility.Get_ItemLocalize(item._name, item._lv) + "\nAmount = " + monsterCharacter._dropItemList[i]._amount + "\tWeight = " + monsterCharacter._dropItemList[i]._percent + " \tPercent = " + float.Parse(monsterCharacter._dropItemList[i]._percent) / num * 100f + "%\n\n";
				}
			}
			else
			{
				monsterName = string.Empty;
				monsterLv = string.Empty;
				monsterDropList = "Not Found!!";
			}
		}
		else if (type == Simulation_MonsterDrop.checkType.treasure)
		{
			Treasure treasure = treasure_manager._list.Find((Treasure x) => x._id.Equals(monsterId));
			if (treasure != null)
			{
				monsterName = treasure._type;
				monsterLv = treasure._value;
				// The total includes gold and gem weights, so item percents are shares of the
				// whole chest, not of the items alone.
				float num2 = SumTreasureWeight(treasure);
				monsterDropList = string.Concat(new object[]
				{
					"Treasure Drop =>\nGold = ",
					treasure._gold,
					"\t\tWeight = ",
					treasure._gold_weight,
					"\t\tPercent = ",
					float.Parse(treasure._gold_weight) / num2 * 100f,
					"%\nDiamond = ",
					treasure._gem,
					"\tWeight = ",
					treasure._gem_weight,
					"\t\tPercent = ",
					float.Parse(treasure._gem_weight) / num2 * 100f,
					"%\n\n"
				});
				for (int j = 0; j < treasure._item_id.Count; j++)
				{
					Item item2 = atlas_controller.Get_ItemWithItemId(treasure._item_id[j]);
					monsterDropList = monsterDropList + "Item ID = " + treasure._item_id[j] + "\tItemname = " + GameWordingUtility.Get_ItemLocalize(item2._name, item2._lv) + "\nAmount = " + treasure._item_amount[j] + "\tWeight = " + treasure._item_weight[j] + " \tPercent = " + treasure._item_weight[j] / num2 * 100f + "%\n\n";
				}
			}
			else
			{
				monsterName = string.Empty;
				monsterLv = string.Empty;
				monsterDropList = "Not Found!!";
			}
		}
		else if (type == Simulation_MonsterDrop.checkType.item || type == Simulation_MonsterDrop.checkType.sphere || type == Simulation_MonsterDrop.checkType.food)
		{
			// The last two characters of the entered id are treated as a level suffix and replaced
			// by 00 to 15 (sphere 01 to 06, food 00 only); an id shorter than two characters
			// throws here.
			string text = monsterId.Substring(0, monsterId.Length - 2);
			int num3 = 0;
			int num4 = 15;
			if (type == Simulation_MonsterDrop.checkType.sphere)
			{
				num3 = 1;
				num4 = 6;
			}
			else if (type == Simulation_MonsterDrop.checkType.food)
			{
				num3 = 0;
				num4 = 0;
			}
			// The scan stops at the first missing level, so a gap in levels hides all the higher
			// ones.
			for (int k = num3; k <= num4; k++)
			{
				Item item3;
				if (k < 10)
				{
					item3 = atlas_controller.Get_ItemWithItemId(text + "0" + k);
				}
				else
				{
					item3 = atlas_controller.Get_ItemWithItemId(text + k);
				}
				if (item3 != null)
				{
					monsterDropList = monsterDropList + GameWordingUtility.Get_ItemLocalize(item3._name, item3._lv) + "\n";
					monsterDropList = monsterDropList + "Type = " + item3._type + "\tRarity = " + item3._rarity + "\n";
					monsterDropList = monsterDropList + "Require Level = " + condition_manager.Get_RequireLevelOfItem(item3._conditionList) + "\tClass = " + item3._subType + "\n";
					monsterDropList = monsterDropList + "Ability Sphere Slot = " + item3._sphere_flag + "\n";
					monsterDropList += "Status List\n";
					string equipmentStat = atlas_controller.GetEquipmentStat(item3._statusEffectList, 1, item3._type, item3._subType);
					string equipmentStat2 = atlas_controller.GetEquipmentStat(item3._statusEffectList, 2, item3._type, item3._subType);
					if (equipmentStat != string.Empty)
					{
						monsterDropList += "Main Stat\n";
						string[] array = equipmentStat.Split(new char[]
						{
							','
						});
						// Stat strings are split on commas, with index 1 as the stat name and
						// index 2 as the value; index 0 is printed as the type for special stats.
						string text2 = this.Get_MainStatName(array[1]);
						// Names longer than 10 characters use one tab instead of two so the value
						// column stays roughly aligned.
						if (text2.Length > 10)
						{
							monsterDropList = monsterDropList + "Name = " + text2 + "\tValue = " + array[2];
						}
						else
						{
							monsterDropList = monsterDropList + "Name = " + text2 + "\t\tValue = " + array[2];
						}
						monsterDropList += "\n";
						string[] array2 = equipmentStat2.Split(new char[]
						{
							','
						});
						string text3 = this.Get_MainStatName(array2[1]);
						if (text3.Length > 10)
						{
							monsterDropList = monsterDropList + "Name = " + text3 + "\tValue = " + array2[2];
						}
						else
						{
							monsterDropList = monsterDropList + "Name = " + text3 + "\t\tValue = " + array2[2];
						}
					}
					else
					{
						monsterDropList += "Main Stat";
					}
					monsterDropList += "\nSpecial Stat\n";
					List<string> equipmentSpecialStatList = atlas_controller.GetEquipmentSpecialStatList(item3._statusEffectList, item3._type, item3._subType);
					for (int l = 0; l < equipmentSpecialStatList.Count; l++)
					{
						string[] array3 = equipmentSpecialStatList[l].Split(new char[]
						{
							','
						});
						string text4 = this.Get_MainStatName(array3[1]);
						if (text4.Length > 10)
						{
							this.monsterDropList = this.monsterDropList + "Name = " + text4 + "\t";
						}
						else
						{
							this.monsterDropList = this.monsterDropList + "Name = " + text4 + "\t\t";
						}
						this.monsterDropList = this.monsterDropList + "Type = " + array3[0] + "\t\tValue = " + array3[2];
						this.monsterDropList += "\n";
					}
					monsterDropList += "\n";
				}
				else
				{
					break;
				}
			}
		}
		else if (type == Simulation_MonsterDrop.checkType.refine)
		{
			string text5 = monsterId.Substring(0, monsterId.Length - 2);
			// Walks levels 00 to 15 of the entered item and stops at the first level that has no
			// item, no owning condition group or no craft recipe.
			for (int m = 0; m < 16; m++)
			{
				Item item4;
				if (m < 10)
				{
					item4 = atlas_controller.Get_ItemWithItemId(text5 + "0" + m);
				}
				else
				{
					item4 = atlas_controller.Get_ItemWithItemId(text5 + m);
				}
				if (item4 != null)
				{
					ConditionGroup conditionGroupFromAllConditionGroupByTypeValueAmount = condition_manager.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", item4._id, "1", "op_and");
					CraftItem craftItem = null;
					if (conditionGroupFromAllConditionGroupByTypeValueAmount != null)
					{
						craftItem = craft_manager.GetCraftItemByConditionGroupId(conditionGroupFromAllConditionGroupByTypeValueAmount._id);
						if (craftItem != null)
						{
							Item item5 = atlas_controller.Get_ItemWithItemId(craftItem._result_item_id);
							monsterDropList = monsterDropList + GameWordingUtility.Get_ItemLocalize(item5._name, item5._lv) + "\n";
							monsterDropList = monsterDropList + "Type = " + item5._type + "\tRarity = " + item5._rarity + "\n";
							monsterDropList = monsterDropList + "Craft Price = " + craftItem._price + "\t";
							monsterDropList = monsterDropList + "Craft Chance = " + craftItem._chance + "\t";
							monsterDropList = string.Concat(new object[]
							{
								monsterDropList,
								"Craft Amount = ",
								craftItem._min_amount,
								" - ",
								craftItem._max_amount,
								"\n"
							});
							monsterDropList += "Craft List\n";
							List<Condition> list = condition_manager.Get_CraftMaterialByConditionGroupList(craftItem.craft_condition_list, false);
							for (int n = 0; n < list.Count; n++)
							{
								Item item6 = atlas_controller.Get_ItemWithItemId(list[n]._value);
								string text6 = GameWordingUtility.Get_ItemLocalize(item6._name, item6._lv);
								// Tab counts are picked by name length to align the amount column;
								// names containing "omega" are treated as long regardless of
								// length.
								if (text6.Length > 20 || text6.ToLower().Contains("omega"))
								{
									monsterDropList = monsterDropList + text6 + "\tx" + list[n]._amount + "\n";
								}
								else if (text6.Length > 9)
								{
									monsterDropList = monsterDropList + text6 + "\t\tx" + list[n]._amount + "\n";
								}
								else
								{
									monsterDropList = monsterDropList + text6 + "\t\t\tx" + list[n]._amount + "\n";
								}
							}
							monsterDropList += "\n";
						}
						else
						{
							monsterDropList = monsterDropList + "\n Not have Craft Item -> Not found item = " + item4._id + " in material list\n";
							monsterDropList += "Not have conditionGroupId in craftConditionList\n";
							break;
						}
					}
					else
					{
						monsterDropList = monsterDropList + "\n Not have conditionGroupId = own_item -> itemId = " + item4._id + "\n";
						break;
					}
				}
				else
				{
					monsterDropList = monsterDropList + "\n Not have itemId = " + (m < 10 ? text5 + "0" + m : text5 + m) + "\n";
					break;
				}
				monsterDropList += "\n";
			}
		}
	}

	private float SumWeight(MonsterCharacter monster)
	{
		float num = 0f;
		for (int i = 0; i < monster._dropItemList.Count; i++)
		{
			num += float.Parse(monster._dropItemList[i]._percent);
		}
		return num;
	}

	/// <summary>
	/// Gold and gem weights are stored as text and parsed here, while item weights are already
	/// numeric.
	/// </summary>
	private float SumTreasureWeight(Treasure chest)
	{
		float num = 0f;
		for (int i = 0; i < chest._item_weight.Count; i++)
		{
			num += chest._item_weight[i];
		}
		num += float.Parse(chest._gold_weight);
		return num + float.Parse(chest._gem_weight);
	}

	/// <summary>
	/// Returns the part before the first underscore, or the whole string when there is none.
	/// </summary>
	private string Get_MainStatName(string stat)
	{
		string result = stat;
		if (stat.IndexOf('_') != -1)
		{
			result = stat.Substring(0, stat.IndexOf('_'));
		}
		return result;
	}

	public void SimulateDungeon()
	{
		this.GetInputValue();
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary3 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary4 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary5 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary6 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary7 = new Dictionary<string, int>();
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		this.progressText.text = string.Empty;
		this.summaryText.text = string.Empty;
		Dungeon dungeon = this.Find_Dungeon(this.dungeonId);
		if (dungeon == null)
		{
			this.progressText.text = "Enter invalid dungeonId";
			this.summaryText.text = "Don't have any Dungeon";
			return;
		}
		Stage stage = this.Find_Stage(this.stageId, dungeon);
		if (stage == null)
		{
			this.progressText.text = "Enter invalid stageId";
			this.summaryText.text = "Don't have any Stage";
			return;
		}
		Dictionary<string, int> dictionary8 = new Dictionary<string, int>();
		Dictionary<string, int> dictionary9 = new Dictionary<string, int>();
		this.Find_MonsterGroupInSubstageList(stage._sub_stage_list, ref dictionary8, ref dictionary9);
		List<Treasure> list = new List<Treasure>();
		List<Treasure> list2 = new List<Treasure>();
		List<Treasure> list3 = new List<Treasure>();
		this.Find_TreasureInStage(stage, ref list, ref list2, ref list3);
		for (int i = 0; i < this.repeatPlayTime; i++)
		{
			// Per round headers are only written for 2 to 10 rounds; above 10 the progress log is
			// skipped entirely to keep the text short, and only the summary is filled.
			if (this.repeatPlayTime > 1 && this.repeatPlayTime <= 10)
			{
				Text text = this.progressText;
				string text2 = text.text;
				text.text = string.Concat(new object[]
				{
					text2,
					"||===== Play Round ",
					i + 1,
					"=====||\n"
				});
			}
			Dictionary<string, int> dictionary10 = new Dictionary<string, int>();
			// Totals are taken from the weights gathered once before the loop;
			// Random.Range(int,int) excludes the upper bound, so rolls run from 1 to total and
			// with the "<= 0" walk each group gets as many slots as its weight.
			int num7 = dictionary8.Sum((KeyValuePair<string, int> x) => x.Value);
			int num8 = dictionary9.Sum((KeyValuePair<string, int> x) => x.Value);
			for (int j = 0; j < this.avgBattlePerStage; j++)
			{
				// With a total of zero, the roll is 0, which selects the first key, or an
				// empty key when no monster groups were found.
				int weight = UnityEngine.Random.Range(Mathf.Min(1, num7), num7 + 1);
				string key = this.FindKeyFromDictionaryWithWeight(dictionary8, weight);
				if (dictionary10.ContainsKey(key))
				{
					dictionary10[key]++;
				}
				else
				{
					dictionary10.Add(key, 1);
				}
			}
			// Exactly one boss group is rolled per round and wrapped in a one-entry dictionary so
			// it can go through the same SimulateFight path as normal groups.
			int weight2 = UnityEngine.Random.Range(Mathf.Min(1, num8), num8 + 1);
			string key2 = this.FindKeyFromDictionaryWithWeight(dictionary9, weight2);
			Dictionary<string, int> dictionary11 = new Dictionary<string, int>
			{
				{
					key2,
					1
				}
			};
			string text3 = this.SimulateFight(dictionary10, ref dictionary, ref dictionary2, ref num, ref num2, false);
			text3 += this.SimulateFight(dictionary11, ref dictionary3, ref dictionary4, ref num, ref num3, true);
			if (this.repeatPlayTime <= 10)
			{
				Text text4 = this.progressText;
				text4.text += text3;
			}
			string text5 = this.SimulatePickBossTreasure(list2, dictionary11, ref dictionary5, ref num4);
			// Stage chests always yield one item per chest, while mini games yield the entered
			// wins per play for each play.
			text5 += this.SimulatePickStageTreasure(list, ref dictionary6, this.selectStageTreasureAmount, ref num5, 1, false);
			if (this.isPlayMiniGame)
			{
				text5 += this.SimulatePickStageTreasure(list3, ref dictionary7, this.avgPlayMiniGamePerStage, ref num6, this.avgWinMiniGamePerPlay, true);
			}
			if (this.repeatPlayTime <= 10)
			{
				Text text4 = this.progressText;
				text4.text += text5;
			}
			if (this.repeatPlayTime > 1 && this.repeatPlayTime <= 10)
			{
				Text text4 = this.progressText;
				text4.text += "||===================================||\n\n";
			}
		}
		// The preview is built first so the totals lead the summary, followed by the per monster
		// and per treasure detail lists.
		string text6 = this.SummaryPreview(dictionary, dictionary2, dictionary3, dictionary4, dictionary5, dictionary6, dictionary7, num, num2, num3, num4, num5, num6);
		text6 += this.SummaryFightReview(dictionary, dictionary2, false);
		text6 += this.SummaryFightReview(dictionary3, dictionary4, true);
		text6 += this.SummaryTreasureReview(dictionary5, 0);
		text6 += this.SummaryTreasureReview(dictionary6, 1);
		if (this.isPlayMiniGame)
		{
			text6 += this.SummaryTreasureReview(dictionary7, 2);
		}
		this.summaryText.text = text6;
	}

	private string SummaryPreview(Dictionary<string, int> monsterList, Dictionary<string, int> itemList, Dictionary<string, int> bossList, Dictionary<string, int> bossItemList, Dictionary<string, int> bossTreasureItemList, Dictionary<string, int> stageTreasureItemList, Dictionary<string, int> minigameTreasureItemList, int sumMoneyDropGoldAmount, int sumSellMonsterItemAmount, int sumSellBossItemAmount, int sumSellBossTreasureAmount, int sumSellStageTreasureAmount, int sumSellMinigameTreasureAmount)
	{
		string text = "<===== Fighting Summary =====>\n";
		int num = monsterList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num2 = bossList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num3 = itemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num4 = bossItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num5 = bossTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num6 = stageTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int num7 = minigameTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		string text2 = text;
		text = text2 + "Win " + num + " Monsters\n";
		text2 = text;
		text = text2 + "Get " + itemList.Count + " items types (" + num3 + ") from monster\n\n";
		text2 = text;
		text = text2 + "Win " + num2 + " Boss\n";
		text2 = text;
		text = text2 + "Get " + bossItemList.Count + " items types (" + num4 + ") from boss\n";
		text2 = text;
		text = text2 + "Get " + bossTreasureItemList.Count + " items type (" + num5 + ") from boss treasure\n\n";
		text2 = text;
		text = text2 + "Get " + stageTreasureItemList.Count + " items types (" + num6 + ") from stage treasure\n";
		text2 = text;
		text = text2 + "Get " + minigameTreasureItemList.Count + " items types (" + num7 + ") from mini game reward\n\n";
		text2 = text;
		text = text2 + "Get Money from fight monster " + sumMoneyDropGoldAmount + "\n";
		text2 = text;
		text = text2 + "Get Money from sell monster item drop " + sumSellMonsterItemAmount + "\n";
		text2 = text;
		text = text2 + "Get Money from sell boss item drop " + sumSellBossItemAmount + "\n";
		text2 = text;
		text = text2 + "Get Money from sell boss treasure item " + sumSellBossTreasureAmount + "\n";
		text2 = text;
		text = text2 + "Get Money from sell stage treasure item " + sumSellStageTreasureAmount + "\n";
		text2 = text;
		text = text2 + "Get Money from sell minigame treasure item " + sumSellMinigameTreasureAmount + "\n";
		text2 = text;
		text = string.Concat(new object[]
		{
			text2,
			"Get All Money ",
			sumMoneyDropGoldAmount + sumSellMonsterItemAmount + sumSellBossItemAmount + sumSellBossTreasureAmount + sumSellStageTreasureAmount + sumSellMinigameTreasureAmount,
			"\n"
		});
		return text + "<===================================>\n\n";
	}

	private string SummaryTreasureReview(Dictionary<string, int> treasureItemList, int treasureType)
	{
		string text = string.Empty;
		switch (treasureType)
		{
		case 0:
			text += "//=== Boss Treasure Item List ===//\n";
			break;
		case 1:
			text += "//=== Stage Treasure Item List ===//\n";
			break;
		case 2:
			text += "//=== Mini Game Reward Item List ===//\n";
			break;
		}
		List<string> list = treasureItemList.Keys.ToList<string>();
		list.Sort();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == "gold" || list[i] == "diamond")
			{
				text = text + "Get \t" + list[i] + " x" + treasureItemList[list[i]] + "\n";
				continue;
			}
			Item item = this.atlas_controller.Get_ItemWithItemId(list[i]);
			// Shows the sell value for the whole count of the item, at a quarter of its gold
			// price.
			int num = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * treasureItemList[list[i]]);
			text = string.Concat(new object[]
			{
				text,
				"Get \t",
				GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
				" (",
				item._id,
				") x",
				treasureItemList[list[i]],
				"\t Price = ",
				num,
				"\n"
			});
		}
		return text + "//===================================//\n\n";
	}

	private string SummaryFightReview(Dictionary<string, int> monsterList, Dictionary<string, int> itemList, bool isBoss = false)
	{
		string text = string.Empty;
		if (isBoss)
		{
			text += "//=== Fight Boss List ===//\n";
		}
		else
		{
			text += "//=== Fight Monster List ===//\n";
		}
		List<string> monsterListKey = monsterList.Keys.ToList<string>();
		monsterListKey.Sort();
		{
			for (int monsterIndex = 0; monsterIndex < monsterListKey.Count; monsterIndex = monsterIndex + 1)
			{
				MonsterCharacter monsterCharacter = this.character_manager._monsterList.Find((MonsterCharacter x) => x._id == monsterListKey[monsterIndex]);
				// Gold for a monster is its per kill gold times the number of times it was fought.
				int num = int.Parse(monsterCharacter._gold);
				text = string.Concat(new object[]
				{
					text,
					monsterList[monsterListKey[monsterIndex]],
					" times fight with \t",
					GameWordingUtility.Get_NormalLocalize(monsterCharacter._name),
					" (",
					monsterCharacter._id,
					") \t LV.",
					monsterCharacter._lv,
					"\t Get Gold ",
					num * monsterList[monsterListKey[monsterIndex]],
					"\n"
				});
			}
			text += "//===================================//\n\n";
			if (isBoss)
			{
				text += "//=== Boss Drop Item List ===//\n";
			}
			else
			{
				text += "//=== Monster Drop Item List ===//\n";
			}
			List<string> list = itemList.Keys.ToList<string>();
			list.Sort();
			for (int i = 0; i < list.Count; i++)
			{
				Item item = this.atlas_controller.Get_ItemWithItemId(list[i]);
				int num2 = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * itemList[list[i]]);
				text = string.Concat(new object[]
				{
					text,
					"Get \t",
					GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
					" (",
					item._id,
					") x",
					itemList[list[i]],
					"\t Price = ",
					num2,
					"\n"
				});
			}
		}
		return text + "//===================================//\n\n";
	}

	private string SimulateFight(Dictionary<string, int> fightMonsterGroupList, ref Dictionary<string, int> fightMonsterList, ref Dictionary<string, int> dropItemList, ref int dropMoney, ref int sellItemMoney, bool isBoss = false)
	{
		string text = string.Empty;
		int num = 1;
		using (Dictionary<string, int>.Enumerator enumerator = fightMonsterGroupList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, int> tempData = enumerator.Current;
				for (int i = 0; i < tempData.Value; i++)
				{
					if (isBoss)
					{
						text = text + "//=== Battle Final Round  (" + tempData.Key + ") ===//\n";
					}
					else
					{
						string text2 = text;
						text = string.Concat(new object[]
						{
							text2,
							"//=== Battle Round ",
							num,
							" (",
							tempData.Key,
							") ===//\n"
						});
					}
					MonsterGroup findMonsterGroup = this.monsterGroup_manager._list.Find((MonsterGroup x) => x._id == tempData.Key);
					{
						int countMonsterFight = 0;
						while (countMonsterFight < findMonsterGroup._monsterIdList.Count)
						{
							if (fightMonsterList.ContainsKey(findMonsterGroup._monsterIdList[countMonsterFight]))
							{
								fightMonsterList[findMonsterGroup._monsterIdList[countMonsterFight]]++;
							}
							else
							{
								fightMonsterList.Add(findMonsterGroup._monsterIdList[countMonsterFight], 1);
							}
							MonsterCharacter monsterCharacter = this.character_manager._monsterList.Find((MonsterCharacter x) => x._id == findMonsterGroup._monsterIdList[countMonsterFight]);
							int num2 = int.Parse(monsterCharacter._gold);
							string text2 = text;
							text = string.Concat(new object[]
							{
								text2,
								"Fight \t",
								GameWordingUtility.Get_NormalLocalize(monsterCharacter._name),
								" (",
								monsterCharacter._id,
								") \t",
								"Get Gold ",
								num2,
								"\n"
							});
							// The float overload of Random.Range includes the upper bound, so the
							// roll can equal the summed weight and still lands on the last entry.
							float weight = UnityEngine.Random.Range(0f, this.SumWeightInDropItemList(monsterCharacter._dropItemList));
							DropItem dropItemFromDropListWithWeight = this.FindDropItemFromDropListWithWeight(monsterCharacter._dropItemList, weight);
							dropMoney += num2;
							// A drop entry whose item id is "0" stands for "no item" and is
							// reported like an empty roll; gold from the monster is still counted
							// on the line above.
							if (dropItemFromDropListWithWeight == null || dropItemFromDropListWithWeight._item_id == "0")
							{
								text += "No Drop \n";
							}
							else
							{
								Item item = this.atlas_controller.Get_ItemWithItemId(dropItemFromDropListWithWeight._item_id);
								// Sell value is a quarter of the item's gold price times the
								// amount, rounded. Example: price 100, amount 3 gives 100*0.25*3 =
								// 75.
								int num3 = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * int.Parse(dropItemFromDropListWithWeight._amount));
								sellItemMoney += num3;
								if (dropItemList.ContainsKey(dropItemFromDropListWithWeight._item_id))
								{
									dropItemList[dropItemFromDropListWithWeight._item_id] += int.Parse(dropItemFromDropListWithWeight._amount);
								}
								else
								{
									dropItemList.Add(dropItemFromDropListWithWeight._item_id, int.Parse(dropItemFromDropListWithWeight._amount));
								}
								text2 = text;
								text = string.Concat(new object[]
								{
									text2,
									"Drop \t",
									GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
									" (",
									item._id,
									") x",
									dropItemFromDropListWithWeight._amount,
									"\t Price = ",
									num3,
									"\n"
								});
							}
							if (countMonsterFight < findMonsterGroup._monsterIdList.Count - 1)
							{
								text += "\n";
							}
							countMonsterFight++;
						}
					}
					text += "//===================================//\n\n";
					num++;
				}
			}
			return text;
		}
	}

	private string SimulatePickBossTreasure(List<Treasure> treasureList, Dictionary<string, int> fightBossGroupList, ref Dictionary<string, int> treasureItemList, ref int sellItemGoldAmount)
	{
		string selectTreasureType = string.Empty;
		// The boss group is the single key of the one-entry boss dictionary; its group type picks
		// which boss treasure the stage offers.
		MonsterGroup monsterGroup = this.monsterGroup_manager._list.Find((MonsterGroup x) => x._id == fightBossGroupList.FirstOrDefault<KeyValuePair<string, int>>().Key);
		if (monsterGroup._type == "boss")
		{
			selectTreasureType = "boss_treasure";
		}
		else if (monsterGroup._type == "special_boss")
		{
			selectTreasureType = "special_boss";
		}
		Treasure treasure = treasureList.Find((Treasure x) => x._type == selectTreasureType);
		string text = string.Concat(new string[]
		{
			"//=== Pick ",
			selectTreasureType,
			" Treasure (",
			treasure._id,
			") ===//\n"
		});
		float weight = this.SumWeightInTreasure(treasure);
		for (int i = 0; i < this.selectBossTreasureAmount; i++)
		{
			Dictionary<string, int> dictionary = this.FindItemAndAmountFromTreasureWithWeight(treasure, UnityEngine.Random.Range(0f, weight));
			if (treasureItemList.ContainsKey(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key))
			{
				treasureItemList[dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key] += dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value;
			}
			else
			{
				treasureItemList.Add(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key, dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value);
			}
			text = string.Concat(new object[]
			{
				text,
				"Pick Time ",
				i + 1,
				"\t"
			});
			if (dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key == "gold" || dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key == "diamond")
			{
				text = text + "Get \t" + dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key + " x" + dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value + "\n";
			}
			else
			{
				Item item = this.atlas_controller.Get_ItemWithItemId(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key);
				int num = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value);
				sellItemGoldAmount += num;
				string text2 = text;
				text = string.Concat(new object[]
				{
					text2,
					"Get \t",
					GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
					" (",
					item._id,
					") x",
					dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value,
					"\t Price = ",
					num,
					"\n"
				});
			}
		}
		return text + "//===================================//\n\n";
	}

	private string SimulatePickStageTreasure(List<Treasure> treasureList, ref Dictionary<string, int> treasureItemList, int selectTreasureAmount, ref int sellItemGoldAmount, int selectItemAmount = 1, bool isMinigame = false)
	{
		string text = string.Empty;
		string selectTreasureType = string.Empty;
		int weight = 0;
		if (isMinigame)
		{
			text = "//=== Pick Minigame Reward ===//\n";
			// The total comes from the user-entered weights, not from the treasure records, and
			// only counts types that exist in this stage.
			weight = this.SumMinigameWeight(treasureList);
		}
		else
		{
			text = "//=== Pick Stage Treasure ===//\n";
			weight = this.SumStageTreasureWeight(treasureList);
		}
		if (selectTreasureAmount <= 0)
		{
			if (isMinigame)
			{
				text += "Didn't get any Mini Game Reward\n";
			}
			else
			{
				text += "Didn't get any Stage Treasure\n";
			}
		}
		else
		{
			for (int i = 0; i < selectTreasureAmount; i++)
			{
				Treasure treasure;
				if (isMinigame)
				{
					selectTreasureType = this.FindMinigameTypeWithWeight(treasureList, UnityEngine.Random.Range(Mathf.Min(1, weight), weight + 1));
					// The picked type is matched against a mini game treasure whose value equals
					// that type; this relies on stage treasures being keyed by type plus value.
					treasure = treasureList.Find((Treasure x) => x._type == "mini_game" && x._value == selectTreasureType);
				}
				else
				{
					selectTreasureType = this.FindStageTreasueTypeWithWeight(treasureList, UnityEngine.Random.Range(Mathf.Min(1, weight), weight + 1));
					treasure = treasureList.Find((Treasure x) => x._type == "treasure_chest" && x._value == selectTreasureType);
				}
				float weight2 = this.SumWeightInTreasure(treasure);
				for (int j = 0; j < selectItemAmount; j++)
				{
					Dictionary<string, int> dictionary = this.FindItemAndAmountFromTreasureWithWeight(treasure, UnityEngine.Random.Range(0f, weight2));
					if (treasureItemList.ContainsKey(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key))
					{
						treasureItemList[dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key] += dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value;
					}
					else
					{
						treasureItemList.Add(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key, dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value);
					}
					if (isMinigame)
					{
						object obj = text;
						text = string.Concat(new object[]
						{
							obj,
							"Pick Time ",
							i + 1,
							" Item ",
							j + 1,
							" from \t",
							selectTreasureType,
							"  Mini Game"
						});
					}
					else
					{
						object obj = text;
						text = string.Concat(new object[]
						{
							obj,
							"Pick Time ",
							i + 1,
							"\t",
							selectTreasureType,
							" Treasure"
						});
					}
					if (dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key == "gold" || dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key == "diamond")
					{
						object obj = text;
						text = obj + "\t Get \t" + dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key + " x" + dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value + "\n";
					}
					else
					{
						Item item = this.atlas_controller.Get_ItemWithItemId(dictionary.FirstOrDefault<KeyValuePair<string, int>>().Key);
						int num = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value);
						sellItemGoldAmount += num;
						object obj = text;
						text = string.Concat(new object[]
						{
							obj,
							"\t Get \t",
							GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
							" (",
							item._id,
							") x",
							dictionary.FirstOrDefault<KeyValuePair<string, int>>().Value,
							"\t Price = ",
							num,
							"\n"
						});
					}
				}
				// A blank line separates treasures only when several items come from each, and not
				// after the last one.
				if (selectItemAmount > 1 && i < selectTreasureAmount - 1)
				{
					text += "\n";
				}
			}
		}
		return text + "//===================================//\n\n";
	}

	private int SumMinigameWeight(List<Treasure> treasureList)
	{
		int num = 0;
		if (treasureList.Find((Treasure x) => x._value == "mining") != null)
		{
			num += this.miningWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "fishing") != null)
		{
			num += this.fishingWeight;
		}
		return num;
	}

	private int SumStageTreasureWeight(List<Treasure> treasureList)
	{
		int num = 0;
		if (treasureList.Find((Treasure x) => x._value == "common") != null)
		{
			num += this.bronzeTreasureWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "uncommon") != null)
		{
			num += this.silverTreasureWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "rare") != null)
		{
			num += this.goldTreasureWeight;
		}
		return num;
	}

	/// <summary>
	/// Sum of gold, gem and all item weights; this is the upper bound for the roll passed to
	/// FindItemAndAmountFromTreasureWithWeight.
	/// </summary>
	private float SumWeightInTreasure(Treasure selectTreasure)
	{
		float num = 0f;
		num += float.Parse(selectTreasure._gold_weight);
		num += float.Parse(selectTreasure._gem_weight);
		return num + selectTreasure._item_weight.Sum();
	}

	private float SumWeightInDropItemList(List<DropItem> dropItemList)
	{
		float num = 0f;
		foreach (DropItem dropItem in dropItemList)
		{
			num += float.Parse(dropItem._percent);
		}
		return num;
	}

	/// <summary>
	/// Same scheme as the stage chest pick, for mining then fishing; returns an empty string when
	/// the roll passes every enabled type.
	/// </summary>
	private string FindMinigameTypeWithWeight(List<Treasure> treasureList, int weight)
	{
		string result = string.Empty;
		if (this.miningWeight > 0 && treasureList.Find((Treasure x) => x._value == "mining") != null)
		{
			weight -= this.miningWeight;
		}
		if (weight <= 0)
		{
			result = "mining";
		}
		else
		{
			if (this.fishingWeight > 0 && treasureList.Find((Treasure x) => x._value == "fishing") != null)
			{
				weight -= this.fishingWeight;
			}
			if (weight <= 0)
			{
				result = "fishing";
			}
		}
		return result;
	}

	/// <summary>
	/// Each tier only takes part when its weight is positive and the stage has a chest of that
	/// value. Example: weights 5, 4, 1 with all chests present; roll 6 gives 6-5=1, then 1-4=-3, so
	/// "uncommon". Note that a skipped tier still wins when the roll is already at or below zero.
	/// </summary>
	private string FindStageTreasueTypeWithWeight(List<Treasure> treasureList, int weight)
	{
		string result = string.Empty;
		if (this.bronzeTreasureWeight > 0 && treasureList.Find((Treasure x) => x._value == "common") != null)
		{
			weight -= this.bronzeTreasureWeight;
		}
		if (weight <= 0)
		{
			result = "common";
		}
		else
		{
			if (this.silverTreasureWeight > 0 && treasureList.Find((Treasure x) => x._value == "uncommon") != null)
			{
				weight -= this.silverTreasureWeight;
			}
			if (weight <= 0)
			{
				result = "uncommon";
			}
			else
			{
				if (this.goldTreasureWeight > 0 && treasureList.Find((Treasure x) => x._value == "rare") != null)
				{
					weight -= this.goldTreasureWeight;
				}
				if (weight <= 0)
				{
					result = "rare";
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The roll is tested against gold weight first, then gem weight, then each item weight in list
	/// order, so this order must match SumWeightInTreasure. The result holds at most one entry; it
	/// is empty only if the roll exceeds the total.
	/// </summary>
	private Dictionary<string, int> FindItemAndAmountFromTreasureWithWeight(Treasure selectTreasure, float weight)
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		weight -= float.Parse(selectTreasure._gold_weight);
		if (weight <= 0f)
		{
			dictionary.Add("gold", int.Parse(selectTreasure._gold));
		}
		else
		{
			weight -= float.Parse(selectTreasure._gem_weight);
			if (weight <= 0f)
			{
				dictionary.Add("diamond", int.Parse(selectTreasure._gem));
			}
			else
			{
				for (int i = 0; i < selectTreasure._item_weight.Count; i++)
				{
					weight -= selectTreasure._item_weight[i];
					if (weight <= 0f)
					{
						if (dictionary.ContainsKey(selectTreasure._item_id[i]))
						{
							dictionary[selectTreasure._item_id[i]] += selectTreasure._item_amount[i];
						}
						else
						{
							dictionary.Add(selectTreasure._item_id[i], selectTreasure._item_amount[i]);
						}
						break;
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Float version of the same subtractive walk; returns null only when the roll exceeds the sum
	/// of all weights, which a roll drawn from 0 to that sum does not normally do.
	/// </summary>
	private DropItem FindDropItemFromDropListWithWeight(List<DropItem> dropItemList, float weight)
	{
		DropItem result = null;
		foreach (DropItem dropItem in dropItemList)
		{
			weight -= float.Parse(dropItem._percent);
			if (weight <= 0f)
			{
				result = dropItem;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Walks the entries subtracting each weight and returns the first key where the running value
	/// reaches zero or below, so a roll of 0 always picks the first entry. Example: weights {A:3,
	/// B:2}, roll 4 gives 4-3=1, then 1-2=-1, so B. An empty dictionary returns an empty string.
	/// </summary>
	private string FindKeyFromDictionaryWithWeight(Dictionary<string, int> findList, int weight)
	{
		string result = string.Empty;
		foreach (KeyValuePair<string, int> keyValuePair in findList)
		{
			weight -= keyValuePair.Value;
			if (weight <= 0)
			{
				result = keyValuePair.Key;
				break;
			}
		}
		return result;
	}

	public void ClearValue()
	{
		this.dungeonInputField.text = string.Empty;
		this.stageInputField.text = string.Empty;
		this.selectBossTreasureAmountInputField.text = string.Empty;
		this.selectStageTreasureAmountInputField.text = string.Empty;
		this.avgBattlePerStageInputField.text = string.Empty;
		this.avgPlayMiniGamePerStageInputField.text = string.Empty;
		this.avgWinMiniGamePerPlayInputField.text = string.Empty;
		this.bronzeTreasureWeightInputField.text = string.Empty;
		this.silverTreasureWeightInputField.text = string.Empty;
		this.goldTreasureWeightInputField.text = string.Empty;
		this.miningWeightInputField.text = string.Empty;
		this.fishingWeightInputField.text = string.Empty;
		this.repeatPlayTimeInputField.text = string.Empty;
		this.progressText.text = string.Empty;
		this.summaryText.text = string.Empty;
	}

	public void SetDefaultValue()
	{
		this.selectBossTreasureAmountInputField.text = "1";
		this.selectStageTreasureAmountInputField.text = "1";
		this.avgBattlePerStageInputField.text = "4";
		this.avgPlayMiniGamePerStageInputField.text = "1";
		this.avgWinMiniGamePerPlayInputField.text = "3";
		this.bronzeTreasureWeightInputField.text = "5";
		this.silverTreasureWeightInputField.text = "4";
		this.goldTreasureWeightInputField.text = "1";
		this.miningWeightInputField.text = "5";
		this.fishingWeightInputField.text = "5";
		this.repeatPlayTimeInputField.text = "1";
	}

	private void GetInputValue()
	{
		this.dungeonId = this.dungeonInputField.text;
		this.stageId = this.stageInputField.text;
		// FirstOrDefault on the active toggles assumes each toggle group always has one toggle on.
		this.isDay = (this.dayOrNightToggleGroup.ActiveToggles().FirstOrDefault<Toggle>().name == "Day_Toggle");
		this.isNormalMode = (this.normalOrHardToggleGroupl.ActiveToggles().FirstOrDefault<Toggle>().name == "Normal_Toggle");
		this.isFightSpecialBoss = this.fightSpecialbossToggle.isOn;
		this.isPlayMiniGame = this.playMinigameToggle.isOn;
		if (!int.TryParse(this.selectBossTreasureAmountInputField.text, out this.selectBossTreasureAmount))
		{
			this.selectBossTreasureAmount = 1;
		}
		if (!int.TryParse(this.selectStageTreasureAmountInputField.text, out this.selectStageTreasureAmount))
		{
			this.selectStageTreasureAmount = 0;
		}
		if (!int.TryParse(this.avgBattlePerStageInputField.text, out this.avgBattlePerStage))
		{
			this.avgBattlePerStage = 1;
		}
		if (!int.TryParse(this.avgPlayMiniGamePerStageInputField.text, out this.avgPlayMiniGamePerStage))
		{
			this.avgPlayMiniGamePerStage = 0;
		}
		if (!int.TryParse(this.avgWinMiniGamePerPlayInputField.text, out this.avgWinMiniGamePerPlay))
		{
			this.avgWinMiniGamePerPlay = 0;
		}
		if (!int.TryParse(this.bronzeTreasureWeightInputField.text, out this.bronzeTreasureWeight))
		{
			this.bronzeTreasureWeight = 0;
		}
		if (!int.TryParse(this.silverTreasureWeightInputField.text, out this.silverTreasureWeight))
		{
			this.silverTreasureWeight = 0;
		}
		if (!int.TryParse(this.goldTreasureWeightInputField.text, out this.goldTreasureWeight))
		{
			this.goldTreasureWeight = 0;
		}
		if (!int.TryParse(this.miningWeightInputField.text, out this.miningWeight))
		{
			this.miningWeight = 0;
		}
		if (!int.TryParse(this.fishingWeightInputField.text, out this.fishingWeight))
		{
			this.fishingWeight = 0;
		}
		if (!int.TryParse(this.repeatPlayTimeInputField.text, out this.repeatPlayTime))
		{
			this.repeatPlayTime = 1;
		}
		// The stage id entered by the user is extended with two digits: first 0 for normal or 1
		// for hard, then 0 for day or 1 for night. Example: "12" in hard mode at night becomes
		// "1211".
		if (this.isNormalMode)
		{
			this.stageId += "0";
		}
		else
		{
			this.stageId += "1";
		}
		if (this.isDay)
		{
			this.stageId += "0";
		}
		else
		{
			this.stageId += "1";
		}
		// Boss treasure picks and mini game wins per play are capped at 4; values that fail to
		// parse fall back to the defaults set above.
		if (this.selectBossTreasureAmount > 4)
		{
			this.selectBossTreasureAmount = 4;
		}
		if (this.avgWinMiniGamePerPlay > 4)
		{
			this.avgWinMiniGamePerPlay = 4;
		}
	}

	private Dungeon Find_Dungeon(string dungeonId)
	{
		return this.dungeon_manager._list.Find((Dungeon x) => x._id == dungeonId);
	}

	private Stage Find_Stage(string stageId, Dungeon selectDungeon)
	{
		return selectDungeon._stage_list.Find((Stage x) => x._id == stageId);
	}

	/// <summary>
	/// Group weights are summed per group id across all sub stages, so a group listed in several
	/// sub stages is more likely to be rolled. Special boss groups are included only when the
	/// special boss toggle is on.
	/// </summary>
	private void Find_MonsterGroupInSubstageList(List<SubStage> selectSubStageList, ref Dictionary<string, int> monsterList, ref Dictionary<string, int> bossList)
	{
		foreach (SubStage subStage in selectSubStageList)
		{
			for (int i = 0; i < subStage._monster_group_id_list.Count; i++)
			{
				string monsterGroupId = subStage._monster_group_id_list[i];
				MonsterGroup monsterGroup = this.monsterGroup_manager._list.Find((MonsterGroup x) => x._id == monsterGroupId);
				if (monsterGroup._type == "monster")
				{
					if (monsterList.ContainsKey(monsterGroup._id))
					{
						monsterList[monsterGroup._id] += subStage._monster_group_weight_list[i];
					}
					else
					{
						monsterList.Add(monsterGroup._id, subStage._monster_group_weight_list[i]);
					}
				}
				else if (monsterGroup._type == "boss" || (monsterGroup._type == "special_boss" && this.isFightSpecialBoss))
				{
					if (bossList.ContainsKey(monsterGroup._id))
					{
						bossList[monsterGroup._id] += subStage._monster_group_weight_list[i];
					}
					else
					{
						bossList.Add(monsterGroup._id, subStage._monster_group_weight_list[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each treasure is added to at most one list, and only once even when the stage lists its id
	/// more than once.
	/// </summary>
	private void Find_TreasureInStage(Stage selectStage, ref List<Treasure> treasureList, ref List<Treasure> bossTreasureList, ref List<Treasure> minigameList)
	{
		for (int indexTreasure = 0; indexTreasure < selectStage._treasure_id_list.Count; indexTreasure++)
		{
			Treasure item = this.treasure_manager._list.Find((Treasure x) => x._id == selectStage._treasure_id_list[indexTreasure]);
			if (item._type == "treasure_chest")
			{
				if (!treasureList.Contains(item))
				{
					treasureList.Add(item);
				}
			}
			else if (item._type == "mini_game")
			{
				if (!minigameList.Contains(item))
				{
					minigameList.Add(item);
				}
			}
			else if ((item._type == "boss_treasure" || item._type == "special_boss") && !bossTreasureList.Contains(item))
			{
				bossTreasureList.Add(item);
			}
		}
	}

	public enum checkType
	{
		monster,
		treasure,
		item,
		refine,
		sphere,
		food,
		dungeon
	}
}
