/*
 * A Unity debugging tool that either looks up game data through an immediate-mode GUI or runs
 * repeated random plays of one dungeon stage, depending on the inspector-set type. Start finds the
 * managers under the Game_System_Manager object and starts resource creation. CheckCreateResource
 * waits for it to finish before either interface appears. In lookup modes, FindMonster rebuilds
 * the monsterDropList report that OnGUI shows in a scroll view. In dungeon mode, SimulateDungeon
 * reads the canvas inputs through GetInputValue, rolls battles, drops and treasures with the
 * weighted-walk helpers, keeps running totals across rounds, and writes a per-round log and a
 * final summary to two Text fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All of its state lives in instance fields. The lookup report, the parsed dungeon inputs and the
/// manager references are shared between the GUI callbacks and the simulation helpers.
/// </summary>
public class Simulation_MonsterDrop : MonoBehaviour
{
	/// <summary>
	/// Selects the mode. dungeon shows the canvas and hides the OnGUI panel. Every other value uses
	/// the OnGUI panel, and FindMonster branches on it to decide what the typed id means.
	/// </summary>
	public Simulation_MonsterDrop.checkType type;

	private Game_System_Manager gameSystemManager;

	private CharacterManager character_manager;

	private TreasureManager treasure_manager;

	private ConditionManager condition_manager;

	private CraftManager craft_manager;

	private DungeonManager dungeon_manager;

	private MonsterGroupManager monsterGroup_manager;

	private Atlas_ItemIcon_Controller atlas_controller;

	/// <summary>
	/// Text typed into the OnGUI id field. It is read as a monster id or a treasure id, or for the
	/// item, sphere, food and refine modes as an item id whose last two characters are a level
	/// suffix that FindMonster replaces.
	/// </summary>
	private string monsterId;

	/// <summary>
	/// Report text that FindMonster rebuilds from empty on each lookup and that OnGUI displays
	/// every frame.
	/// </summary>
	private string monsterDropList;

	/// <summary>
	/// Shown in the read-only Name box. For treasure lookups it holds the treasure type instead of
	/// a name.
	/// </summary>
	private string monsterName;

	/// <summary>
	/// Shown in the read-only Level box. For treasure lookups it holds the treasure value instead
	/// of a level.
	/// </summary>
	private string monsterLv;

	/// <summary>
	/// Set only by CheckCreateResource. Until then OnGUI draws nothing, so no lookup can run
	/// against managers whose data is not built yet.
	/// </summary>
	private bool isFinishCreateResource;

	private GUIStyle textStyle;

	/// <summary>
	/// Kept as a field because immediate-mode GUI keeps no state between frames. The scroll view
	/// returns the new position each frame and it must be stored back.
	/// </summary>
	private Vector2 scrollPosition;

	/// <summary>
	/// Holds all of the dungeon input fields and toggles. Start hides it, and CheckCreateResource
	/// shows it only in dungeon mode.
	/// </summary>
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

	/// <summary>
	/// GetInputValue reads the name of the first active toggle. A name equal to Day_Toggle means
	/// day, and any other name means night.
	/// </summary>
	public ToggleGroup dayOrNightToggleGroup;

	/// <summary>
	/// GetInputValue reads the name of the first active toggle. Normal_Toggle means normal mode,
	/// and any other name means hard.
	/// </summary>
	public ToggleGroup normalOrHardToggleGroupl;

	public Toggle playMinigameToggle;

	public Toggle fightSpecialbossToggle;

	/// <summary>
	/// Receives the per-round battle and treasure log. It is left empty apart from errors when more
	/// than ten plays are requested.
	/// </summary>
	public Text progressText;

	/// <summary>
	/// Receives the aggregated report built after all plays finish.
	/// </summary>
	public Text summaryText;

	/// <summary>
	/// The fields from here down are overwritten by GetInputValue at the start of every
	/// SimulateDungeon call. Nothing else writes them.
	/// </summary>
	private string dungeonId;

	/// <summary>
	/// The typed stage id with two digits appended by GetInputValue: the mode digit, then the
	/// day/night digit.
	/// </summary>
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

	/// <summary>
	/// Number of picks from the boss treasure per play. GetInputValue caps it at 4 and falls back
	/// to 1 when the input does not parse.
	/// </summary>
	private int selectBossTreasureAmount;

	/// <summary>
	/// Number of stage chests opened per play. Each chest yields one item.
	/// </summary>
	private int selectStageTreasureAmount;

	/// <summary>
	/// Number of normal-group battles rolled per play, before the single boss battle.
	/// </summary>
	private int avgBattlePerStage;

	/// <summary>
	/// These three weights decide how often common, uncommon and rare chests are chosen. A weight
	/// counts only when the stage has a chest with that value.
	/// </summary>
	private int bronzeTreasureWeight;

	private int silverTreasureWeight;

	private int goldTreasureWeight;

	/// <summary>
	/// Number of mini games played per play. It is used only when the mini game toggle is on.
	/// </summary>
	private int avgPlayMiniGamePerStage;

	/// <summary>
	/// Number of reward items drawn from each mini game play, capped at 4.
	/// </summary>
	private int avgWinMiniGamePerPlay;

	/// <summary>
	/// Relative chances of a mining versus a fishing mini game. Each one counts only when the stage
	/// has that mini game.
	/// </summary>
	private int miningWeight;

	private int fishingWeight;

	/// <summary>
	/// Number of simulated plays. Values above 10 suppress the progress log. Values from 2 to 10
	/// add round headers.
	/// </summary>
	private int repeatPlayTime;

	/// <summary>
	/// Awake runs before any Start, so the language is fixed before resource creation and the
	/// localization calls in the reports.
	/// </summary>
	private void Awake()
	{
		Localization.language = "ENGLISH";
	}

	private void Start()
	{
		// Every manager is fetched from the object named Game_System_Manager. The system manager
		// must sit on that object itself, while the others may sit on it or on its children.
		gameSystemManager = GameObject.Find("Game_System_Manager").GetComponent<Game_System_Manager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		treasure_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<TreasureManager>();
		condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
		craft_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CraftManager>();
		dungeon_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
		monsterGroup_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>();
		// The icon atlas controller must be on this same GameObject. Every item lookup in the
		// reports and the simulation goes through it.
		atlas_controller = GetComponent<Atlas_ItemIcon_Controller>();
		monsterId = string.Empty;
		monsterName = string.Empty;
		monsterLv = string.Empty;
		monsterDropList = string.Empty;
		scrollPosition = default(Vector2);
		// The canvas stays hidden until the data exists, so the simulation button cannot run on
		// empty manager lists.
		dungeonSimulationCanvas.gameObject.SetActive(false);
		// Resource creation runs as a coroutine owned by this component. The second coroutine then
		// polls for its completion flag.
		StartCoroutine(gameSystemManager.Create_Resource());
		StartCoroutine(CheckCreateResource());
	}

	/// <summary>
	/// Bridges the asynchronous resource load to the UI. It waits for the system manager's flag,
	/// then unlocks OnGUI and shows the canvas when in dungeon mode.
	/// </summary>
	private IEnumerator CheckCreateResource()
	{
		// WaitUntil re-checks the predicate once per frame, so this resumes on the first frame
		// after the flag becomes true.
		yield return new WaitUntil(() => gameSystemManager.isFinishCreateResource);
		isFinishCreateResource = true;
		dungeonSimulationCanvas.gameObject.SetActive(type == Simulation_MonsterDrop.checkType.dungeon);
	}

	/// <summary>
	/// Unity can call this several times per frame. Every control is redrawn from the fields each
	/// time, and only the id box and the scroll position are written back.
	/// </summary>
	private void OnGUI()
	{
		if (isFinishCreateResource && type != Simulation_MonsterDrop.checkType.dungeon)
		{
			// GUI.TextField returns the edited text. Assigning it back is what makes typing stick
			// between frames.
			monsterId = GUI.TextField(new Rect(660f, 15f, 100f, 20f), monsterId);
			if (GUI.Button(new Rect(450f, 10f, 200f, 30f), "Find Monster"))
			{
				FindMonster();
			}
			GUI.Label(new Rect(10f, 10f, 50f, 20f), "Name");
			// The returned text is discarded, so edits here are undone on the next frame and the
			// box acts as a display only.
			GUI.TextField(new Rect(60f, 10f, 200f, 20f), monsterName);
			GUI.Label(new Rect(10f, 40f, 50f, 20f), "Level");
			GUI.TextField(new Rect(60f, 40f, 200f, 20f), monsterLv);
			GUI.Label(new Rect(10f, 70f, 50f, 20f), "Item drop list");
			// An empty box drawn at the same rectangle as the scroll area gives the list a framed
			// background.
			GUI.TextField(new Rect(10f, 100f, 600f, 500f), string.Empty);
			// The area and the scroll view must be closed in reverse order with the End calls
			// below, or GUILayout reports mismatched groups.
			GUILayout.BeginArea(new Rect(10f, 100f, 600f, 500f));
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, new GUILayoutOption[]
			{
				GUILayout.Width(600f),
				GUILayout.Height(500f)
			});
			// The report is drawn with the Label style. Its returned text is ignored, so the
			// report cannot be changed from the screen.
			GUILayout.TextField(monsterDropList, "Label", new GUILayoutOption[0]);
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Resets the report, then fills it according to type. Monster and treasure modes list weighted
	/// drops with percentages. The item, sphere and food modes list each level of an item. Refine
	/// mode follows each level to the craft recipe tied to owning it.
	/// </summary>
	private void FindMonster()
	{
		monsterDropList = string.Empty;
		if (type == Simulation_MonsterDrop.checkType.monster)
		{
			// Exact string match on the id. A miss clears the name and level and shows Not
			// Found!!.
			MonsterCharacter monsterCharacter = character_manager._monsterList.Find((MonsterCharacter x) => x._id.Equals(monsterId));
			if (monsterCharacter != null)
			{
				monsterName = monsterCharacter._name;
				monsterLv = monsterCharacter._lv;
				// The percent column divides each weight by this total. With weights 30 and 70 the
				// total is 100, so the first line shows 30%. If every weight is 0, the float
				// division prints NaN instead of throwing.
				float dropWeightTotal = SumWeight(monsterCharacter);
				for (int i = 0; i < monsterCharacter._dropItemList.Count; i++)
				{
					Item droppedItem = atlas_controller.Get_ItemWithItemId(monsterCharacter._dropItemList[i]._item_id);
					monsterDropList = monsterDropList + "Item ID = " + monsterCharacter._dropItemList[i]._item_id + "\tItemname = " + GameWordingUtility.Get_ItemLocalize(droppedItem._name, droppedItem._lv) + "\nAmount = " + monsterCharacter._dropItemList[i]._amount + "\tWeight = " + monsterCharacter._dropItemList[i]._percent + " \tPercent = " + float.Parse(monsterCharacter._dropItemList[i]._percent) / dropWeightTotal * 100f + "%\n\n";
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
				// Treasures have no name or level, so the two boxes show the treasure type and
				// value.
				monsterName = treasure._type;
				monsterLv = treasure._value;
				// The total includes the gold weight, the gem weight and every item weight. With
				// gold 50, gem 10 and items 20 and 20, the total is 100 and gold shows 50%.
				float treasureWeightTotal = SumTreasureWeight(treasure);
				monsterDropList = string.Concat(new object[]
				{
					"Treasure Drop =>\nGold = ",
					treasure._gold,
					"\t\tWeight = ",
					treasure._gold_weight,
					"\t\tPercent = ",
					float.Parse(treasure._gold_weight) / treasureWeightTotal * 100f,
					"%\nDiamond = ",
					treasure._gem,
					"\tWeight = ",
					treasure._gem_weight,
					"\t\tPercent = ",
					float.Parse(treasure._gem_weight) / treasureWeightTotal * 100f,
					"%\n\n"
				});
				for (int j = 0; j < treasure._item_id.Count; j++)
				{
					Item treasureItem = atlas_controller.Get_ItemWithItemId(treasure._item_id[j]);
					// Item weights and amounts are already numeric lists read in parallel by index
					// j, while the gold and gem weights are strings that must be parsed.
					monsterDropList = monsterDropList + "Item ID = " + treasure._item_id[j] + "\tItemname = " + GameWordingUtility.Get_ItemLocalize(treasureItem._name, treasureItem._lv) + "\nAmount = " + treasure._item_amount[j] + "\tWeight = " + treasure._item_weight[j] + " \tPercent = " + treasure._item_weight[j] / treasureWeightTotal * 100f + "%\n\n";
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
			// Drops the two-character level suffix so any level can be rebuilt. For example, ABC05
			// becomes ABC. The id needs at least two characters or Substring throws.
			string baseItemId = monsterId.Substring(0, monsterId.Length - 2);
			// Level ranges are inclusive. Items go from 00 to 15, spheres from 01 to 06, and food
			// checks only 00.
			int firstLevel = 0;
			int lastLevel = 15;
			if (type == Simulation_MonsterDrop.checkType.sphere)
			{
				firstLevel = 1;
				lastLevel = 6;
			}
			else if (type == Simulation_MonsterDrop.checkType.food)
			{
				firstLevel = 0;
				lastLevel = 0;
			}
			for (int level = firstLevel; level <= lastLevel; level++)
			{
				Item levelItem;
				// Levels under 10 are zero-padded, so the suffix is always two digits: 3 becomes
				// 03 and 12 stays 12.
				if (level < 10)
				{
					levelItem = atlas_controller.Get_ItemWithItemId(baseItemId + "0" + level);
				}
				else
				{
					levelItem = atlas_controller.Get_ItemWithItemId(baseItemId + level);
				}
				// The first missing level ends the listing through the break below, so a gap hides
				// every higher level.
				if (levelItem != null)
				{
					monsterDropList = monsterDropList + GameWordingUtility.Get_ItemLocalize(levelItem._name, levelItem._lv) + "\n";
					monsterDropList = monsterDropList + "Type = " + levelItem._type + "\tRarity = " + levelItem._rarity + "\n";
					monsterDropList = monsterDropList + "Require Level = " + condition_manager.Get_RequireLevelOfItem(levelItem._conditionList) + "\tClass = " + levelItem._subType + "\n";
					monsterDropList = monsterDropList + "Ability Sphere Slot = " + levelItem._sphere_flag + "\n";
					monsterDropList += "Status List\n";
					// Each stat comes back as one comma-separated string. Index 1 is the stat key,
					// which Get_MainStatName trims, and index 2 is the value.
					string firstMainStat = atlas_controller.GetEquipmentStat(levelItem._statusEffectList, 1, levelItem._type, levelItem._subType);
					string secondMainStat = atlas_controller.GetEquipmentStat(levelItem._statusEffectList, 2, levelItem._type, levelItem._subType);
					// The second main stat is split and printed only inside this branch, so it is
					// read whenever the first one is non-empty.
					if (firstMainStat != string.Empty)
					{
						monsterDropList += "Main Stat\n";
						string[] firstStatParts = firstMainStat.Split(new char[]
						{
							','
						});
						string firstStatName = this.Get_MainStatName(firstStatParts[1]);
						// The tab count keeps the Value column aligned: names over 10 characters
						// get one tab and shorter names get two.
						if (firstStatName.Length > 10)
						{
							monsterDropList = monsterDropList + "Name = " + firstStatName + "\tValue = " + firstStatParts[2];
						}
						else
						{
							monsterDropList = monsterDropList + "Name = " + firstStatName + "\t\tValue = " + firstStatParts[2];
						}
						monsterDropList += "\n";
						string[] secondStatParts = secondMainStat.Split(new char[]
						{
							','
						});
						string secondStatName = this.Get_MainStatName(secondStatParts[1]);
						if (secondStatName.Length > 10)
						{
							monsterDropList = monsterDropList + "Name = " + secondStatName + "\tValue = " + secondStatParts[2];
						}
						else
						{
							monsterDropList = monsterDropList + "Name = " + secondStatName + "\t\tValue = " + secondStatParts[2];
						}
					}
					else
					{
						// An empty first stat prints only the heading, and the Special Stat
						// heading follows right after it.
						monsterDropList += "Main Stat";
					}
					monsterDropList += "\nSpecial Stat\n";
					List<string> equipmentSpecialStatList = atlas_controller.GetEquipmentSpecialStatList(levelItem._statusEffectList, levelItem._type, levelItem._subType);
					for (int specialStatIndex = 0; specialStatIndex < equipmentSpecialStatList.Count; specialStatIndex++)
					{
						string[] specialStatParts = equipmentSpecialStatList[specialStatIndex].Split(new char[]
						{
							','
						});
						string specialStatName = this.Get_MainStatName(specialStatParts[1]);
						if (specialStatName.Length > 10)
						{
							this.monsterDropList = this.monsterDropList + "Name = " + specialStatName + "\t";
						}
						else
						{
							this.monsterDropList = this.monsterDropList + "Name = " + specialStatName + "\t\t";
						}
						// Special stats also print index 0 of the split string as their Type.
						this.monsterDropList = this.monsterDropList + "Type = " + specialStatParts[0] + "\t\tValue = " + specialStatParts[2];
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
			// Walks levels 00 to 15 with the same suffix rule. For each level it finds the
			// own_item condition group for that item with amount 1 and op_and, then the craft item
			// tied to that group, and prints the craft result and its materials. Any broken link
			// appends a message and stops the walk.
			string baseItemId = monsterId.Substring(0, monsterId.Length - 2);
			for (int level = 0; level < 16; level++)
			{
				Item levelItem;
				if (level < 10)
				{
					levelItem = atlas_controller.Get_ItemWithItemId(baseItemId + "0" + level);
				}
				else
				{
					levelItem = atlas_controller.Get_ItemWithItemId(baseItemId + level);
				}
				if (levelItem != null)
				{
					ConditionGroup ownItemConditionGroup = condition_manager.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", levelItem._id, "1", "op_and");
					// Stays null when no condition group exists. That branch reports the missing
					// group and breaks before the variable is used.
					CraftItem craftItem = null;
					if (ownItemConditionGroup != null)
					{
						craftItem = craft_manager.GetCraftItemByConditionGroupId(ownItemConditionGroup._id);
						if (craftItem != null)
						{
							Item craftedItem = atlas_controller.Get_ItemWithItemId(craftItem._result_item_id);
							monsterDropList = monsterDropList + GameWordingUtility.Get_ItemLocalize(craftedItem._name, craftedItem._lv) + "\n";
							monsterDropList = monsterDropList + "Type = " + craftedItem._type + "\tRarity = " + craftedItem._rarity + "\n";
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
							List<Condition> craftMaterials = condition_manager.Get_CraftMaterialByConditionGroupList(craftItem.craft_condition_list, false);
							for (int materialIndex = 0; materialIndex < craftMaterials.Count; materialIndex++)
							{
								Item materialItem = atlas_controller.Get_ItemWithItemId(craftMaterials[materialIndex]._value);
								string materialName = GameWordingUtility.Get_ItemLocalize(materialItem._name, materialItem._lv);
								// Tabs align the amount column. Names over 20 characters, or any
								// name containing omega in any case, get one tab. Names of 10 to
								// 20 characters get two, and names of 9 or fewer get three.
								if (materialName.Length > 20 || materialName.ToLower().Contains("omega"))
								{
									monsterDropList = monsterDropList + materialName + "\tx" + craftMaterials[materialIndex]._amount + "\n";
								}
								else if (materialName.Length > 9)
								{
									monsterDropList = monsterDropList + materialName + "\t\tx" + craftMaterials[materialIndex]._amount + "\n";
								}
								else
								{
									monsterDropList = monsterDropList + materialName + "\t\t\tx" + craftMaterials[materialIndex]._amount + "\n";
								}
							}
							monsterDropList += "\n";
						}
						else
						{
							monsterDropList = monsterDropList + "\n Not have Craft Item -> Not found item = " + levelItem._id + " in material list\n";
							monsterDropList += "Not have conditionGroupId in craftConditionList\n";
							break;
						}
					}
					else
					{
						monsterDropList = monsterDropList + "\n Not have conditionGroupId = own_item -> itemId = " + levelItem._id + "\n";
						break;
					}
				}
				else
				{
					// Rebuilds the missing id with the same zero-padding used for the lookup, so
					// the message shows the exact id that failed.
					monsterDropList = monsterDropList + "\n Not have itemId = " + (level < 10 ? baseItemId + "0" + level : baseItemId + level) + "\n";
					break;
				}
				// Reached only when a level was printed, because every failure path breaks out
				// first.
				monsterDropList += "\n";
			}
		}
	}

	/// <summary>
	/// Parses each drop weight string as a float, so a non-numeric weight throws a FormatException.
	/// The result feeds only the lookup percentages.
	/// </summary>
	private float SumWeight(MonsterCharacter monster)
	{
		float weightTotal = 0f;
		for (int i = 0; i < monster._dropItemList.Count; i++)
		{
			weightTotal += float.Parse(monster._dropItemList[i]._percent);
		}
		return weightTotal;
	}

	/// <summary>
	/// Adds the same three parts as SumWeightInTreasure, which the simulation uses, so the lookup
	/// percentages match the simulated draw odds.
	/// </summary>
	private float SumTreasureWeight(Treasure chest)
	{
		float weightTotal = 0f;
		for (int i = 0; i < chest._item_weight.Count; i++)
		{
			weightTotal += chest._item_weight[i];
		}
		weightTotal += float.Parse(chest._gold_weight);
		return weightTotal + float.Parse(chest._gem_weight);
	}

	/// <summary>
	/// Returns the text before the first underscore, or the whole string when there is none. For
	/// example, abc_def gives abc.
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

	/// <summary>
	/// Runs repeatedly and independently in one call. Inputs are parsed once, the stage's group
	/// weights and treasures are gathered once, and then each play rolls battles, a boss, and
	/// treasure picks into accumulators. The summary is built from those accumulators at the end.
	/// </summary>
	public void SimulateDungeon()
	{
		this.GetInputValue();
		// These dictionaries map monster or item ids to counts. They persist across all plays, so
		// the summary reports totals rather than per-play values.
		Dictionary<string, int> monsterFightCounts = new Dictionary<string, int>();
		Dictionary<string, int> monsterDropItems = new Dictionary<string, int>();
		Dictionary<string, int> bossFightCounts = new Dictionary<string, int>();
		Dictionary<string, int> bossDropItems = new Dictionary<string, int>();
		Dictionary<string, int> bossTreasureItems = new Dictionary<string, int>();
		Dictionary<string, int> stageTreasureItems = new Dictionary<string, int>();
		Dictionary<string, int> minigameTreasureItems = new Dictionary<string, int>();
		// Monster gold from normal and boss fights both go into dropGoldTotal. Item sell values
		// are split by source.
		int dropGoldTotal = 0;
		int monsterItemSellTotal = 0;
		int bossItemSellTotal = 0;
		int bossTreasureSellTotal = 0;
		int stageTreasureSellTotal = 0;
		int minigameTreasureSellTotal = 0;
		this.progressText.text = string.Empty;
		this.summaryText.text = string.Empty;
		// The dungeon must match first, and then the stage is searched only inside it using the
		// suffixed stage id. Either miss writes an error to both texts and returns before any
		// rolls.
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
		// Keys are monster group ids and values are summed weights. Special boss groups are
		// included only when the toggle is on.
		Dictionary<string, int> normalGroupWeights = new Dictionary<string, int>();
		Dictionary<string, int> bossGroupWeights = new Dictionary<string, int>();
		this.Find_MonsterGroupInSubstageList(stage._sub_stage_list, ref normalGroupWeights, ref bossGroupWeights);
		List<Treasure> stageTreasures = new List<Treasure>();
		List<Treasure> bossTreasures = new List<Treasure>();
		List<Treasure> minigameTreasures = new List<Treasure>();
		this.Find_TreasureInStage(stage, ref stageTreasures, ref bossTreasures, ref minigameTreasures);
		// One iteration is one play of the stage.
		for (int i = 0; i < this.repeatPlayTime; i++)
		{
			if (this.repeatPlayTime > 1 && this.repeatPlayTime <= 10)
			{
				this.progressText.text += string.Concat(new object[]
				{
					"||===== Play Round ",
					i + 1,
					"=====||\n"
				});
			}
			// Counts how many times each group was rolled this play. SimulateFight repeats a group
			// once per count.
			Dictionary<string, int> roundMonsterGroups = new Dictionary<string, int>();
			// Totals are taken from the weights gathered once before the loop;
			// Random.Range(int,int) excludes the upper bound, so rolls run from 1 to total and
			// with the "<= 0" walk each group gets as many slots as its weight.
			int normalWeightTotal = normalGroupWeights.Sum((KeyValuePair<string, int> x) => x.Value);
			int bossWeightTotal = bossGroupWeights.Sum((KeyValuePair<string, int> x) => x.Value);
			for (int j = 0; j < this.avgBattlePerStage; j++)
			{
				// With a total of zero, the roll is 0, which selects the first key, or an
				// empty key when no monster groups were found.
				int weight = UnityEngine.Random.Range(Mathf.Min(1, normalWeightTotal), normalWeightTotal + 1);
				string monsterGroupId = this.FindKeyFromDictionaryWithWeight(normalGroupWeights, weight);
				if (roundMonsterGroups.ContainsKey(monsterGroupId))
				{
					roundMonsterGroups[monsterGroupId]++;
				}
				else
				{
					roundMonsterGroups.Add(monsterGroupId, 1);
				}
			}
			// Exactly one boss group is rolled per play, using the same weighted walk as the
			// normal battles.
			int bossWeight = UnityEngine.Random.Range(Mathf.Min(1, bossWeightTotal), bossWeightTotal + 1);
			string bossGroupId = this.FindKeyFromDictionaryWithWeight(bossGroupWeights, bossWeight);
			// Wrapping the boss in a one-entry dictionary lets SimulateFight handle it like the
			// normal groups, and lets SimulatePickBossTreasure read its id as the first key.
			Dictionary<string, int> roundBossGroup = new Dictionary<string, int>
			{
				{
					bossGroupId,
					1
				}
			};
			// Normal battles are logged before the boss battle. The boss result must exist before
			// the boss treasure pick, which reads the boss group type.
			string fightLog = this.SimulateFight(roundMonsterGroups, ref monsterFightCounts, ref monsterDropItems, ref dropGoldTotal, ref monsterItemSellTotal, false);
			fightLog += this.SimulateFight(roundBossGroup, ref bossFightCounts, ref bossDropItems, ref dropGoldTotal, ref bossItemSellTotal, true);
			if (this.repeatPlayTime <= 10)
			{
				this.progressText.text += fightLog;
			}
			// Treasure order per play is boss treasure, then stage chests with one item each, then
			// mini games with avgWinMiniGamePerPlay items each.
			string treasureLog = this.SimulatePickBossTreasure(bossTreasures, roundBossGroup, ref bossTreasureItems, ref bossTreasureSellTotal);
			treasureLog += this.SimulatePickStageTreasure(stageTreasures, ref stageTreasureItems, this.selectStageTreasureAmount, ref stageTreasureSellTotal, 1, false);
			if (this.isPlayMiniGame)
			{
				treasureLog += this.SimulatePickStageTreasure(minigameTreasures, ref minigameTreasureItems, this.avgPlayMiniGamePerStage, ref minigameTreasureSellTotal, this.avgWinMiniGamePerPlay, true);
			}
			if (this.repeatPlayTime <= 10)
			{
				this.progressText.text += treasureLog;
			}
			if (this.repeatPlayTime > 1 && this.repeatPlayTime <= 10)
			{
				this.progressText.text += "||===================================||\n\n";
			}
		}
		// The headline totals come first, then fight and drop lists for monsters and bosses, then
		// the treasure lists. The mini game list is added only when the toggle is on.
		string summary = this.SummaryPreview(monsterFightCounts, monsterDropItems, bossFightCounts, bossDropItems, bossTreasureItems, stageTreasureItems, minigameTreasureItems, dropGoldTotal, monsterItemSellTotal, bossItemSellTotal, bossTreasureSellTotal, stageTreasureSellTotal, minigameTreasureSellTotal);
		summary += this.SummaryFightReview(monsterFightCounts, monsterDropItems, false);
		summary += this.SummaryFightReview(bossFightCounts, bossDropItems, true);
		summary += this.SummaryTreasureReview(bossTreasureItems, 0);
		summary += this.SummaryTreasureReview(stageTreasureItems, 1);
		if (this.isPlayMiniGame)
		{
			summary += this.SummaryTreasureReview(minigameTreasureItems, 2);
		}
		this.summaryText.text = summary;
	}

	/// <summary>
	/// Item types are the number of distinct keys, and amounts are the sums of values. Gold and
	/// diamond picks from treasures count as item types but add nothing to the money lines, which
	/// cover only monster gold and item sell values.
	/// </summary>
	private string SummaryPreview(Dictionary<string, int> monsterList, Dictionary<string, int> itemList, Dictionary<string, int> bossList, Dictionary<string, int> bossItemList, Dictionary<string, int> bossTreasureItemList, Dictionary<string, int> stageTreasureItemList, Dictionary<string, int> minigameTreasureItemList, int sumMoneyDropGoldAmount, int sumSellMonsterItemAmount, int sumSellBossItemAmount, int sumSellBossTreasureAmount, int sumSellStageTreasureAmount, int sumSellMinigameTreasureAmount)
	{
		string summary = "<===== Fighting Summary =====>\n";
		int monsterWinCount = monsterList.Sum((KeyValuePair<string, int> x) => x.Value);
		int bossWinCount = bossList.Sum((KeyValuePair<string, int> x) => x.Value);
		int monsterItemAmount = itemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int bossItemAmount = bossItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int bossTreasureItemAmount = bossTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int stageTreasureItemAmount = stageTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		int minigameItemAmount = minigameTreasureItemList.Sum((KeyValuePair<string, int> x) => x.Value);
		summary += "Win " + monsterWinCount + " Monsters\n";
		summary += "Get " + itemList.Count + " items types (" + monsterItemAmount + ") from monster\n\n";
		summary += "Win " + bossWinCount + " Boss\n";
		summary += "Get " + bossItemList.Count + " items types (" + bossItemAmount + ") from boss\n";
		summary += "Get " + bossTreasureItemList.Count + " items type (" + bossTreasureItemAmount + ") from boss treasure\n\n";
		summary += "Get " + stageTreasureItemList.Count + " items types (" + stageTreasureItemAmount + ") from stage treasure\n";
		summary += "Get " + minigameTreasureItemList.Count + " items types (" + minigameItemAmount + ") from mini game reward\n\n";
		summary += "Get Money from fight monster " + sumMoneyDropGoldAmount + "\n";
		summary += "Get Money from sell monster item drop " + sumSellMonsterItemAmount + "\n";
		summary += "Get Money from sell boss item drop " + sumSellBossItemAmount + "\n";
		summary += "Get Money from sell boss treasure item " + sumSellBossTreasureAmount + "\n";
		summary += "Get Money from sell stage treasure item " + sumSellStageTreasureAmount + "\n";
		summary += "Get Money from sell minigame treasure item " + sumSellMinigameTreasureAmount + "\n";
		summary += string.Concat(new object[]
		{
			"Get All Money ",
			sumMoneyDropGoldAmount + sumSellMonsterItemAmount + sumSellBossItemAmount + sumSellBossTreasureAmount + sumSellStageTreasureAmount + sumSellMinigameTreasureAmount,
			"\n"
		});
		return summary + "<===================================>\n\n";
	}

	/// <summary>
	/// The int picks the heading: 0 for boss treasure, 1 for stage treasure, 2 for mini game
	/// rewards. Any other value prints no heading.
	/// </summary>
	private string SummaryTreasureReview(Dictionary<string, int> treasureItemList, int treasureType)
	{
		string review = string.Empty;
		switch (treasureType)
		{
		case 0:
			review += "//=== Boss Treasure Item List ===//\n";
			break;
		case 1:
			review += "//=== Stage Treasure Item List ===//\n";
			break;
		case 2:
			review += "//=== Mini Game Reward Item List ===//\n";
			break;
		}
		List<string> itemIds = treasureItemList.Keys.ToList<string>();
		itemIds.Sort();
		for (int i = 0; i < itemIds.Count; i++)
		{
			// Gold and diamond are not catalog items, so they are printed without an item lookup
			// or a price.
			if (itemIds[i] == "gold" || itemIds[i] == "diamond")
			{
				review = review + "Get \t" + itemIds[i] + " x" + treasureItemList[itemIds[i]] + "\n";
				continue;
			}
			Item item = this.atlas_controller.Get_ItemWithItemId(itemIds[i]);
			// The sell price is a quarter of the catalog gold price times the total amount. A
			// price of 100 with 3 units gives 75. Mathf.RoundToInt rounds halves to even, so 2.5
			// becomes 2.
			int sellPrice = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * treasureItemList[itemIds[i]]);
			review = string.Concat(new object[]
			{
				review,
				"Get \t",
				GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
				" (",
				item._id,
				") x",
				treasureItemList[itemIds[i]],
				"\t Price = ",
				sellPrice,
				"\n"
			});
		}
		return review + "//===================================//\n\n";
	}

	/// <summary>
	/// Prints the fight counts per monster and the gold they earned, then the collected drops with
	/// a sell price recomputed from the total amount of each item.
	/// </summary>
	private string SummaryFightReview(Dictionary<string, int> monsterList, Dictionary<string, int> itemList, bool isBoss = false)
	{
		string review = string.Empty;
		if (isBoss)
		{
			review += "//=== Fight Boss List ===//\n";
		}
		else
		{
			review += "//=== Fight Monster List ===//\n";
		}
		List<string> monsterListKey = monsterList.Keys.ToList<string>();
		monsterListKey.Sort();
		{
			for (int monsterIndex = 0; monsterIndex < monsterListKey.Count; monsterIndex = monsterIndex + 1)
			{
				// Each key is a monster id recorded by SimulateFight, so the monster is looked up
				// again to get its name, level and gold.
				MonsterCharacter monsterCharacter = this.character_manager._monsterList.Find((MonsterCharacter x) => x._id == monsterListKey[monsterIndex]);
				int goldPerFight = int.Parse(monsterCharacter._gold);
				review = string.Concat(new object[]
				{
					review,
					monsterList[monsterListKey[monsterIndex]],
					" times fight with \t",
					GameWordingUtility.Get_NormalLocalize(monsterCharacter._name),
					" (",
					monsterCharacter._id,
					") \t LV.",
					monsterCharacter._lv,
					"\t Get Gold ",
					goldPerFight * monsterList[monsterListKey[monsterIndex]],
					"\n"
				});
			}
			review += "//===================================//\n\n";
			if (isBoss)
			{
				review += "//=== Boss Drop Item List ===//\n";
			}
			else
			{
				review += "//=== Monster Drop Item List ===//\n";
			}
			List<string> itemIds = itemList.Keys.ToList<string>();
			itemIds.Sort();
			for (int i = 0; i < itemIds.Count; i++)
			{
				Item item = this.atlas_controller.Get_ItemWithItemId(itemIds[i]);
				// This is computed from the summed amount, so it can differ from the per-drop
				// rounded prices added in SimulateFight. Two single drops priced 10 each round to
				// 2 twice, giving 4, while the total of 2 gives 5 here.
				int sellPrice = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * itemList[itemIds[i]]);
				review = string.Concat(new object[]
				{
					review,
					"Get \t",
					GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
					" (",
					item._id,
					") x",
					itemList[itemIds[i]],
					"\t Price = ",
					sellPrice,
					"\n"
				});
			}
		}
		return review + "//===================================//\n\n";
	}

	/// <summary>
	/// For every group key it fights the group as many times as the value says. Each fight counts
	/// every monster in the group, adds its gold, and rolls one drop from that monster's weighted
	/// list. Counts, amounts and money go into the caller's accumulators through ref.
	/// </summary>
	private string SimulateFight(Dictionary<string, int> fightMonsterGroupList, ref Dictionary<string, int> fightMonsterList, ref Dictionary<string, int> dropItemList, ref int dropMoney, ref int sellItemMoney, bool isBoss = false)
	{
		string fightLog = string.Empty;
		// Numbering continues across all groups in one call, so the rounds read 1, 2, 3 no matter
		// which group was rolled.
		int battleRound = 1;
		using (Dictionary<string, int>.Enumerator enumerator = fightMonsterGroupList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, int> tempData = enumerator.Current;
				for (int i = 0; i < tempData.Value; i++)
				{
					if (isBoss)
					{
						fightLog = fightLog + "//=== Battle Final Round  (" + tempData.Key + ") ===//\n";
					}
					else
					{
						fightLog += string.Concat(new object[]
						{
							"//=== Battle Round ",
							battleRound,
							" (",
							tempData.Key,
							") ===//\n"
						});
					}
					MonsterGroup findMonsterGroup = this.monsterGroup_manager._list.Find((MonsterGroup x) => x._id == tempData.Key);
					// An empty key, rolled when the stage has no group of this kind, fights nothing.
					if (findMonsterGroup != null)
					{
						int countMonsterFight = 0;
						while (countMonsterFight < findMonsterGroup._monsterIdList.Count)
						{
							// Each monster id in a group is counted once per fight, so a group
							// listing the same id twice adds two fights for it.
							if (fightMonsterList.ContainsKey(findMonsterGroup._monsterIdList[countMonsterFight]))
							{
								fightMonsterList[findMonsterGroup._monsterIdList[countMonsterFight]]++;
							}
							else
							{
								fightMonsterList.Add(findMonsterGroup._monsterIdList[countMonsterFight], 1);
							}
							MonsterCharacter monsterCharacter = this.character_manager._monsterList.Find((MonsterCharacter x) => x._id == findMonsterGroup._monsterIdList[countMonsterFight]);
							int monsterGold = int.Parse(monsterCharacter._gold);
							fightLog += string.Concat(new object[]
							{
								"Fight \t",
								GameWordingUtility.Get_NormalLocalize(monsterCharacter._name),
								" (",
								monsterCharacter._id,
								") \t",
								"Get Gold ",
								monsterGold,
								"\n"
							});
							// The float roll runs from 0 to the monster's total drop weight, and
							// the subtractive walk picks the entry whose range it falls in.
							float weight = UnityEngine.Random.Range(0f, this.SumWeightInDropItemList(monsterCharacter._dropItemList));
							DropItem rolledDrop = this.FindDropItemFromDropListWithWeight(monsterCharacter._dropItemList, weight);
							dropMoney += monsterGold;
							// A null result or the item id 0 means no drop. The monster's gold has
							// already been added above either way.
							if (rolledDrop == null || rolledDrop._item_id == "0")
							{
								fightLog += "No Drop \n";
							}
							else
							{
								Item item = this.atlas_controller.Get_ItemWithItemId(rolledDrop._item_id);
								// The price is a quarter of the catalog price times this drop's
								// amount, rounded for each drop before it is added to the running
								// total.
								int sellPrice = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * int.Parse(rolledDrop._amount));
								sellItemMoney += sellPrice;
								if (dropItemList.ContainsKey(rolledDrop._item_id))
								{
									dropItemList[rolledDrop._item_id] += int.Parse(rolledDrop._amount);
								}
								else
								{
									dropItemList.Add(rolledDrop._item_id, int.Parse(rolledDrop._amount));
								}
								fightLog += string.Concat(new object[]
								{
									"Drop \t",
									GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
									" (",
									item._id,
									") x",
									rolledDrop._amount,
									"\t Price = ",
									sellPrice,
									"\n"
								});
							}
							// A blank line separates monsters within one group fight, with none
							// after the last.
							if (countMonsterFight < findMonsterGroup._monsterIdList.Count - 1)
							{
								fightLog += "\n";
							}
							countMonsterFight++;
						}
					}
					fightLog += "//===================================//\n\n";
					battleRound++;
				}
			}
			return fightLog;
		}
	}

	/// <summary>
	/// Turns the play's boss into a treasure type. A boss group uses boss_treasure and a
	/// special_boss group uses special_boss. The first stage treasure of that type is then picked
	/// selectBossTreasureAmount times.
	/// </summary>
	private string SimulatePickBossTreasure(List<Treasure> treasureList, Dictionary<string, int> fightBossGroupList, ref Dictionary<string, int> treasureItemList, ref int sellItemGoldAmount)
	{
		string selectTreasureType = string.Empty;
		// The boss group is the single key of the one-entry boss dictionary; its group type picks
		// which boss treasure the stage offers. A stage with no boss group offers none.
		MonsterGroup monsterGroup = this.monsterGroup_manager._list.Find((MonsterGroup x) => x._id == fightBossGroupList.FirstOrDefault<KeyValuePair<string, int>>().Key);
		if (monsterGroup == null)
		{
			return string.Empty;
		}
		if (monsterGroup._type == "boss")
		{
			selectTreasureType = "boss_treasure";
		}
		else if (monsterGroup._type == "special_boss")
		{
			selectTreasureType = "special_boss";
		}
		Treasure treasure = treasureList.Find((Treasure x) => x._type == selectTreasureType);
		string pickLog = string.Concat(new string[]
		{
			"//=== Pick ",
			selectTreasureType,
			" Treasure (",
			treasure._id,
			") ===//\n"
		});
		// The total covers the gold, gem and item weights, so each pick draws a float from 0 to
		// that sum.
		float weight = this.SumWeightInTreasure(treasure);
		for (int i = 0; i < this.selectBossTreasureAmount; i++)
		{
			Dictionary<string, int> pickedItem = this.FindItemAndAmountFromTreasureWithWeight(treasure, UnityEngine.Random.Range(0f, weight));
			// Each pick returns a one-entry dictionary whose key and value are merged into the
			// running totals.
			if (treasureItemList.ContainsKey(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key))
			{
				treasureItemList[pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key] += pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value;
			}
			else
			{
				treasureItemList.Add(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key, pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value);
			}
			pickLog = string.Concat(new object[]
			{
				pickLog,
				"Pick Time ",
				i + 1,
				"\t"
			});
			// Gold and diamond are logged without a price and are not added to the sell total.
			if (pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key == "gold" || pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key == "diamond")
			{
				pickLog = pickLog + "Get \t" + pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key + " x" + pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value + "\n";
			}
			else
			{
				Item item = this.atlas_controller.Get_ItemWithItemId(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key);
				int sellPrice = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value);
				sellItemGoldAmount += sellPrice;
				pickLog += string.Concat(new object[]
				{
					"Get \t",
					GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
					" (",
					item._id,
					") x",
					pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value,
					"\t Price = ",
					sellPrice,
					"\n"
				});
			}
		}
		return pickLog + "//===================================//\n\n";
	}

	/// <summary>
	/// Shared by stage chests and mini games. Each of the selectTreasureAmount picks first chooses
	/// a chest value or mini game kind by the configured weights, then draws selectItemAmount items
	/// from the matching treasure.
	/// </summary>
	private string SimulatePickStageTreasure(List<Treasure> treasureList, ref Dictionary<string, int> treasureItemList, int selectTreasureAmount, ref int sellItemGoldAmount, int selectItemAmount = 1, bool isMinigame = false)
	{
		string pickLog = string.Empty;
		string selectTreasureType = string.Empty;
		int weight = 0;
		if (isMinigame)
		{
			pickLog = "//=== Pick Minigame Reward ===//\n";
			weight = this.SumMinigameWeight(treasureList);
		}
		else
		{
			pickLog = "//=== Pick Stage Treasure ===//\n";
			weight = this.SumStageTreasureWeight(treasureList);
		}
		// Zero or negative counts skip picking entirely and log that nothing was obtained.
		if (selectTreasureAmount <= 0)
		{
			if (isMinigame)
			{
				pickLog += "Didn't get any Mini Game Reward\n";
			}
			else
			{
				pickLog += "Didn't get any Stage Treasure\n";
			}
		}
		else
		{
			for (int i = 0; i < selectTreasureAmount; i++)
			{
				Treasure treasure;
				if (isMinigame)
				{
					// Integer rolls run from 1 to the total, matching the slot scheme in the type
					// finders. A zero total rolls 0, which resolves to the first type.
					selectTreasureType = this.FindMinigameTypeWithWeight(treasureList, UnityEngine.Random.Range(Mathf.Min(1, weight), weight + 1));
					treasure = treasureList.Find((Treasure x) => x._type == "mini_game" && x._value == selectTreasureType);
				}
				else
				{
					selectTreasureType = this.FindStageTreasueTypeWithWeight(treasureList, UnityEngine.Random.Range(Mathf.Min(1, weight), weight + 1));
					treasure = treasureList.Find((Treasure x) => x._type == "treasure_chest" && x._value == selectTreasureType);
				}
				// This is recomputed for each chosen treasure, because each chest or mini game has
				// its own gold, gem and item weights.
				float treasureWeightTotal = this.SumWeightInTreasure(treasure);
				for (int j = 0; j < selectItemAmount; j++)
				{
					Dictionary<string, int> pickedItem = this.FindItemAndAmountFromTreasureWithWeight(treasure, UnityEngine.Random.Range(0f, treasureWeightTotal));
					if (treasureItemList.ContainsKey(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key))
					{
						treasureItemList[pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key] += pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value;
					}
					else
					{
						treasureItemList.Add(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key, pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value);
					}
					if (isMinigame)
					{
						pickLog += string.Concat(new object[]
						{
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
						pickLog += string.Concat(new object[]
						{
							"Pick Time ",
							i + 1,
							"\t",
							selectTreasureType,
							" Treasure"
						});
					}
					if (pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key == "gold" || pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key == "diamond")
					{
						pickLog += "\t Get \t" + pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key + " x" + pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value + "\n";
					}
					else
					{
						Item item = this.atlas_controller.Get_ItemWithItemId(pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Key);
						int sellPrice = Mathf.RoundToInt(int.Parse(item._goldPrice) * 0.25f * pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value);
						sellItemGoldAmount += sellPrice;
						pickLog += string.Concat(new object[]
						{
							"\t Get \t",
							GameWordingUtility.Get_ItemLocalize(item._name, item._lv),
							" (",
							item._id,
							") x",
							pickedItem.FirstOrDefault<KeyValuePair<string, int>>().Value,
							"\t Price = ",
							sellPrice,
							"\n"
						});
					}
				}
				// A blank line separates picks only when each pick yields several items and
				// another pick follows.
				if (selectItemAmount > 1 && i < selectTreasureAmount - 1)
				{
					pickLog += "\n";
				}
			}
		}
		return pickLog + "//===================================//\n\n";
	}

	/// <summary>
	/// A configured weight counts only when the stage has a treasure with that value. With mining
	/// absent and fishing at 5, the total is 5.
	/// </summary>
	private int SumMinigameWeight(List<Treasure> treasureList)
	{
		int weightTotal = 0;
		if (treasureList.Find((Treasure x) => x._value == "mining") != null)
		{
			weightTotal += this.miningWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "fishing") != null)
		{
			weightTotal += this.fishingWeight;
		}
		return weightTotal;
	}

	/// <summary>
	/// The same rule applies to chest values. With bronze 5, silver 4, gold 1 and all present, the
	/// total is 10.
	/// </summary>
	private int SumStageTreasureWeight(List<Treasure> treasureList)
	{
		int weightTotal = 0;
		if (treasureList.Find((Treasure x) => x._value == "common") != null)
		{
			weightTotal += this.bronzeTreasureWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "uncommon") != null)
		{
			weightTotal += this.silverTreasureWeight;
		}
		if (treasureList.Find((Treasure x) => x._value == "rare") != null)
		{
			weightTotal += this.goldTreasureWeight;
		}
		return weightTotal;
	}

	/// <summary>
	/// Gold weight plus gem weight plus the sum of item weights. This is the range that
	/// FindItemAndAmountFromTreasureWithWeight walks.
	/// </summary>
	private float SumWeightInTreasure(Treasure selectTreasure)
	{
		float weightTotal = 0f;
		weightTotal += float.Parse(selectTreasure._gold_weight);
		weightTotal += float.Parse(selectTreasure._gem_weight);
		return weightTotal + selectTreasure._item_weight.Sum();
	}

	private float SumWeightInDropItemList(List<DropItem> dropItemList)
	{
		float weightTotal = 0f;
		foreach (DropItem dropItem in dropItemList)
		{
			weightTotal += float.Parse(dropItem._percent);
		}
		return weightTotal;
	}

	/// <summary>
	/// Subtracts each eligible weight in a fixed order, mining then fishing, and stops when the
	/// roll reaches zero or below. With 5 and 5, rolls 1 to 5 give mining and 6 to 10 give fishing.
	/// A roll beyond every eligible weight returns an empty string.
	/// </summary>
	private string FindMinigameTypeWithWeight(List<Treasure> treasureList, int weight)
	{
		string result = string.Empty;
		if (this.miningWeight > 0 && treasureList.Find((Treasure x) => x._value == "mining") != null)
		{
			weight -= this.miningWeight;
		}
		// A skipped mining weight leaves the roll positive, so the walk moves on to fishing. A
		// roll of 0 still returns mining.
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
	/// Same walk over common, uncommon and rare. With weights 5, 4 and 1, rolls 1 to 5 give common,
	/// 6 to 9 uncommon, and 10 rare.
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
	/// Walks in a fixed order: gold, then diamond, then the items by index. With gold 50, gem 10
	/// and items 20 and 20, a roll of 55 leaves 5 and then -5, giving diamond. A roll of 75 reaches
	/// -5 at the first item. The result has at most one entry.
	/// </summary>
	private Dictionary<string, int> FindItemAndAmountFromTreasureWithWeight(Treasure selectTreasure, float weight)
	{
		Dictionary<string, int> pickedItem = new Dictionary<string, int>();
		weight -= float.Parse(selectTreasure._gold_weight);
		if (weight <= 0f)
		{
			pickedItem.Add("gold", int.Parse(selectTreasure._gold));
		}
		else
		{
			weight -= float.Parse(selectTreasure._gem_weight);
			if (weight <= 0f)
			{
				pickedItem.Add("diamond", int.Parse(selectTreasure._gem));
			}
			else
			{
				for (int i = 0; i < selectTreasure._item_weight.Count; i++)
				{
					weight -= selectTreasure._item_weight[i];
					if (weight <= 0f)
					{
						if (pickedItem.ContainsKey(selectTreasure._item_id[i]))
						{
							pickedItem[selectTreasure._item_id[i]] += selectTreasure._item_amount[i];
						}
						else
						{
							pickedItem.Add(selectTreasure._item_id[i], selectTreasure._item_amount[i]);
						}
						break;
					}
				}
			}
		}
		return pickedItem;
	}

	/// <summary>
	/// Subtracts each parsed weight in list order and returns the first entry that brings the roll
	/// to zero or below. With weights 30 and 70, a roll of 45 gives the second entry. An empty list
	/// returns null.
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
	/// Returns the first key whose cumulative weight reaches the roll. With A = 3 and B = 1, rolls
	/// 1 to 3 give A and 4 gives B. When nothing is reached, the result is the empty string.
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

	/// <summary>
	/// Empties every numeric and id field and both outputs. The toggles keep their state.
	/// </summary>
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

	/// <summary>
	/// Fills the numeric fields only. The dungeon and stage ids are left for the user.
	/// </summary>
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

	/// <summary>
	/// Parses every field. Failed parses fall back to 1 for boss picks, battles and plays, and to 0
	/// for everything else. Negative numbers are kept, and loops over them simply do not run.
	/// </summary>
	private void GetInputValue()
	{
		this.dungeonId = this.dungeonInputField.text;
		this.stageId = this.stageInputField.text;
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
		// The stage id gains a mode digit and then a time digit, 0 for normal or day and 1 for
		// hard or night. A typed 12 played hard by day becomes 1210.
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
		// Only the boss pick count and the mini game item count are capped, both at 4. Other
		// counts have no upper bound.
		if (this.selectBossTreasureAmount > 4)
		{
			this.selectBossTreasureAmount = 4;
		}
		if (this.avgWinMiniGamePerPlay > 4)
		{
			this.avgWinMiniGamePerPlay = 4;
		}
	}

	/// <summary>
	/// Exact match on id. The result is null when no dungeon matches.
	/// </summary>
	private Dungeon Find_Dungeon(string dungeonId)
	{
		return this.dungeon_manager._list.Find((Dungeon x) => x._id == dungeonId);
	}

	/// <summary>
	/// Searches only this dungeon's stage list.
	/// </summary>
	private Stage Find_Stage(string stageId, Dungeon selectDungeon)
	{
		return selectDungeon._stage_list.Find((Stage x) => x._id == stageId);
	}

	/// <summary>
	/// Substage group ids and weights are parallel lists read by index. A group appearing in
	/// several substages has its weights summed. Monster groups go to the first dictionary, boss
	/// groups and enabled special bosses go to the second, and other types are ignored.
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
	/// Sorts the stage's treasures by type into chests, mini games and boss treasures, skipping any
	/// already added. Both boss and special boss treasures share one list, where
	/// SimulatePickBossTreasure tells them apart by type.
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

	/// <summary>
	/// monster, treasure, item, refine, sphere and food choose the lookup branch in FindMonster.
	/// dungeon enables the simulation canvas instead.
	/// </summary>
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
