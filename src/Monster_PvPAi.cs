/*
 * Picks attack and defense actions for a computer-controlled character and passes each choice to
 * its Monster_Action. InitialAiData must run first. It finds the PvPAiManager and keeps the job's
 * actions whose id is "1" or "2" or matches a learned skill. It derives fixed weights and chances
 * for each kept action, and SetCurrentAiData then turns these into fresh candidate lists with
 * rolled cooldowns, condition bonuses, an element and a sphere pattern. RandomAttack and Defend
 * rebuild the candidates and roll on them, while EndTurn ages wait turns and self-applied buffs.
 * Each outcome is written to currentAction, which later "have-action" conditions read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Monster_PvPAi: MonoBehaviour {
    /// <summary>
    /// Actions for the character's job, kept in the manager's order; SetCalculateAiData builds its
    /// list in the same order, so both share positions.
    /// </summary>
    public List<PvPAiAction> baseAiDataList;
    /// <summary>
    /// One derived entry per baseAiDataList entry. Because the element is a struct, changes are
    /// written back through SetWaitTurn, SetIsWaitTurn and SetUseCount.
    /// </summary>
    public List<CalculateAiData> calculateAiDataList;
    /// <summary>
    /// Candidate lists rebuilt on every SetCurrentAiData call, which clears both of them and fills
    /// only the requested type. So after a "def" rebuild the attack list is empty, and the reverse
    /// also holds.
    /// </summary>
    public List<CurrentAiData> currentAtkAiDataList;
    public List<CurrentAiData> currentDefAiDataList;

    private PlayerCharacter characterData;
    private Monster_Action characterAction;
    private PvPAiManager pvpAiManager;
    /// <summary>
    /// Buffs the AI gives itself, each holding a buff_ key and a count of turns left that EndTurn
    /// lowers.
    /// </summary>
    private List<ActionBuffData> currentBuffList;
    /// <summary>
    /// The last outcome, such as "&lt;id&gt;_success", "&lt;id&gt;_fail", "block_success" or
    /// "counter_fail". CheckAction compares "have-action" conditions against it.
    /// </summary>
    private string currentAction;
    /// <summary>
    /// Resolved sphere pattern written by CalculateSphereOutputChance and copied into the next
    /// CurrentAiData. It keeps its previous value when an entry has no learned skill.
    /// </summary>
    private string tempCurrentAiDataPattern;
    /// <summary>
    /// Defend does nothing until this drops to zero or below; Block and Counter set it from a
    /// candidate's rolled cooldown.
    /// </summary>
    private float defendCooldown;
    /// <summary>
    /// Sum of selectActionWeight over currentAtkAiDataList; it is reset and recomputed on every
    /// rebuild.
    /// </summary>
    private int sumWeightAtkAction;

    /// <summary>
    /// Stays false until InitialAiData has run, so Update never reads characterAction before it is
    /// assigned.
    /// </summary>
    private bool isGetComponent;

    private void Start() {
    }

    private void Update() {
        // The defend cooldown only counts down in frames where manual attacks are allowed and the
        // character is not blocking.
        if (isGetComponent && characterAction.canActtack_Manual && !characterAction.isBlock && defendCooldown > 0) {
            defendCooldown -= Time.deltaTime;
        }
    }

    private void LogCalculateAiData() {
        for (int i = 0; i < calculateAiDataList.Count; i++) {
            Debug.Log(
                "ID = " + calculateAiDataList[i].id +
                "\nCooldown = " + calculateAiDataList[i].cooldownMin + "-" + calculateAiDataList[i].cooldownMax +
                "\nBase Weight = " + calculateAiDataList[i].baseWeight +
                "\nCondition Weight = " + calculateAiDataList[i].conditionWeight +
                "\nCharacterLevel Weight = " + calculateAiDataList[i].characterLevelWeight +
                "\nComboLevel Weight = " + calculateAiDataList[i].comboLevelWeight +
                "\nTalentLevel Weight = " + calculateAiDataList[i].talentLevelWeight +
                "\nBase SuccessChance = " + calculateAiDataList[i].baseSuccessChance +
                "\nCondition SuccessChance = " + calculateAiDataList[i].conditionSuccessChance +
                "\nComboLevel SuccessChance = " + calculateAiDataList[i].comboLevelSuccessChance +
                "\nWait Turn = " + calculateAiDataList[i].waitTurn +
                "\nAdd Buff = " + calculateAiDataList[i].addBuff
            );
        }
    }

    private void LogCurrentAiData() {
        for (int i = 0; i < currentAtkAiDataList.Count; i++) {
            Debug.Log(
                "ID = " + currentAtkAiDataList[i].id +
                "\nCooldown = " + currentAtkAiDataList[i].cooldown +
                "\nWeight = " + currentAtkAiDataList[i].selectActionWeight +
                "\nSuccessChance = " + currentAtkAiDataList[i].actionSuccessChance
            );
        }
    }

    /// <summary>
    /// Finds the manager by its scene path, then resets the buff list and currentAction for a fresh
    /// run.
    /// </summary>
    private void GetAllComponent() {
        pvpAiManager = GameObject.Find("Game_System_Manager/PvPAiManager").GetComponent<PvPAiManager>();

        currentBuffList = new List<ActionBuffData>();
        currentAction = "start";
        isGetComponent = true;
    }

    /// <summary>
    /// Order matters here. The manager and characterData must exist before SelectBaseAiDataList,
    /// which needs the job, and before SetCalculateAiData, which reads learned skills.
    /// SetCurrentAiData also needs characterAction for its buff checks.
    /// </summary>
    public void InitialAiData(PlayerCharacter _characterData, Monster_Action _characterAction) {
        GetAllComponent();
        characterData = _characterData;
        characterAction = _characterAction;

        SelectBaseAiDataList();
        SetCalculateAiData();

        SetCurrentAiData("atk");
        SetCurrentAiData("def");
    }

    /// <summary>
    /// Rebuilds the attack candidates, makes a weighted pick, rolls whether it succeeds, and sends
    /// the result to Attack.
    /// </summary>
    public void RandomAttack() {
        SetCurrentAiData("atk");
        // Weighted pick: with weights [30, 50, 20] the sum is 100 and the roll is 0..99. A roll of
        // 45 passes the first entry (45 >= 30, leaving 15) and stops at the second (15 < 50). An
        // entry with weight 0 is always stepped past.
        int sumWeight = UnityEngine.Random.Range(0, sumWeightAtkAction);
        int index = 0;
        while (sumWeight >= currentAtkAiDataList[index].selectActionWeight) {
            sumWeight -= currentAtkAiDataList[index++].selectActionWeight;
        }
        currentAction = currentAtkAiDataList[index].id + "_success";

        // Success means a roll of 0..99 below actionSuccessChance, so a chance of 70 succeeds on
        // 0..69.
        int sumSuccessChance = UnityEngine.Random.Range(0, 100);
        if (sumSuccessChance >= currentAtkAiDataList[index].actionSuccessChance) {
            currentAction = currentAtkAiDataList[index].id + "_fail";
            // After a failed roll the attack still happens, but with the first attack candidate.
            // That candidate's wait turn, buff and use count are applied in place of the picked
            // one.
            index = 0;
        }
        Debug.Log(currentAction);

        Attack(index);
    }

    /// <summary>
    /// Tries a counter first, using the candidate with id "3305", and falls back to a block chance
    /// if the counter roll fails. Nothing happens while the cooldown runs or an attack is in
    /// progress.
    /// </summary>
    public void Defend() {
        if (defendCooldown <= 0 && !characterAction.isAttacking) {
            SetCurrentAiData("def");

            if (currentDefAiDataList.Count > 0) {
                int sumSuccessChance = UnityEngine.Random.Range(0, 100);
                int index = currentDefAiDataList.FindIndex(x => x.id == "3305");
                if (index != -1) {
                    if (sumSuccessChance < currentDefAiDataList[index].actionSuccessChance) {
                        // The counter is made with the last defense candidate, not with the
                        // position of the "3305" entry found above.
                        Counter(currentDefAiDataList.Count - 1);
                    } else {
                        currentAction = "counter_fail";

                        // The rebuild re-rolls cooldowns and re-checks conditions now that
                        // currentAction is "counter_fail", so a "have-action" condition on that
                        // value can change the block chance.
                        SetCurrentAiData("def");
                        RandomBlockChance();
                    }
                } else {
                    RandomBlockChance();
                }
            } else {
                currentAction = "block_fail";
            }
        }
        Debug.Log(currentAction);
    }

    /// <summary>
    /// Call once per turn. A wait started this turn is only cleared of its flag here and is lowered
    /// from the next EndTurn on. With waitTurn 2, an action used in turn T is left out through turn
    /// T+2 and comes back in T+3.
    /// </summary>
    public void EndTurn() {
        for (int i = 0; i < calculateAiDataList.Count; i++) {
            if (calculateAiDataList[i].isSetWaitTurn) {
                calculateAiDataList[i] = SetIsWaitTurn(calculateAiDataList[i], false);
            } else if (calculateAiDataList[i].currentWaitTurn > 0) {
                calculateAiDataList[i] = SetWaitTurn(calculateAiDataList[i], calculateAiDataList[i].currentWaitTurn - 1);
            }
        }

        // The index moves on only when an entry stays; removing an entry shifts the next one into
        // position i. Entries with value 1 or less are removed.
        for (int i = 0; i < currentBuffList.Count;) {
            if (currentBuffList[i].value > 1) {
                currentBuffList[i++].value -= 1;
            } else {
                currentBuffList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Applies the bookkeeping for the chosen candidate through its index into calculateAiDataList,
    /// then sends id, cooldown, element and pattern to Set_Attack.
    /// </summary>
    private void Attack(int actionIndex) {
        if (calculateAiDataList[currentAtkAiDataList[actionIndex].index].waitTurn > 0) {
            // The flag makes the next EndTurn skip the countdown, so the turn the action was used
            // in does not count toward its wait.
            calculateAiDataList[currentAtkAiDataList[actionIndex].index] = SetIsWaitTurn(calculateAiDataList[currentAtkAiDataList[actionIndex].index], true);
            calculateAiDataList[currentAtkAiDataList[actionIndex].index] = SetWaitTurn(calculateAiDataList[currentAtkAiDataList[actionIndex].index], calculateAiDataList[currentAtkAiDataList[actionIndex].index].waitTurn);
        }

        if (calculateAiDataList[currentAtkAiDataList[actionIndex].index].addBuff) {
            SetCurrentBuff(calculateAiDataList[currentAtkAiDataList[actionIndex].index].id);
        }

        calculateAiDataList[currentAtkAiDataList[actionIndex].index] = SetUseCount(calculateAiDataList[currentAtkAiDataList[actionIndex].index], calculateAiDataList[currentAtkAiDataList[actionIndex].index].useCount - 1);
        characterAction.Set_Attack(currentAtkAiDataList[actionIndex].id, currentAtkAiDataList[actionIndex].cooldown, currentAtkAiDataList[actionIndex].element, currentAtkAiDataList[actionIndex].pattern);
    }

    /// <summary>
    /// Block chance comes from the candidate with id "2"; if there is no such candidate, the block
    /// fails.
    /// </summary>
    private void RandomBlockChance() {
        int index = currentDefAiDataList.FindIndex(x => x.id == "2");
        if (index != -1) {
            int sumSuccessChance = UnityEngine.Random.Range(0, 100);
            if (sumSuccessChance < currentDefAiDataList[index].actionSuccessChance) {
                Block();
            } else {
                currentAction = "block_fail";
            }
        } else {
            currentAction = "block_fail";
        }
    }

    private void Block() {
        characterAction.Block();
        // The cooldown is taken from the first defense candidate.
        defendCooldown = currentDefAiDataList[0].cooldown;
        currentAction = "block_success";
    }

    private void Counter(int actionIndex) {
        calculateAiDataList[currentDefAiDataList[actionIndex].index] = SetUseCount(calculateAiDataList[currentDefAiDataList[actionIndex].index], calculateAiDataList[currentDefAiDataList[actionIndex].index].useCount - 1);

        characterAction.Counter(currentDefAiDataList[actionIndex].id);
        defendCooldown = currentDefAiDataList[actionIndex].cooldown;
        currentAction = "counter_success";
    }

    /// <summary>
    /// Ids "1" and "2" are always kept. Any other action is kept only when a learned skill has it
    /// as its group id, so every other entry is backed by a skill, which CalculateElementWithId
    /// relies on.
    /// </summary>
    private void SelectBaseAiDataList() {
        List<PvPAiAction> tempActionList = pvpAiManager._list.Find(x => x._job.Equals(characterData._job)).actionList;
        baseAiDataList = new List<PvPAiAction>();

        for (int i = 0; i < tempActionList.Count; i++) {
            if (tempActionList[i]._id == "1" || tempActionList[i]._id == "2") {
                baseAiDataList.Add(tempActionList[i]);
            } else {
                if (characterData._learnSkillList.Find(x => x._group_id.Equals(tempActionList[i]._id)) != default(Skill)) {
                    baseAiDataList.Add(tempActionList[i]);
                }
            }
        }
    }

    /// <summary>
    /// An attribute missing from an action's list reads as 0, so the related weight or chance adds
    /// nothing.
    /// </summary>
    private void SetCalculateAiData() {
        calculateAiDataList = new List<CalculateAiData>();
        for (int i = 0; i < baseAiDataList.Count;i++) {
            CalculateAiData tempAiData = new CalculateAiData();
            tempAiData.id = baseAiDataList[i]._id;
            tempAiData.type = baseAiDataList[i]._type;
            tempAiData.cooldownMin = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "cooldownmin");
            tempAiData.cooldownMax = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "cooldownmax");
            tempAiData.baseWeight = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "baseweight");
            tempAiData.conditionWeight = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "conditionweight");
            // Character level times a decimal factor, cut to an int: level 7 with factor 0.5 gives
            // 3.
            tempAiData.characterLevelWeight = CalculateCharacterLevelWeight(FindFloatValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "characterlevelweight"));
            tempAiData.comboLevelWeight = CalculateComboLevelWeight(FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "combolevelweight"), tempAiData.id);
            tempAiData.talentLevelWeight = CalculateTalentLevelWeight(FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "talentweight"), tempAiData.id);
            tempAiData.baseSuccessChance = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "successchancebase");
            tempAiData.conditionSuccessChance = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "successchancecondition");
            // The combo success bonus is the skill level times the successchancecondition value,
            // and it is 0 when no skill is learned.
            tempAiData.comboLevelSuccessChance = CalculateComboLevelWeight(FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "successchancecondition"), tempAiData.id);
            tempAiData.waitTurn = FindIntValueOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "waitturn");
            tempAiData.currentWaitTurn = 0;
            tempAiData.isSetWaitTurn = false;
            tempAiData.addBuff = FindWordOfAttributeFromAttributeList(baseAiDataList[i]._attributeList, "buff_");
            Skill tempSkill = characterData._learnSkillList.Find(x => x._group_id.Equals(tempAiData.id));
            if (tempSkill != default(Skill)) {
                // Only actions backed by a skill get a use count. Others keep the struct default
                // of 0.
                tempAiData.useCount = int.Parse(tempSkill._use_count);
            }
            calculateAiDataList.Add(tempAiData);
        }
    }

    /// <summary>
    /// Builds candidates of the given type only, after both lists have been cleared.
    /// </summary>
    private void SetCurrentAiData(string actionType) {
        currentAtkAiDataList = new List<CurrentAiData>();
        currentDefAiDataList = new List<CurrentAiData>();
        sumWeightAtkAction = 0;
        for (int i = 0; i < calculateAiDataList.Count; i++) {
            if (calculateAiDataList[i].type == actionType) {
                // Actions other than "1" and "2" are left out while waiting, out of uses, or when
                // CanUseCombo is false, and "1" is never left out. "2" is left out only when one
                // of those holds and CanDefend is false. With no skill it has use count 0, so in
                // that case it is present exactly when CanDefend is true.
                if ((calculateAiDataList[i].currentWaitTurn != 0 || calculateAiDataList[i].useCount <= 0 || !characterAction.buff_controller.CanUseCombo()) && calculateAiDataList[i].id != "1" && (calculateAiDataList[i].id != "2" || !characterAction.buff_controller.CanDefend())) {
                    continue;
                }
                CurrentAiData tempCurrentAiData = new CurrentAiData();
                tempCurrentAiData.index = i;
                tempCurrentAiData.id = calculateAiDataList[i].id;
                // The int Range excludes its maximum, hence the +1: min 2 and max 4 roll 2, 3 or
                // 4.
                tempCurrentAiData.cooldown = UnityEngine.Random.Range(calculateAiDataList[i].cooldownMin, calculateAiDataList[i].cooldownMax + 1);
                tempCurrentAiData.selectActionWeight = calculateAiDataList[i].baseWeight;
                if (CheckCondition(calculateAiDataList[i].id, "weight")) {
                    tempCurrentAiData.selectActionWeight += calculateAiDataList[i].conditionWeight;
                }
                // Level, combo and talent bonuses apply only to a positive weight, so an action
                // with weight 0 stays impossible to pick.
                if (tempCurrentAiData.selectActionWeight > 0) {
                    tempCurrentAiData.selectActionWeight += (calculateAiDataList[i].characterLevelWeight + calculateAiDataList[i].comboLevelWeight + calculateAiDataList[i].talentLevelWeight);
                }
                tempCurrentAiData.actionSuccessChance = calculateAiDataList[i].baseSuccessChance + calculateAiDataList[i].comboLevelSuccessChance;
                if (CheckCondition(calculateAiDataList[i].id, "successchance")) {
                    tempCurrentAiData.actionSuccessChance += calculateAiDataList[i].conditionSuccessChance;
                }
                // This call also sets tempCurrentAiDataPattern, so it must run before the pattern
                // is copied on the next line.
                tempCurrentAiData.actionSuccessChance += CalculateSphereOutputChance(tempCurrentAiData.id);
                tempCurrentAiData.pattern = tempCurrentAiDataPattern;
                tempCurrentAiData.element = CalculateElementWithId(tempCurrentAiData.id);
                if (calculateAiDataList[i].type == "atk") {
                    sumWeightAtkAction += tempCurrentAiData.selectActionWeight;
                    currentAtkAiDataList.Add(tempCurrentAiData);
                } else if (calculateAiDataList[i].type == "def") {
                    currentDefAiDataList.Add(tempCurrentAiData);
                }
            }
        }
    }

    /// <summary>
    /// CalculateAiData is a struct, so each of these helpers changes a copy and returns it for the
    /// caller to store back into the list.
    /// </summary>
    private CalculateAiData SetWaitTurn(CalculateAiData aiData, int value) {
        aiData.currentWaitTurn = value;
        return aiData;
    }

    private CalculateAiData SetIsWaitTurn(CalculateAiData aiData, bool value) {
        aiData.isSetWaitTurn = value;
        return aiData;
    }

    private CalculateAiData SetUseCount(CalculateAiData aiData, int value) {
        aiData.useCount = value;
        return aiData;
    }

    /// <summary>
    /// Called only when the action has a buff_ attribute. The key becomes the buff type and its
    /// value plus one the turn count, so the EndTurn of the turn it was set in does not use up a
    /// turn. A value of 2 is stored as 3 and lasts through two more turns.
    /// </summary>
    private void SetCurrentBuff(string id) {
        PvPAiAction tempAiData = baseAiDataList.Find(x => x._id.Equals(id));
        PvPAiAttribute tempAiAttributeBuff = tempAiData._attributeList.Find(x => x._key.Contains("buff_"));
        ActionBuffData spamActionBuffData = currentBuffList.Find(x => x.buffType.Equals(tempAiAttributeBuff._key));
        if (spamActionBuffData == default(ActionBuffData)) {
            currentBuffList.Add(new ActionBuffData(tempAiAttributeBuff._key, int.Parse(tempAiAttributeBuff._value) + 1));
        } else {
            // Using the action again resets the existing entry's count instead of adding a second
            // one; ActionBuffData is a class, so the found instance is changed in place.
            spamActionBuffData.value = int.Parse(tempAiAttributeBuff._value) + 1;
        }
    }

    /// <summary>
    /// Every condition on the attribute must pass; the loop stops at the first failure. An
    /// attribute that is missing or has no condition list gives false, and so does an empty list.
    /// </summary>
    private bool CheckCondition(string groupId, string type) {
        PvPAiAction tempAiData = baseAiDataList.Find(x => x._id.Equals(groupId));
        PvPAiAttribute tempAiAttribute = null;
        bool isPass = false;
        if (type == "weight") {
            tempAiAttribute = tempAiData._attributeList.Find(x => x._key.Equals("conditionweight"));
        } else if (type == "successchance") {
            tempAiAttribute = tempAiData._attributeList.Find(x => x._key.Equals("successchancecondition"));
        }
        
        if (tempAiAttribute != default(PvPAiAttribute) && tempAiAttribute._conditionList != default(List<PvPAiCondition>)) {
            for (int j = 0; j < tempAiAttribute._conditionList.Count; j++) {
                // Condition keys have the form "condition-subject", such as "have-buff" or
                // "less-hp".
                string[] tempConditionKey = tempAiAttribute._conditionList[j]._key.Split('-');
                string condition = tempConditionKey[0];
                string subject = tempConditionKey[1];

                if (condition == "have") {
                    // The value is looked up by the same key, so with two conditions sharing a
                    // key, both read the first one's value.
                    string conditionValue = FindStringValueOfAttributeFromAttributeList(tempAiAttribute._conditionList, condition + "-" + subject);
                    if (subject == "action") {
                        isPass = CheckAction(conditionValue);
                    } else if (subject == "buff") {
                        isPass = CheckBuff(conditionValue);
                    } else if (subject == "statuseffect") {
                        isPass = CheckStatusEffect(conditionValue);
                    }
                } else if (condition == "more") {
                    int conditionValue = FindIntValueOfAttributeFromAttributeList(tempAiAttribute._conditionList, condition + "-" + subject);
                    // Compares against a percentage of the maximum: "less-hp" 30 with maxhp 200
                    // passes while hp is below 60. Subjects other than hp and mp read as 0.
                    isPass = FindCharacterValue(subject) > ((conditionValue * FindCharacterValue("max" + subject)) / 100);
                } else if (condition == "less") {
                    int conditionValue = FindIntValueOfAttributeFromAttributeList(tempAiAttribute._conditionList, condition + "-" + subject);
                    isPass = FindCharacterValue(subject) < ((conditionValue * FindCharacterValue("max" + subject)) / 100);
                }
                if (!isPass) {
                    break;
                }
            }
        }
        return isPass;
    }

    private bool CheckStatusEffect(string value) {
        // Status effects are matched on "<buffType>-<duration_type>".
        return characterAction.buff_controller._buffDataList.Find(x => x._buffType + "-" + x._duration_type == value) != default(BuffData);
    }

    private bool CheckBuff(string value) {
        return currentBuffList.Find(x => x.buffType.Equals(value)) != default(ActionBuffData);
    }

    private bool CheckAction(string value) {
        return currentAction.Equals(value);
    }

    /// <summary>
    /// Ids "1" and "2", and skills whose pattern starts with "X", get a random element weighted by
    /// the character's chances. Other skills use the first digit of their pattern, and digits 0..5
    /// map to water, earth, wind, fire, dark and light.
    /// </summary>
    private string CalculateElementWithId(string groupId) {
        string element = "";
        string elementDigit;
        if (groupId != "1" && groupId != "2") {
            Skill tempSkill = characterData._learnSkillList.Find(x => x._group_id.Equals(groupId));
            elementDigit = tempSkill._pattern[0].ToString();
        } else {
            elementDigit = string.Empty;
        }
        if (elementDigit == string.Empty || elementDigit == "X") {
            element = CalculateElementWithDigit("X");
        } else {
            element = elementDigit;
        }

        if (element == "0") {
            element = "water";
        } else if (element == "1") {
            element = "earth";
        } else if (element == "2") {
            element = "wind";
        }else if(element == "3") {
            element = "fire";
        }else if (element == "4") {
            element = "dark";
        }else if (element == "5") {
            element = "light";
        }
        return element;
    }

    private string CalculateElementWithDigit(string digit) {
        string returnString = digit;
        if (digit == "X") {
            int[] elementChanceList = new int[6]{
                int.Parse(characterData._status._water_chance),
                int.Parse(characterData._status._earth_chance),
                int.Parse(characterData._status._wind_chance),
                int.Parse(characterData._status._fire_chance),
                int.Parse(characterData._status._dark_chance),
                int.Parse(characterData._status._light_chance)
            };
            int sumElementChance = 0;
            foreach (int elementChance in elementChanceList) {
                sumElementChance += elementChance;
            }
            // The roll is subtracted until it goes negative, then the last index is used. With
            // chances [10, 20, 30, 0, 0, 40] a roll of 25 goes 15, then -5, giving 1 (earth). A
            // roll of 10 reaches 0 and continues, also landing on earth. Elements with chance 0
            // are never chosen.
            int randomElement = UnityEngine.Random.Range(0, sumElementChance);
            int index = 0;
            while (randomElement >= 0) {
                randomElement -= elementChanceList[index++];
            }
            returnString = (index - 1).ToString();
        }
        return returnString;
    }

    /// <summary>
    /// Averages the character's chance for each sphere in the skill pattern and returns that
    /// average as a percent of all chances, rounded up. Ids with no learned skill return 0 and
    /// leave the stored pattern unchanged.
    /// </summary>
    private int CalculateSphereOutputChance(string groupId) {
        Skill tempSkill = characterData._learnSkillList.Find(x => x._group_id.Equals(groupId));
        int sphereOutputChance = 0;

        if (tempSkill != default(Skill)) {
            int sphereSum = int.Parse(characterData._status._fire_chance)
                            + int.Parse(characterData._status._water_chance)
                            + int.Parse(characterData._status._wind_chance)
                            + int.Parse(characterData._status._earth_chance)
                            + int.Parse(characterData._status._dark_chance)
                            + int.Parse(characterData._status._light_chance);
            string tempString = string.Empty;
            string spherePattern = string.Empty;
            string lastSphereId = string.Empty;

            spherePattern = tempSkill._pattern;
            for (int i = 0; i < spherePattern.Length; i++) {
                string currentSphereId = spherePattern[i].ToString();

                // "X" is rolled again here, on its own, and "Y" repeats the sphere before it. A
                // leading "Y" resolves to nothing and adds 0, and so does any other character, but
                // each one still counts in the length.
                if (currentSphereId == "X") {
                    currentSphereId = CalculateElementWithDigit(currentSphereId);
                } else if (currentSphereId == "Y") {
                    currentSphereId = lastSphereId;
                }

                if (currentSphereId == "0") {
                    sphereOutputChance += int.Parse(characterData._status._water_chance);
                } else if (currentSphereId == "1") {
                    sphereOutputChance += int.Parse(characterData._status._earth_chance);
                } else if (currentSphereId == "2") {
                    sphereOutputChance += int.Parse(characterData._status._wind_chance);
                } else if (currentSphereId == "3") {
                    sphereOutputChance += int.Parse(characterData._status._fire_chance);
                } else if (currentSphereId == "4") {
                    sphereOutputChance += int.Parse(characterData._status._dark_chance);
                } else if (currentSphereId == "5") {
                    sphereOutputChance += int.Parse(characterData._status._light_chance);
                }

                lastSphereId = currentSphereId;
                tempString += currentSphereId;
            }
            tempCurrentAiDataPattern = tempString;
            // Example: with chances water 30, fire 15 and a total of 100, pattern "0Y3" adds 30 +
            // 30 + 15 = 75. Integer division by 3 gives 25, and 25/100 percent is 25.
            sphereOutputChance /= spherePattern.Length;
            sphereOutputChance = Mathf.CeilToInt((float)((float)sphereOutputChance / (float)sphereSum) * 100);
        }

        return sphereOutputChance;
    }

    private int CalculateCharacterLevelWeight(double _characterLevelWeight) {
        int characterLevelWeight = 0;
        characterLevelWeight = (int)((int.Parse(characterData._lv)) * _characterLevelWeight);
        return characterLevelWeight;
    }

    private int CalculateComboLevelWeight(int _comboLevelWeight, string groupId) {
        Skill tempSkill = characterData._learnSkillList.Find(x => x._group_id.Equals(groupId));
        if (tempSkill == default(Skill)) {
            return 0;
        }
        return int.Parse(tempSkill._level) * _comboLevelWeight;
    }

    /// <summary>
    /// Adds up the levels of learned talents listed in the skill's talent list, then multiplies the
    /// total by the factor; it is 0 when no skill is learned.
    /// </summary>
    private int CalculateTalentLevelWeight(int _talentLevelWeight, string groupId) {
        int talentLevelWeight = 0;
        int tempTalentLevel = 0;
        Skill tempSkill = characterData._learnSkillList.Find(x => x._group_id.Equals(groupId));
        for (int i = 0; i < characterData._learnTalentList.Count; i++) {
            if (tempSkill != default(Skill)) {
                if (tempSkill._talent_list.Contains(characterData._learnTalentList[i]._id)) {
                    tempTalentLevel += int.Parse(characterData._learnTalentList[i]._level);
                }
            }
        }
        talentLevelWeight = tempTalentLevel * _talentLevelWeight;
        return talentLevelWeight;
    }

    /// <summary>
    /// Matches on a substring of the key, so any key containing "buff_" counts.
    /// </summary>
    private bool FindWordOfAttributeFromAttributeList(List<PvPAiAttribute> _list, string _word) {
        PvPAiAttribute tempAttribute = _list.Find(x => x._key.Contains(_word));
        if (tempAttribute == default(PvPAiAttribute)) {
            return false;
        }
        return true;
    }

    private int FindIntValueOfAttributeFromAttributeList(List<PvPAiAttribute> _list, string _key) {
        return Convert.ToInt32(FindValueOfAttributeFromAttributeList(_list, _key));
    }

    private double FindFloatValueOfAttributeFromAttributeList(List<PvPAiAttribute> _list, string _key) {
        return Convert.ToDouble(FindValueOfAttributeFromAttributeList(_list, _key));
    }

    private string FindStringValueOfAttributeFromAttributeList(List<PvPAiAttribute> _list, string _key) {
        return Convert.ToString(FindValueOfAttributeFromAttributeList(_list, _key));
    }

    /// <summary>
    /// Gives a boxed 0 when the key is missing, an int when the value parses as one, and otherwise
    /// the raw string. That lets the double lookup read decimals such as "0.5", which int.TryParse
    /// turns down.
    /// </summary>
    private object FindValueOfAttributeFromAttributeList(List<PvPAiAttribute> _list, string _key) {
        PvPAiAttribute tempAttribute = _list.Find(x => x._key.Equals(_key));
        if (tempAttribute == default(PvPAiAttribute)) {
            return 0;
        }
        if (int.TryParse(tempAttribute._value, out int value)) {
            return value;
        }
        return tempAttribute._value;
    }

    private float FindCharacterValue(string _key) {
        float value = 0;
        if (_key == "hp") {
            value = characterAction.current_hitpoint;
        } else if (_key == "maxhp") {
            value = characterAction.Hit_point;
        } else if (_key == "mp") {
            value = characterAction.current_manapoint;
        } else if (_key == "maxmp") {
            value = characterAction.Stat_Manapoint;
        }
        return value;
    }

    /// <summary>
    /// A class rather than a struct, so entries found in currentBuffList can be changed in place.
    /// </summary>
    public class ActionBuffData {
        public string buffType;
        public int value;
        public ActionBuffData(string _buffType, int _value) {
            this.buffType = _buffType;
            this.value = _value;
        }
    }

    /// <summary>
    /// Values derived once for each action, plus the counters currentWaitTurn, useCount and
    /// isSetWaitTurn, which change across turns.
    /// </summary>
    public struct CalculateAiData {
        public string id;
        public string type;
        public int cooldownMin;
        public int cooldownMax;
        public int baseWeight;
        public int conditionWeight;
        public int characterLevelWeight;
        public int comboLevelWeight;
        public int talentLevelWeight;
        public int baseSuccessChance;
        public int conditionSuccessChance;
        public int comboLevelSuccessChance;
        public int waitTurn;
        public int currentWaitTurn;
        public int useCount;
        public bool addBuff;
        public bool isSetWaitTurn;
    }

    /// <summary>
    /// A single rebuild's view of one action. index points back to its calculateAiDataList entry so
    /// that changes land there.
    /// </summary>
    public struct CurrentAiData {
        public string id;
        public string element;
        public string pattern;
        public int index;
        public int cooldown;
        public int selectActionWeight;
        public int actionSuccessChance;
    }
}
