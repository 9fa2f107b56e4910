/*
 * Spawns a battle's enemies and hands the finished list back through a callback, since each spawn
 * is a coroutine that waits on asset loading. Generate takes its lineup from a monster group
 * chosen locally (a weighted draw from the current dungeon sub-stage, or a fixed group for some
 * play modes) or from the group stored on the player character, and GeneratePvPEnemy takes it from
 * the CharacterManager's PvP list. Each entry is built one at a time by CreateMonster or
 * CreatePvPEnemy, which fill in Monster_Action and place the object using the position and
 * rotation tables. Managers are found by scene path on first use and cached in the fields.
 * GenerateSpecificMonster adds a group mid-battle into the main character's AllMonster list,
 * reusing dead monsters' slots, and uses monsterGroupManager without looking it up, so Generate
 * must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenMonster : MonoBehaviour {

	/// <summary>
	/// Found from "MainCharacter" only inside GenerateSpecificMonster, whose slot search and
	/// counters work on it.
	/// </summary>
	private Character_Action character;
	private CharacterManager characterManager;
	private MonsterGroupManager monsterGroupManager;
	private DungeonManager dungeonManager;
	private GameInstantiateUtility gameInstantiateUtility;

	/// <summary>
	/// Overwritten by every generate call: the number of entries spawned, or in
	/// GenerateSpecificMonster the new total of remaining monsters.
	/// </summary>
	public int amount;

    /// <summary>
    /// Spawns one enemy per entry of _pvpEnemyList, in order, waiting for each before starting the
    /// next, then passes the whole list to newAction. Slot numbers run from 1, and the PvP tables
    /// only define slots 1 to 3, so a fourth enemy would stand at the origin with no rotation.
    /// </summary>
    public IEnumerator GeneratePvPEnemy(System.Action<List<Monster_Action>> newAction)
    {
        if (characterManager == null)
        {
            characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        }
         
        amount = characterManager._pvpEnemyList.Count;
        List<Monster_Action> listMonster = new List<Monster_Action>();
        for (int i = 0; i < amount; i++)
        {
            Monster_Action newMonster = null;
            // The same i + 1 is used as the table key and, as a string, as the slot that
            // CreatePvPEnemy parses into monster_positionSlot; i itself becomes number - 1.
            yield return StartCoroutine(CreatePvPEnemy(characterManager._pvpEnemyList[i], FindVectorPvPEnemyPosition(i + 1), i, (i + 1).ToString(), FindVectorPvPEnemyRotation(i + 1), (x) => { newMonster = x; }));
            // PvP enemies get an empty drop list and a drop count of zero.
            newMonster.dropItemList = new System.Collections.ArrayList();
            newMonster.dropItem = 0;
            listMonster.Add(newMonster);
        }
        newAction(listMonster);
    }

    /// <summary>
    /// Picks the monster lineup, spawns every entry in list order and passes the results to
    /// newAction once all have been created.
    /// </summary>
    public IEnumerator Generate(System.Action<List<Monster_Action>> newAction) {

        if (characterManager == null) {
            characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        }
        if (dungeonManager == null) {
            dungeonManager = GameObject.Find("Game_System_Manager/DungeonManager").GetComponent<DungeonManager>();
        }
        if (monsterGroupManager == null) {
            monsterGroupManager = GameObject.Find("Game_System_Manager/MonsterGroupManager").GetComponent<MonsterGroupManager>();
        }

        MonsterGroup currentMonsterGroup = null;
        // A GAME_MODE of "CLIENT" or no value at all means the group is chosen here. Any other
        // mode reads the group already stored on the player character, except "belphegor", which
        // always uses the same fixed group in every mode.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
			string monsterGroupId;
			if(characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "toc") {
				// The sub-stage id is appended to the prefix, so sub-stage "3" gives group
				// "21003".
				monsterGroupId = "2100" + characterManager.GetCurrentPlayerCharacter()._currentSubStage;
			} else if(characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor") {
				monsterGroupId = "122000";
			} else {
				string dungeonId = characterManager.GetCurrentPlayerCharacter()._currentDungeon;
				string stageId = characterManager.GetCurrentPlayerCharacter()._currentStage;
				string subStageId = characterManager.GetCurrentPlayerCharacter()._currentSubStage;
				monsterGroupId = FindMonsterGroup(dungeonId,stageId,subStageId);
			}

            // The id must match _id exactly. FindMonsterGroup returns an empty string when the
            // dungeon, stage or sub-stage is not found.
            currentMonsterGroup = monsterGroupManager._list.Find (x => x._id.Equals (monsterGroupId));
            amount = currentMonsterGroup._monsterIdList.Count;
        } else if(characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor") {
			string monsterGroupId = "122000";
			
			currentMonsterGroup = monsterGroupManager._list.Find (x => x._id.Equals (monsterGroupId));
			amount = currentMonsterGroup._monsterIdList.Count;
		} else {
			amount = characterManager.GetCurrentPlayerCharacter()._currentMonsterGroup.Count;
		}

        List<Monster_Action> listMonster = new List<Monster_Action>();
		for(int i=0;i<amount;i++) {
			// Repeats the branch test above, so this path is taken exactly when
			// currentMonsterGroup was set there.
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty || characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor") {

				// For these three ids, placement comes from the id with its last two characters
				// removed, which is looked up as a key in the tables (for example "4009040"
				// becomes "40090"). All other monsters are placed by their group slot string.
				if(currentMonsterGroup._monsterIdList[i] == "4600150" || currentMonsterGroup._monsterIdList[i] == "4009040" || currentMonsterGroup._monsterIdList[i].Substring(0,currentMonsterGroup._monsterIdList[i].Length-2) == "40006") {
					Monster_Action monster = null;
					// The group slot is still passed as position, so monster_positionSlot keeps
					// the group's slot even though the coordinates come from the id table.
					yield return StartCoroutine(CreateMonster(currentMonsterGroup._monsterIdList[i], 
						FindVectorMonsterPosition(currentMonsterGroup._monsterIdList[i].Substring(0,currentMonsterGroup._monsterIdList[i].Length-2)), 
						i, 
						currentMonsterGroup._monsterPositionList[i], 
						FindVectorMonsterRotation(currentMonsterGroup._monsterIdList[i].Substring(0,currentMonsterGroup._monsterIdList[i].Length-2)), 
						(x)=>{monster = x;}));
					// CreateMonster passes null when the id has no MonsterCharacter entry, and
					// that null is added to the list as it is.
					listMonster.Add(monster);
				} else {
					Monster_Action monster = null;
					yield return StartCoroutine(CreateMonster(currentMonsterGroup._monsterIdList[i], 
						FindVectorMonsterPosition(currentMonsterGroup._monsterPositionList[i]), 
						i, 
						currentMonsterGroup._monsterPositionList[i], 
						FindVectorMonsterRotation(currentMonsterGroup._monsterPositionList[i]), 
						(x)=>{monster = x;}));
					listMonster.Add(monster);
				}
			} else {
				Monster_Action newMonster = null;
				// Stored ids are numeric, so they are turned into strings and lose their last two
				// characters to get the same prefix the group path compares against.
				string monsterId = characterManager.GetCurrentPlayerCharacter()._currentMonsterGroup[i].getMonsterId().ToString();
				monsterId = monsterId.Substring (0, monsterId.Length - 2);
				if (monsterId == "46001" || monsterId == "40090" || monsterId == "40006") {
					yield return StartCoroutine (CreateMonster (characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getMonsterId ().ToString (), 
						FindVectorMonsterPosition (monsterId), 
						i, 
						characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getPosition ().ToString (), 
						FindVectorMonsterRotation (monsterId), 
						(x) => {
							newMonster = x;
						}));
				} else {
					yield return StartCoroutine (CreateMonster (characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getMonsterId ().ToString (), 
						FindVectorMonsterPosition (characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getPosition ().ToString ()), 
						i, 
						characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getPosition ().ToString (), 
						FindVectorMonsterRotation (characterManager.GetCurrentPlayerCharacter ()._currentMonsterGroup [i].getPosition ().ToString ()), 
						(x) => {
							newMonster = x;
						}));
				}
				// Unlike the group path, drops come from the stored group, and dropItem is set to
				// that list's count.
				newMonster.dropItemList = characterManager.GetCurrentPlayerCharacter()._currentMonsterGroup[i].getDroppedItemList();
				newMonster.dropItem = newMonster.dropItemList.Count;
				listMonster.Add(newMonster);
			}
		}
		newAction(listMonster);
	}

	/// <summary>
	/// Walks dungeon, then stage, then sub-stage by exact id, and draws one of the sub-stage's
	/// monster groups at random in proportion to their weights. It returns an empty string if any
	/// of the three is not found.
	/// </summary>
	public string FindMonsterGroup(string dungeonId, string stageId, string subStageId) {
		
		string currentMonsterGroupId = string.Empty;
		
        Dungeon currentSelectDungeon = dungeonManager._list.Find(x => x._id.Equals(dungeonId));
		if (currentSelectDungeon != null) {
			
            Stage currentSelectStage = currentSelectDungeon._stage_list.Find(x => x._id.Equals(stageId));
			if (currentSelectStage != null) {
				SubStage currentSelectSubStage = currentSelectStage._sub_stage_list.Find(x => x._id.Equals(subStageId));
				
				if (currentSelectSubStage != null) {

                    // Only groups whose type matches the player's battle type take part in the
                    // draw. If none match, every group of the sub-stage takes part.
                    List<int> monsterGroupList = GetIndexMonsterGroupListByType(currentSelectSubStage, characterManager.GetCurrentPlayerCharacter()._currentBattleType);
                    if (monsterGroupList.Count == 0) {
                        for (int k = 0; k < currentSelectSubStage._monster_group_id_list.Count; k++) {
                            monsterGroupList.Add(k);
                        }
                    }

                    // The weights are read by group index, so _monster_group_weight_list must line
                    // up with _monster_group_id_list.
                    int totalWeight = 0;
					for (int i = 0; i < monsterGroupList.Count; i++) {
                        totalWeight += currentSelectSubStage._monster_group_weight_list[monsterGroupList[i]];
					}
					
					// The integer Random.Range excludes its upper bound, so this gives 1 to
					// totalWeight inclusive.
					int val = Random.Range(1, totalWeight + 1);
					
					// Worked case: candidate weights [3, 1, 6] give a total of 10. val = 5 becomes
					// 2 after the first, 1 after the second and -5 after the third, so j ends at 3
					// and the third candidate is picked. Values 1-3 pick the first, 4 picks the
					// second and 5-10 pick the third.
					int j = 0;
					while (val > 0) {
                        val -= currentSelectSubStage._monster_group_weight_list[monsterGroupList[j++]];
					}
					
                    // j has already moved past the chosen candidate, hence j - 1. The candidate is
                    // an index that is mapped back to its group id.
                    currentMonsterGroupId = currentSelectSubStage._monster_group_id_list[monsterGroupList[j - 1]];
				}
			}
		}
		return currentMonsterGroupId;
	}

	/// <summary>
	/// Returns positions in the sub-stage's group id list, not ids. A position is kept when a
	/// MonsterGroup record has both that id and the wanted type. Ids with no record are skipped,
	/// and an empty battle type counts as "monster".
	/// </summary>
	private List<int> GetIndexMonsterGroupListByType(SubStage currentSubStage, string monsterType) {
        
		List<int> monsterGroupsList = new List<int>();

		for (int i = 0; i < currentSubStage._monster_group_id_list.Count; i++) {

			string monstetGroupId = currentSubStage._monster_group_id_list[i];
			string type;
			
			if (monsterType == string.Empty) {
				type = "monster";
			} else {
				type = monsterType;
			}

            // Both conditions must hold on the same record, so a group whose id exists under
            // another type is left out.
            if (monsterGroupManager._list.Find(x => x._id.Equals(monstetGroupId) && x._type.Equals(type)) != null) {
				monsterGroupsList.Add(i);	// record index in monster_group_id_list
			}
		}
		return monsterGroupsList;
	}

	/// <summary>
	/// Maps PvP slots 1 to 3 to fixed spots. Any other value gives Vector3.zero.
	/// </summary>
	private Vector3 FindVectorPvPEnemyPosition(int position){
		Vector3 MonsterPosition = Vector3.zero;

        if (position == 1)
        {//1 [2, 0, -13]
            MonsterPosition = new Vector3(2, 0, -13);
        }
        else if (position == 2)
        {
            MonsterPosition = new Vector3(7, 0, -11);
        }
        else if (position == 3)
        {
            MonsterPosition = new Vector3(7, 0, -15);
        }
		return MonsterPosition;
	}

    /// <summary>
    /// Gives each PvP slot the same yaw as the normal-table slot at the same spot: slot 2 here and
    /// "4" there are both (7, 0, -11) with 260, and slot 3 and "5" are both (7, 0, -15) with 280.
    /// </summary>
    private Vector3 FindVectorPvPEnemyRotation(int position)
    {
        Vector3 ret = Vector3.zero;
        if (position == 1)
        {
            ret = new Vector3(0, 270, 0);
        }
        else if (position == 2)
        {
            ret = new Vector3(0, 260, 0);
        }
        else if (position == 3)
        {
            ret = new Vector3(0, 280, 0);
        }

        return ret;
    }

    /// <summary>
    /// The keys are group slot strings "0" to "9" and "105" to "114", plus five-digit id prefixes
    /// for monsters placed by id. Any other string, including an empty one, returns Vector3.zero.
    /// </summary>
    private Vector3 FindVectorMonsterPosition(string position) {
		
		Vector3 MonsterPosition = Vector3.zero;
		
		if (position == "0"){
			MonsterPosition = new Vector3(3,0,-9);
		} else if (position == "1"){
			MonsterPosition = new Vector3(4,0,-9);
		} else if (position == "2"){
			MonsterPosition = new Vector3(4,0,-13);
		} else if (position == "3"){
			MonsterPosition = new Vector3(4,0,-17);
		} else if (position == "4"){
			MonsterPosition = new Vector3(7,0,-11);
		} else if (position == "5"){
			MonsterPosition = new Vector3(7,0,-15);
		} else if (position == "6"){
			MonsterPosition = new Vector3(5,0,-11);
		} else if (position == "7"){
			MonsterPosition = new Vector3(5,0,-13);
		} else if (position == "8"){
			MonsterPosition = new Vector3(5,0,-15);
		} else if (position == "9"){
			MonsterPosition = new Vector3(5,0,-17);
			
		} else if (position == "105"){
			MonsterPosition = new Vector3(3.4f,0,-9f);
		} else if (position == "106"){
			MonsterPosition = new Vector3(3.4f,0,-17f);
		} else if (position == "108"){
			MonsterPosition = new Vector3(1.5f,0,-9.8f);
		} else if (position == "109"){
			MonsterPosition = new Vector3(4.5f,0,-11.8f);
		} else if (position == "110"){
			MonsterPosition = new Vector3(4.5f,0,-15.8f);
		} else if (position == "111"){
			MonsterPosition = new Vector3(1.5f,0,-17.8f);
		} else if (position == "112"){
			MonsterPosition = new Vector3(5.15f,0,-17f);
		} else if (position == "113"){
			MonsterPosition = new Vector3(2.45f,0,-10.6f);
		} else if (position == "114"){
			MonsterPosition = new Vector3(9,0,-13);
			
		} else if (position == "40090"){
			MonsterPosition = new Vector3(7f,0.5f,-13f);
		} else if (position == "40003"){
			MonsterPosition = new Vector3(2.6f, 3.73f, -9.5f);
		} else if (position == "40004"){
			MonsterPosition = new Vector3(2.6f, 3.73f, -17f);
		} else if (position == "40006"){
			MonsterPosition = new Vector3(3.4f, 0, -13f);
		}
		
		return MonsterPosition;
	}

	/// <summary>
	/// Uses the same keys as the position table. Anything not listed gets no rotation. Slots 0 and
	/// 6-9 turn like the one of slots 1-5 in the same row, so every slot faces the player.
	/// </summary>
	private Vector3 FindVectorMonsterRotation(string position) {
		
		Vector3 MonsterRotation = Vector3.zero;
		
		if (position == "0"){
			MonsterRotation = new Vector3(0, 243, 0);
		} else if (position == "1"){
			MonsterRotation = new Vector3(0, 243, 0);
		} else if (position == "2"){
			MonsterRotation = new Vector3(0, 270, 0);
		} else if (position == "3"){
			MonsterRotation = new Vector3(0, 295, 0);
		} else if (position == "4"){
			MonsterRotation = new Vector3(0, 260, 0);
		} else if (position == "5"){
			MonsterRotation = new Vector3(0, 280, 0);
		} else if (position == "6"){
			MonsterRotation = new Vector3(0, 260, 0);
		} else if (position == "7"){
			MonsterRotation = new Vector3(0, 270, 0);
		} else if (position == "8"){
			MonsterRotation = new Vector3(0, 280, 0);
		} else if (position == "9"){
			MonsterRotation = new Vector3(0, 295, 0);
			
		} else if (position == "105"){
			MonsterRotation = new Vector3(0,-90,0);
		} else if (position == "106"){
			MonsterRotation = new Vector3(0,-90,0);
		} else if (position == "108"){
			MonsterRotation = new Vector3(0,-117,0);
		} else if (position == "109"){
			MonsterRotation = new Vector3(0,-100,0);
		} else if (position == "110"){
			MonsterRotation = new Vector3(0,-80,0);
		} else if (position == "111"){
			MonsterRotation = new Vector3(0,-65,0);
		} else if (position == "112"){
			MonsterRotation = new Vector3(0,-65,0);
		} else if (position == "113"){
			MonsterRotation = new Vector3(0,-110,0);
		} else if (position == "114"){
			MonsterRotation = new Vector3(0,-90,0);
			
		} else if (position == "40090"){
			MonsterRotation = new Vector3(0, 102.5f, 0);
		} else if (position == "40003"){
			MonsterRotation = new Vector3(-1.28f, -116.9f, -9.99f);
		} else if (position == "40004"){
			MonsterRotation = new Vector3(0, -58.3f, 0);
		} else if (position == "40006"){
			MonsterRotation = new Vector3(0,-90,0);
		}
		
		return MonsterRotation;
	}

    /// <summary>
    /// Waits for GameInstantiateUtility to build the enemy from player data as a PVPEnemy, equips
    /// it, then sets the Monster_Action fields before calling the setup methods. Unlike
    /// CreateMonster, it does no null check, so enemy must come back non-null.
    /// </summary>
    private IEnumerator CreatePvPEnemy(PlayerCharacter enemyData, Vector3 positionVector, int index, string position, Vector3 rotationVector, System.Action<Monster_Action> newAction)
    {
        if (gameInstantiateUtility == null) {
            gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
        }

        Monster_Action monster_action = null;


        GameObject enemy = null;
        yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(enemyData, GameInstantiateUtility.CreateCharacterType.PVPEnemy, (x) => { enemy = x; }));

        gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(enemyData, enemy);

        monster_action = enemy.GetComponent<Monster_Action>();
        monster_action.Monster_name = enemyData._name;
        // int.Parse throws on a level or slot string that is not a plain integer.
        monster_action.Level = int.Parse(enemyData._lv);
        monster_action.number = index + 1;
        monster_action.Monster_ID = enemyData._id;
        monster_action.monster_positionSlot = int.Parse(position);
        monster_action.isPvPEnemy = true;
        // The size is fixed for every PvP enemy rather than read from data.
        monster_action.size = 3.3f;
        monster_action.Setup_Monster_FromMonsterList();
        monster_action.SetMonsterData();
        monster_action.SetSelectAttack();

        // The x coordinate is shifted by a twentieth of the object's x scale. For example slot "4"
        // (7, 0, -11) with scale 2 ends at (7.1, 0, -11).
        enemy.transform.position = new Vector3(positionVector.x + (enemy.transform.localScale.x/20), positionVector.y, positionVector.z);
        enemy.transform.eulerAngles = rotationVector;

        enemy.name = "Monster" + monster_action.number;

        // Recorded after the offset and rotation are applied, so the start pose includes the
        // shift.
        monster_action.startPosition = enemy.transform.position;
        monster_action.startRotation = enemy.transform.eulerAngles;

        newAction(monster_action);
    }

    /// <summary>
    /// Looks the id up in characterManager._monsterList by exact match. If it is found, it waits
    /// for the object to load from its asset bundle and then sets it up and places it like
    /// CreatePvPEnemy. If it is not found, nothing is created and newAction receives null.
    /// </summary>
    private IEnumerator CreateMonster(string monsterId, Vector3 positionVector, int index, string position, Vector3 rotationVector, System.Action<Monster_Action> newAction){

        if (gameInstantiateUtility == null) {
            gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
        }
        
        Monster_Action monster_action = null;
		
		MonsterCharacter monsterData = characterManager._monsterList.Find(x => x._id.Equals(monsterId));
		if (monsterData != null) {
			GameObject monster = null;
            yield return StartCoroutine(gameInstantiateUtility.CreateMonsterWithDataFromAssetBundle(monsterData, (x) => { monster = x; }));
			
			monster_action = monster.GetComponent<Monster_Action>();
            // The stored name is a key that GameWordingUtility turns into the display name.
            monster_action.Monster_name = GameWordingUtility.Get_MonsterNameFromMonsterNameKey (monsterData._name);
			monster_action.Level = int.Parse(monsterData._lv);
			monster_action.number = index+1;
			monster_action.Monster_ID = monsterId;
			monster_action.monster_positionSlot = int.Parse(position);
            monster_action.Setup_Monster_FromMonsterList();

			// Unlike the PvP path, SetMonsterData is not called here.
			monster_action.SetSelectAttack();
			
			monster.transform.position = new Vector3(positionVector.x + (monster.transform.localScale.x/20),positionVector.y, positionVector.z);
			monster.transform.eulerAngles = rotationVector;
			
			// Index 0 becomes "Monster1", matching the PvP naming.
			monster.name = "Monster"+monster_action.number;
			
			monster_action.startPosition = monster.transform.position;
			monster_action.startRotation = monster.transform.eulerAngles;
        }
        newAction(monster_action);
    }

	/// <summary>
	/// Adds every monster of the given group to the running battle one by one. Each takes the first
	/// dead monster's slot or goes to the end of AllMonster. The main character's counters are then
	/// enlarged by the group size.
	/// </summary>
	public IEnumerator GenerateSpecificMonster(string monsterGroupId) {

		if (character == null) {
			character = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
		}

		float delay = 0.0f;
		MonsterGroup currentMonsterGroup = monsterGroupManager._list.Find(x => x._id.Equals(monsterGroupId));

		int newAmount = currentMonsterGroup._monsterIdList.Count;
		for (int i=0; i < newAmount; ++i) {
			// delay is zero, but the loop still yields here before each slot search.
			yield return new WaitForSeconds(delay);
			// The search runs again for each spawn, after the previous one has been stored, so two
			// new monsters never get the same slot.
			int availableSlot = FindAvailableSlotMonster();
			string monsterId = currentMonsterGroup._monsterIdList[i].Substring(0,currentMonsterGroup._monsterIdList[i].Length-2);
				
			Monster_Action newMon = null;
			// Only these two prefixes are placed by id here. The id set differs from the one
			// Generate uses.
			if (monsterId == "40003" || monsterId == "40004") {
				yield return StartCoroutine(CreateMonster(currentMonsterGroup._monsterIdList[i], 
					FindVectorMonsterPosition(monsterId), 
					availableSlot, 
					currentMonsterGroup._monsterPositionList[i], 
					FindVectorMonsterRotation(monsterId), 
					(x)=>{newMon = x;}));
			} else {
				yield return StartCoroutine(CreateMonster(currentMonsterGroup._monsterIdList[i], 
					FindVectorMonsterPosition(currentMonsterGroup._monsterPositionList[i]), 
					availableSlot, 
					currentMonsterGroup._monsterPositionList[i], 
					FindVectorMonsterRotation(currentMonsterGroup._monsterPositionList[i]), 
					(x)=>{newMon = x;}));
			}
			AddMonsterInToList(newMon, availableSlot);
		}

		// For example, 2 remaining plus a 3-monster group gives 5. Both arrays are then rebuilt at
		// that length, and C# fills new int arrays with zeros, so earlier values are lost.
		amount = character.remainingMonsters + newAmount;
		character.remainingMonsters = amount;
		character.currentDamageAllMonster = new int[character.remainingMonsters];
		character.winElement = new int[character.remainingMonsters];
	}

	/// <summary>
	/// Returns the index of the first monster at or below zero hit points, after renaming it and
	/// hiding its object. If none is dead, it returns AllMonster.Count. For example, hit points
	/// [10, 0, 5] give 1, and [10, 5] give 2.
	/// </summary>
	private int FindAvailableSlotMonster() {
		int index = 0;
		foreach (Monster_Action specificMonster in character.AllMonster) {
			if(specificMonster.current_hitpoint <= 0){
				index = character.AllMonster.IndexOf(specificMonster);
				specificMonster.name = "Dead Monster";
				specificMonster.gameObject.SetActive(false);
				break;
			}
			index++;
		}
		return index;
	}

	/// <summary>
	/// An index inside the list replaces the dead monster in place. The Count returned when none is
	/// dead appends instead.
	/// </summary>
	private void AddMonsterInToList(Monster_Action newMon, int index) {
		if (index < character.AllMonster.Count) {
			character.AllMonster[index] = newMon;
		} else {
			character.AllMonster.Add(newMon);
		}
	}
}
