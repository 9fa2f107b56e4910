/*
 * Runs automatic play in the battle and dungeon scenes through a chain of Unity coroutines.
 * StartAuto checks the enable flag, marks a run active and picks a mode from the lower-cased scene
 * name. It then launches either the battle loop, which selects spheres, attacks and blocks on
 * request, or the dungeon loop, which uses potions, presses the go button and answers crossroad,
 * chest and minigame events. Scene objects are handed in through the SetComponent, SetCrossroad,
 * SetTreasureChest and SetMinigame methods before the coroutines touch them. The coroutines share
 * state through currentMode, battleResult, isEventReady and isRepeatCheckEvent. StopOldAuto halts
 * every coroutine by name or by stored enumerator, clears that state and restores the normal time
 * scale.
 */
using com.pelroFen.chaosSphere.common.networkObject;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoPlayController : MonoBehaviour
{

    /// <summary>
    /// Never assigned in this class, so it must be set from outside before any battle, combo or
    /// tutorial query reads the current character.
    /// </summary>
    public CharacterManager characterManager;

    /// <summary>
    /// Holds "battle", "dungeon" or empty; SelectAutoMode branches on it.
    /// </summary>
    public string currentMode;
    /// <summary>
    /// A progress label written at each stage (for example "runbattleflow_running" or
    /// "endbattlewin"); nothing in this class branches on it.
    /// </summary>
    public string currentStep;
    /// <summary>
    /// Holds "win", "lose" or empty; RunBattleFlow fills it when the fight ends and StopBattle
    /// appends it to currentStep before clearing it.
    /// </summary>
    public string battleResult;
    /// <summary>
    /// Gates StartAuto; none of the stop or reset methods clear it.
    /// </summary>
    public bool enableAuto;
    /// <summary>
    /// True while a run is in progress, so StartAuto cannot start a second run on top of it.
    /// </summary>
    public bool isActiveAuto;
    public bool isButtonOn;
    /// <summary>
    /// Handshake flag for dungeon events: it is set when an event controller is registered or an
    /// event is detected, each event coroutine waits for it at its start and clears it at its end,
    /// and RunBoardgameFlow waits for it to drop.
    /// </summary>
    public bool isEventReady;
    /// <summary>
    /// Set only by crossroad events, so RunBoardgameFlow checks again for an event after the chosen
    /// path has been walked.
    /// </summary>
    public bool isRepeatCheckEvent;
    public bool isSpeed2X;

    /// <summary>
    /// Skill group ids kept out of combo use; RunAutoBattle rebuilds it at the start of every
    /// battle from the autocombo preference.
    /// </summary>
    List<string> EXCEPTSKILLLIST = new List<string>();
    /// <summary>
    /// Group ids that are copied into EXCEPTSKILLLIST for the matching job only when autocombo is
    /// "atk".
    /// </summary>
    List<string> EXCEPTWARRIORSKILLLIST = new List<string> { "3102" , "3105" };
    List<string> EXCEPTMAGESKILLLIST = new List<string> { "3202" , "3205" };
    List<string> EXCEPTRANGERSKILLLIST = new List<string> { "3402" , "3404" };
    List<string> EXCEPTTHIEFSKILLLIST = new List<string> { "3302" , "3305" };

    Auto_Battle_Button autoButton;
    GenSphere generator;
    Attack_Controller attackController;
    Character_Action player;

    Player_Moving playerMoving;
    Cross_Road_Control crossroadController;
    Dungeon_Treasure_Controller chestController;
    Minigame_Button minigameController_OK;
    Minigame_Button minigameController_CANCEL;

    Game_Sound_Manager SoundManager;

    /// <summary>
    /// Indexes of the spheres to tap, in tap order; RunBattleFlow clears it every turn before a
    /// selection method fills it.
    /// </summary>
    List<int> selectSphereIndexList;
    /// <summary>
    /// Kept so StopDungeon can halt it, because StopCoroutine with a string only stops coroutines
    /// that were started by name.
    /// </summary>
    IEnumerator currentEventInDungeon;
    /// <summary>
    /// Kept for the same reason as currentEventInDungeon, but for the attack coroutine that
    /// StopBattle halts.
    /// </summary>
    IEnumerator currentAttackInBattle;
    /// <summary>
    /// Realtime wait before the first dungeon turn; RunAutoDungeon replaces it with 1 after using
    /// it once.
    /// </summary>
    float startMoveDelayTime;
    /// <summary>
    /// Added at half its value to each of the two waits in one dungeon turn, then cleared, so a
    /// value of 2 adds 1 second to each wait for one turn only.
    /// </summary>
    float extraDelayTime;

    /// <summary>
    /// 2 lets every skill combo, 1 excludes the job's listed groups, 0 disables combos, because
    /// CheckPossibleCombo needs a value above 0.
    /// </summary>
    int autoComboMode;

    void Start()
    {
        // The list exists only after Start, so no battle selection may run before this object has
        // started.
        selectSphereIndexList = new List<int>();
    }

    /// <summary>
    /// Battle scene references; RunAutoBattle waits until player is set, but generator and
    /// attackController must be set by then too.
    /// </summary>
    public void SetComponent(GenSphere newGenerator, Attack_Controller newAttackController, Character_Action newPlayer)
    {
        generator = newGenerator;
        attackController = newAttackController;
        player = newPlayer;
    }

    /// <summary>
    /// Dungeon scene reference plus the delay before the first move.
    /// </summary>
    public void SetComponent(Player_Moving newPlayer, float newDelay)
    {
        playerMoving = newPlayer;
        startMoveDelayTime = newDelay;
    }

    public void SetButton(Auto_Battle_Button newButton)
    {
        autoButton = newButton;
    }

    /// <summary>
    /// Registering any event controller also raises isEventReady, which releases the matching event
    /// coroutine waiting at its start.
    /// </summary>
    public void SetCrossroad(Cross_Road_Control newCrossroad)
    {
        crossroadController = newCrossroad;
        isEventReady = true;
    }

    public void SetTreasureChest(Dungeon_Treasure_Controller newChest)
    {
        chestController = newChest;
        isEventReady = true;
    }

    public void SetMinigame(Minigame_Button newOK, Minigame_Button newCancel)
    {
        minigameController_OK = newOK;
        minigameController_CANCEL = newCancel;
        isEventReady = true;
    }

    public void SetExtraDelayTime(float newDelay)
    {
        extraDelayTime = newDelay;
    }

    /// <summary>
    /// Exists so the minigame delegates can change a label through a single method call.
    /// </summary>
    public void SetTextToUILabel(UILabel newLabel, string newString)
    {
        newLabel.text = newString;
    }

    public void Set_EnableAuto(bool value)
    {
        enableAuto = value;
    }

    public void Set_ActiveAuto(bool value)
    {
        isActiveAuto = value;
    }

    public void Set_ButtonOn(bool value)
    {
        isButtonOn = value;
    }

    /// <summary>
    /// Saves the choice as 0 or 1 under "ButtonSpeed2X" only when updateData is true; the new time
    /// scale is applied at once in either case.
    /// </summary>
    public void SetSpeed2X(bool value, bool updateData = false)
    {
        isSpeed2X = value;

        if (updateData)
        {
            PlayerPrefs.SetInt("ButtonSpeed2X", System.Convert.ToInt16(value));
        }

        SetSpeed();
    }

    public bool Get_EnableAuto()
    {
        return enableAuto;
    }

    public bool Get_ActiveAuto()
    {
        return isActiveAuto;
    }

    public bool Get_ButtonOn()
    {
        return isButtonOn;
    }

    public bool Get_PassTutorial()
    {

        // An empty progress value returns false without parsing; otherwise the value must be
        // numeric and at least 1200, so "1150" gives false and "1200" gives true, while a
        // non-numeric value makes int.Parse throw.
        return (characterManager.GetCurrentPlayerCharacter()._tutorialProgress != string.Empty) && (!(int.Parse(characterManager.GetCurrentPlayerCharacter()._tutorialProgress) < 1200));
    }

    public bool CheckPlayerIsAvailable()
    {
        // Returns false only in the battle scene when no player has been registered; every other
        // scene passes.
        return player != null || GameSceneUtility.GetCurrentSceneName().ToLower() != "battle";
    }

    public bool CheckPlayerMovingIsAvailable()
    {
        // Returns false only in the dungeon scene when no Player_Moving has been registered.
        return playerMoving != null || GameSceneUtility.GetCurrentSceneName().ToLower() != "dungeon";
    }

    public void StartAuto()
    {
        // Ignored when auto is disabled or already running.
        if (enableAuto && !isActiveAuto)
        {
            CheckAutoMode();
        }
    }

    /// <summary>
    /// Full shutdown: both mode loops stop, state is reset and the button is switched off, and
    /// hidden as well when isHideButton is true.
    /// </summary>
    public void StopOldAuto(bool isHideButton = false)
    {
        StopBattle();
        StopDungeon();

        ResetAuto();

        if (autoButton != null)
        {
            autoButton.Button_Off();

            if (isHideButton)
            {
                autoButton.HideButton();
            }
        }
    }

    /// <summary>
    /// With returnSpeed false the 2x flag survives, which the end-of-battle and tower-wave paths
    /// use to keep speed between fights; currentStep becomes "endbattle" plus the result, such as
    /// "endbattlewin".
    /// </summary>
    void StopBattle(bool returnSpeed = true)
    {
        Debug.Log("Stop Event Battle");
        // These names match the string StartCoroutine calls below, so only coroutines started by
        // name are stopped here.
        StopCoroutine("RunAutoBattle");
        StopCoroutine("RunEndBattleFlow");
        StopCoroutine("RunBlockFlow");
        StopCoroutine("RunBattleFlow");

        if (currentAttackInBattle != null)
        {
            StopCoroutine(currentAttackInBattle);
        }

        currentStep = "endbattle" + battleResult;
        battleResult = string.Empty;
        isActiveAuto = false;

        if (returnSpeed)
        {
            isSpeed2X = false;
        }

        SetSpeed();
    }

    /// <summary>
    /// Unlike StopBattle, this always drops the 2x speed.
    /// </summary>
    void StopDungeon()
    {
        Debug.Log("Stop Event Dungeon");
        StopCoroutine("RunAutoDungeon");
        StopCoroutine("RunBoardgameFlow");

        if (currentEventInDungeon != null)
        {
            StopCoroutine(currentEventInDungeon);
        }

        isEventReady = false;
        isActiveAuto = false;
        isSpeed2X = false;

        SetSpeed();
    }

    /// <summary>
    /// Leaves enableAuto and isSpeed2X untouched, so a later StartAuto can run again at the speed
    /// chosen by the stop methods.
    /// </summary>
    void ResetAuto()
    {
        isActiveAuto = false;
        isButtonOn = false;
        isEventReady = false;
        currentMode = string.Empty;
        currentStep = string.Empty;
        battleResult = string.Empty;
    }

    /// <summary>
    /// Sets currentStep to, for example, "startautobattlemode"; in any other scene currentMode is
    /// left as it was.
    /// </summary>
    void CheckAutoMode()
    {
        isActiveAuto = true;

        if (autoButton != null)
        {
            autoButton.Button_On();
        }

        currentStep = "startauto" + GameSceneUtility.GetCurrentSceneName().ToLower() + "mode";

        if (GameSceneUtility.GetCurrentSceneName().ToLower() == "battle")
        {
            currentMode = "battle";
        }
        else if (GameSceneUtility.GetCurrentSceneName().ToLower() == "dungeon")
        {
            currentMode = "dungeon";
        }

        SetSpeed();
        SelectAutoMode();
    }

    /// <summary>
    /// Checks whether the battle already ended before auto was switched on: a finished win goes
    /// straight to the end-of-battle flow, a loss stops auto and hides the button, and isWinning is
    /// tested before isDead.
    /// </summary>
    void SelectAutoMode()
    {
        if (currentMode == "battle")
        {
            if (player.isWinning)
            {
                battleResult = "win";
            }
            else if (player.isDead)
            {
                battleResult = "lose";
            }

            if (battleResult == string.Empty)
            {
                StartCoroutine("RunAutoBattle");
            }
            else if (battleResult == "lose")
            {
                StopOldAuto();
                autoButton.HideButton();
            }
            else if (battleResult == "win")
            {
                StartCoroutine("RunEndBattleFlow");
            }
        }
        else if (currentMode == "dungeon")
        {
            StartCoroutine("RunAutoDungeon");
        }
    }

    IEnumerator RunAutoBattle()
    {
        currentStep = "runautobattle";
        // Waits until the player is registered, the monster has started and the generator reports
        // its spheres created.
        yield return new WaitUntil(() => player != null && player.isMonsterStart && generator.getIsCreate());


        // An empty or "on" preference gives 2, "atk" gives 1, "off" gives 0; any other value keeps
        // the previous autoComboMode.
        if (PlayerPrefs.GetString("autocombo") == string.Empty || PlayerPrefs.GetString("autocombo") == "on")
        {
            autoComboMode = 2;
        }
        else if (PlayerPrefs.GetString("autocombo") == "atk")
        {
            autoComboMode = 1;
        }
        else if (PlayerPrefs.GetString("autocombo") == "off")
        {
            autoComboMode = 0;
        }

        if (autoComboMode == 2)
        {
            EXCEPTSKILLLIST.Clear();
        }
        else if (autoComboMode == 1)
        {
            EXCEPTSKILLLIST.Clear();

            if (characterManager.GetCurrentPlayerCharacter()._job.ToLower() == "warrior")
            {
                EXCEPTSKILLLIST.AddRange(EXCEPTWARRIORSKILLLIST);
            }
            else if (characterManager.GetCurrentPlayerCharacter()._job.ToLower() == "mage")
            {
                EXCEPTSKILLLIST.AddRange(EXCEPTMAGESKILLLIST);
            }
            else if (characterManager.GetCurrentPlayerCharacter()._job.ToLower() == "ranger")
            {
                EXCEPTSKILLLIST.AddRange(EXCEPTRANGERSKILLLIST);
            }
            else if (characterManager.GetCurrentPlayerCharacter()._job.ToLower() == "thief")
            {
                EXCEPTSKILLLIST.AddRange(EXCEPTTHIEFSKILLLIST);
            }
        }

        // Blocking runs alongside and is not awaited; only RunBattleFlow is awaited, and it is
        // what sets battleResult.
        StartCoroutine("RunBlockFlow");
        yield return StartCoroutine("RunBattleFlow");

        if (battleResult == "lose")
        {
            StopOldAuto();
            autoButton.HideButton();
        }
        else if (battleResult == "win")
        {
            StartCoroutine("RunEndBattleFlow");
        }
    }

    /// <summary>
    /// Chooses the wrap-up path from the character's play mode and battle type: a plain fight (both
    /// empty) closes the loot panel, a boss fight stops auto after the EXP panel shows, a "toc" run
    /// continues to the next wave, and "pvp" stops auto.
    /// </summary>
    IEnumerator RunEndBattleFlow()
    {
        currentStep = "runendbattleflow";

        if ((characterManager.GetCurrentPlayerCharacter()._currentPlayMode == string.Empty) && (characterManager.GetCurrentPlayerCharacter()._currentBattleType == string.Empty))
        {
            // GameObject.Find walks this full hierarchy path and returns only an active object.
            UIPanel resultPanel = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel").GetComponent<UIPanel>();
            // Waits for the panel to be fully faded in, compared exactly against 1.
            yield return new WaitUntil(() => resultPanel.alpha == 1f);
            yield return new WaitForSecondsRealtime(1f);

            ClickAndChangeScene nextButton = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel/Continue_Button").GetComponent<ClickAndChangeScene>();
            nextButton.HideResult();
            // Keeps 2x speed; isActiveAuto is cleared, so a new StartAuto is needed for the next
            // fight.
            StopBattle(false);

        }
        else
        {
            if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == string.Empty)
            {
                if (characterManager.GetCurrentPlayerCharacter()._currentBattleType == "boss" || characterManager.GetCurrentPlayerCharacter()._currentBattleType == "special_boss")
                {
                    Debug.Log("End boss Battle");
                    UIPanel resultPanel = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/EXP_Panel").GetComponent<UIPanel>();
                    yield return new WaitUntil(() => resultPanel.alpha == 1f);
                    yield return new WaitForSecondsRealtime(1f);

                    StopOldAuto();
                    autoButton.HideButton();

                    yield break;
                }
            }

            if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
            {
                Debug.Log("End toc Battle");
                // Continues only while the tower run is on and the next wave has not started; if
                // the tower has ended, auto stops; any other state is only logged.
                if (player.towerOfChampionController.isStartTower && !player.towerOfChampionController.isStartWave)
                {
                    UIPanel resultPanel = GameObject.Find("UI/Camera/Anchor/Continue_Wave_Panel").GetComponent<UIPanel>();
                    // Waits until the continue panel has slid to x = 0.
                    yield return new WaitUntil(() => resultPanel.transform.localPosition.x == 0f);
                    yield return new WaitForSecondsRealtime(1f);

                    TOC_Wave tocWave = resultPanel.transform.Find("Continue").GetComponent<TOC_Wave>();
                    tocWave.ContinueWave();

                    yield return new WaitForSecondsRealtime(1f);
                    StopBattle(false);

                    // Restarts the whole battle cycle for the next wave, which rebuilds the combo
                    // settings too.
                    StartCoroutine("RunAutoBattle");
                }
                else if (!player.towerOfChampionController.isStartTower)
                {
                    Debug.Log("end toc");
                    StopOldAuto();
                    autoButton.HideButton();
                }
                else
                {
                    Debug.Log("bug");
                }
            }
            else if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
            {
                StopOldAuto();
                autoButton.HideButton();
            }
        }

    }

    /// <summary>
    /// Each time the game raises player.autoBlock, the loop waits 0.5 s of scaled time, clears the
    /// flag and blocks; the flag is cleared first, so every block needs a fresh request.
    /// </summary>
    IEnumerator RunBlockFlow()
    {
        while (!player.isWinning && !player.isDead)
        {
            yield return new WaitUntil(() => player.autoBlock);
            yield return new WaitForSeconds(0.5f);
            player.autoBlock = false;

            attackController.Block();
        }
    }

    /// <summary>
    /// One pass per turn: wait 1 s, recheck for the end of the fight, wait for blocking to settle,
    /// choose a combo or a normal attack, and run that attack to completion before looping.
    /// </summary>
    IEnumerator RunBattleFlow()
    {
        currentStep = "runbattleflow_start";

        while (!player.isWinning && !player.isDead)
        {
            Debug.Log("Run Battle");
            currentStep = "runbattleflow_running";

            yield return new WaitForSeconds(1f);

            if (!player.isWinning && !player.isDead)
            {
                // Keeps an attack from starting during a pending or running block, but also
                // releases when the fight ends.
                yield return new WaitUntil(() => (!player.isBlock && !player.autoBlock) || player.isWinning || player.isDead);

                selectSphereIndexList.Clear();

                string useComboPattern = CheckPossibleCombo();
                
                if (useComboPattern == string.Empty)
                {
                    // An empty pattern from CheckPossibleCombo means no combo fits, so the normal
                    // element attack is used.
                    currentAttackInBattle = NormalAttackFlow();
                }
                else
                {
                    currentAttackInBattle = ComboAttackFlow(useComboPattern);
                }

                yield return StartCoroutine(currentAttackInBattle);
            }
        }

        if (player.isWinning)
        {
            battleResult = "win";
        }
        else if (player.isDead)
        {
            battleResult = "lose";
        }
    }

    /// <summary>
    /// Taps each chosen sphere 0.3 s apart and attacks 0.5 s later, so four spheres take 1.7 s of
    /// scaled time, then waits until the attack finishes and spheres are created again, or the
    /// fight ends.
    /// </summary>
    IEnumerator NormalAttackFlow()
    {
        SelectSphere();

        for (int i = 0; i < selectSphereIndexList.Count; i++)
        {
            yield return new WaitForSeconds(0.3f);
            generator.sphereDataList[selectSphereIndexList[i]].SelectSphere();
        }

        yield return new WaitForSeconds(0.5f);
        attackController.Attack();

        yield return new WaitUntil(() => (!player.isAttacking && generator.getIsCreate()) || player.isWinning || player.isDead);
    }

    /// <summary>
    /// Same timing as NormalAttackFlow, but the spheres follow the combo pattern.
    /// </summary>
    IEnumerator ComboAttackFlow(string useComboPattern)
    {
        SelectComboSphere(useComboPattern);

        for (int i = 0; i < selectSphereIndexList.Count; i++)
        {
            yield return new WaitForSeconds(0.3f);
            generator.sphereDataList[selectSphereIndexList[i]].SelectSphere();
        }

        yield return new WaitForSeconds(0.5f);
        attackController.Attack();

        yield return new WaitUntil(() => (!player.isAttacking && generator.getIsCreate()) || player.isWinning || player.isDead);
    }

    /// <summary>
    /// Selects every sphere of the element CheckHighDmgElement returns, in sphereDataList order.
    /// </summary>
    void SelectSphere()
    {
        int highDmgElementt = CheckHighDmgElement();

        List<Button_Action> findSphere = generator.sphereDataList.FindAll(x => x.id == highDmgElementt);

        for (int i = 0; i < findSphere.Count; i++)
        {
            selectSphereIndexList.Add(findSphere[i].index);
        }
    }

    /// <summary>
    /// Each pattern digit is an element id, and the first sphere of that id not yet picked is
    /// added; a digit with no free sphere is skipped, so "1123" picks two different spheres of id
    /// 1, and the selection can be shorter than the pattern.
    /// </summary>
    void SelectComboSphere(string useComboPattern)
    {
        for (int i = 0; i < useComboPattern.Length; i++)
        {
            int checkNumber = useComboPattern[i] - '0';

            int findIndex;

            if (selectSphereIndexList.Count > 0)
            {
                findIndex = generator.sphereDataList.FindIndex(x => x.id == checkNumber && !selectSphereIndexList.Contains(x.index));
            }
            else
            {
                findIndex = generator.sphereDataList.FindIndex(x => x.id == checkNumber);
            }

            if (findIndex != -1)
            {
                selectSphereIndexList.Add(generator.sphereDataList[findIndex].index);
            }
        }
    }

    /// <summary>
    /// Returns the digit pattern to tap, or empty to fall back to a normal attack. For each skill
    /// that passes CheckCanUseCombo it counts spheres per element, skips the skill if any element
    /// is short, fills X and Y wildcards with one element, and finally returns the pattern of the
    /// usable skill with the highest level digit.
    /// </summary>
    string CheckPossibleCombo()
    {
        string useComboPattern = string.Empty;

        if (player.buff_controller.CanUseCombo())
        {
            if (autoComboMode > 0)
            {
                // Six counters, one per element id 0 to 5; a sphere id outside that range would
                // index past the list.
                List<int> sphereCount = new List<int> { 0, 0, 0, 0, 0, 0 };
                Dictionary<string, string> checkComboPatern = new Dictionary<string, string>();
                int winElement = generator.GetWinElement(player.Monster.element);
                int loseElement = generator.GetLoseElement(player.Monster.element);
                string maxLevel = string.Empty;

                for (int i = 0; i < characterManager.GetCurrentPlayerCharacter()._learnSkillList.Count; i++)
                {
                    // Slots 0 to 5 hold the spheres the pattern needs per element, and slot 6
                    // counts the X and Y wildcards.
                    int[] countUseSphere = new int[7];
                    List<int> checkElementSphere = new List<int>();

                    bool pass = false;
                    bool isRandom = false;
                    if (CheckCanUseCombo(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]))
                    {
                        sphereCount = new List<int> { 0, 0, 0, 0, 0, 0 };

                        for (int j = 0; j < generator.sphereDataList.Count; j++)
                        {
                            sphereCount[generator.sphereDataList[j].id]++;
                        }

                        char[] pattern = characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._pattern.ToCharArray();

                        for (int j = 0; j < pattern.Length; j++)
                        {
                            if (pattern[j] == 'X' || pattern[j] == 'Y')
                            {
                                countUseSphere[6]++;
                                isRandom = true;
                            }
                            else
                            {
                                countUseSphere[(pattern[j] - '0')]++;
                            }
                        }
                        
                        // pass turns true when the pattern needs more of an element than the board
                        // holds, and the skill is then skipped.
                        for (int j = 0; j < 6; j++)
                        {
                            sphereCount[j] -= countUseSphere[j];
                            if (sphereCount[j] < 0)
                            {
                                pass = true;
                            }
                        }

                        if (!pass)
                        {
                            int findIndex = -1;
                            
                            // Candidates for the wildcards are the elements with at least as many
                            // spheres left as there are wildcards; for remaining counts
                            // [2,0,3,1,0,0] and two wildcards, elements 0 and 2 qualify.
                            if (countUseSphere[6] > 0)
                            {
                                do
                                {
                                    // Each search starts just past the last hit, and -1 ends the
                                    // loop.
                                    findIndex = sphereCount.FindIndex(findIndex + 1, x => x >= countUseSphere[6]);
                                    if ( findIndex != -1 )
                                    {
                                        checkElementSphere.Add(findIndex);
                                    }

                                } while (findIndex != -1);
                            }

                            string newPattern = string.Empty;
                            
                            if (isRandom)
                            {
                                bool haveWinSphere = false;
                                // Every candidate element is tried in turn, and the loop stops as
                                // soon as the element from GetWinElement is used.
                                for (int k = 0; k < checkElementSphere.Count && haveWinSphere == false; k++)
                                {
                                    newPattern = string.Empty;
                                    for (int l = 0; l < pattern.Length; l++)
                                    {
                                        //pattern random
                                        if (pattern[l] == 'X' || pattern[l] == 'Y')
                                        {
                                            // Every X and Y gets the same candidate element,
                                            // appended as its digit.
                                            if (checkElementSphere[k] == winElement)
                                            {
                                                newPattern += checkElementSphere[k];
                                                haveWinSphere = true;
                                            }
                                            else
                                            {
                                                //random but use element lose element
                                                if (checkElementSphere[k] == loseElement)
                                                {
                                                    // A candidate equal to the element from
                                                    // GetLoseElement is dropped entirely; the break
                                                    // leaves newPattern empty.
                                                    newPattern = string.Empty;
                                                    break;
                                                }

                                                newPattern += checkElementSphere[k];
                                            }
                                        }
                                        else
                                        {
                                            newPattern += pattern[l];
                                        }
                                    }

                                    // A pattern using the win element always replaces the stored
                                    // one; otherwise the first pattern is stored and later ones
                                    // replace it on a coin flip, since Random.Range(0, 2) returns
                                    // 0 or 1.
                                    if (newPattern != string.Empty)
                                    {
                                        if (checkComboPatern.ContainsKey(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id))
                                        {
                                            if (haveWinSphere)
                                            {
                                                checkComboPatern[characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id] = newPattern;
                                            }
                                            else if (Random.Range(0, 2) > 0)
                                            {
                                                checkComboPatern[characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id] = newPattern;
                                            }
                                        }
                                        else
                                        {
                                            checkComboPatern.Add(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id, newPattern);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A pattern without wildcards is used exactly as written.
                                newPattern = characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._pattern;
                                if (checkComboPatern.ContainsKey(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id))
                                {
                                    checkComboPatern[characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id] = newPattern;
                                }
                                else
                                {
                                    checkComboPatern.Add(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id, newPattern);
                                }
                            }

                            // newPattern holds the last candidate tried, so if that candidate was
                            // dropped this skill is not ranked, even when an earlier candidate was
                            // stored.
                            if (checkComboPatern.Count > 0 && newPattern != string.Empty)
                            {
                                if (maxLevel == string.Empty)
                                {
                                    maxLevel = characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id;
                                }
                                else
                                {
                                    // The level is the fourth character of the skill id, parsed as
                                    // one digit; on a tie the earlier skill is kept.
                                    int newLevel = int.Parse(characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id.Substring(3, 1));
                                    int oldLevel = int.Parse(maxLevel.Substring(3, 1));

                                    if (newLevel > oldLevel)
                                    {
                                        maxLevel = characterManager.GetCurrentPlayerCharacter()._learnSkillList[i]._id;
                                    }
                                }
                            }
                        }
                    }
                }

                // With no usable skill maxLevel stays empty and the normal attack is used.
                if (checkComboPatern.ContainsKey(maxLevel)) {
                    useComboPattern = checkComboPatern[maxLevel];
                }
                else
                {
                    useComboPattern = string.Empty;
                }
            }
        }

        return useComboPattern;
    }

    /// <summary>
    /// A skill qualifies when it has a pattern, its _group_id is not excluded, and the
    /// learned-skill count entry for its _skill_group_id shows fewer uses than _use_count; a
    /// non-numeric _use_count becomes 0, so no count entry can match.
    /// </summary>
    bool CheckCanUseCombo(Skill checkSkill)
    {
        bool getCanUse = false;

        if (checkSkill._pattern != string.Empty)
        {
            getCanUse = !EXCEPTSKILLLIST.Contains(checkSkill._group_id);

            if (getCanUse)
            {
                int maxUse = 0;
                if (!int.TryParse(checkSkill._use_count, out maxUse))
                {
                    maxUse = 0;
                }

                // Holds the index of a matching count entry, not a count; -1 means no entry has
                // uses left.
                int useCount = characterManager.GetCurrentPlayerCharacter()._learnSkillCountList.FindIndex(x => x.getSkillGroupId().Equals(int.Parse(checkSkill._skill_group_id)) && maxUse > x.getUsedCount());

                if (useCount != -1)
                {
                    getCanUse = true;
                }
                else
                {
                    getCanUse = false;
                }
            }
        }
        return getCanUse;
    }

    /// <summary>
    /// Picks the element for a normal attack. If the element from GetLoseElement has at least 3
    /// spheres it is used outright; otherwise the most numerous other element is taken, ties broken
    /// by coin flip, and then possibly swapped for the element from GetWinElement.
    /// </summary>
    int CheckHighDmgElement()
    {
        int useElement = 0;
        int checkMaximun = 0;

        int winElement = generator.GetWinElement(player.Monster.element);
        int loseElement = generator.GetLoseElement(player.Monster.element);

        int[] sphereCount = new int[6];
        for (int i = 0; i < generator.sphereDataList.Count; i++)
        {
            sphereCount[generator.sphereDataList[i].id]++;
        }

        // Testing -1 first keeps -1 out of the array index.
        if (loseElement == -1 || sphereCount[loseElement] < 3)
        {
            // The search starts from element 0, or from element 1 when 0 is the excluded element.
            if (loseElement == 0)
            {
                useElement = 1;
                checkMaximun = sphereCount[1];
            }
            else
            {
                checkMaximun = sphereCount[0];
            }

            for (int i = 1; i < sphereCount.Length; i++)
            {
                if (i == loseElement)
                {
                    continue;
                }

                if (sphereCount[i] > checkMaximun)
                {
                    useElement = i;
                    checkMaximun = sphereCount[i];
                }
                else if (sphereCount[i] == checkMaximun && Random.Range(0, 2) == 0)
                {
                    useElement = i;
                }
            }

            // Switches to the win element when it has spheres and its GetPlusPercent value doubled
            // is at least that of the chosen count; for example, 2 win spheres against 4 chosen
            // switch only if twice the percent for 2 reaches the percent for 4.
            if (winElement >= 0 && sphereCount[winElement] > 0 && winElement != useElement && (generator.GetPlusPercent(sphereCount[winElement]) * 2f) >= generator.GetPlusPercent(sphereCount[useElement]))
            {
                useElement = winElement;
            }

            // When the chosen element has no spheres the result falls back to loseElement, which
            // can be -1, and SelectSphere then selects nothing.
            if (sphereCount[useElement] == 0)
            {
                useElement = loseElement;
            }
        }
        else {
            useElement = loseElement;
        }

        return useElement;
    }

    /// <summary>
    /// Waits for a registered, non-stopped Player_Moving, applies the first-move delay in real
    /// time, and uses 1 s for later runs.
    /// </summary>
    IEnumerator RunAutoDungeon()
    {
        currentStep = "runautodungeon";

        yield return new WaitUntil(() => playerMoving != null && !playerMoving.isStop);
        yield return new WaitForSecondsRealtime(startMoveDelayTime);
        startMoveDelayTime = 1f;

        yield return StartCoroutine("RunBoardgameFlow");
    }

    /// <summary>
    /// One pass per turn while the player has not stopped: delay, scene check, potions, delay,
    /// scene check, roll, then events until none repeat. Every fixed wait here uses real time, so
    /// the dungeon time scale does not shorten it.
    /// </summary>
    IEnumerator RunBoardgameFlow()
    {
        currentStep = "runboardgameflow_start";
        while (CheckPlayerStillInDungeon())
        {
            currentStep = "runboardgameflow_running";
            yield return new WaitForSecondsRealtime(0.5f + extraDelayTime/2f);

            // Leaving the dungeon scene mid-turn ends the loop, and StopDungeon resets the dungeon
            // state.
            if (GameSceneUtility.GetCurrentSceneName().ToLower() != "dungeon")
            {
                StopDungeon();
                break;
            }

            // Repeats while Auto_UsePotion reports a potion used, waiting each time for the item
            // to finish and the player to be idle.
            while (playerMoving.bagController.Auto_UsePotion())
            {
                yield return new WaitUntil(() => playerMoving.Get_FinishUseItem());
                yield return new WaitUntil(() => !playerMoving.isMoving && !playerMoving.isEvent);
                yield return new WaitForSecondsRealtime(0.5f);
            }

            yield return new WaitForSecondsRealtime(0.5f+ extraDelayTime / 2f);

            if (GameSceneUtility.GetCurrentSceneName().ToLower() != "dungeon")
            {
                StopDungeon();
                break;
            }

            extraDelayTime = 0f;

            yield return new WaitUntil(() => !playerMoving.isMoving && !playerMoving.isEvent);
            // Starts the go button's clock and waits until it is hidden again before looking for
            // movement or events.
            playerMoving.goButton.StartClock();
            yield return new WaitUntil(() => !playerMoving.goButton.GetIsShowClock());

            // Crossroad events set isRepeatCheckEvent, so after a direction is chosen the loop
            // waits for the next stop or event on the new path.
            do
            {
                isRepeatCheckEvent = false;
                yield return new WaitUntil(() => !playerMoving.isMoving || playerMoving.isEvent);

                if (playerMoving.isEvent)
                {
                    // Raised before dispatch so an event coroutine's first wait passes; the loop
                    // resumes only when the event clears the flag.
                    isEventReady = true;
                    CheckEventInDungeon();
                    yield return new WaitUntil(() => !isEventReady);
                }

            } while (isRepeatCheckEvent);

            yield return new WaitUntil(() => !playerMoving.isMoving);

        }
    }

    /// <summary>
    /// Battle, boss and mini_boss events stop dungeon auto; crossroad, chest and minigame events
    /// start their coroutine; any other type clears isEventReady so the turn continues.
    /// </summary>
    void CheckEventInDungeon()
    {
        currentStep = "runboardgameflow_event";
        string eventType = playerMoving.currentEventFloor.eventType;

        if (eventType == "battle" || eventType == "boss" || eventType == "mini_boss")
        {
            StopDungeon();
        }
        else if (eventType == "crossroad")
        {
            isRepeatCheckEvent = true;
            currentEventInDungeon = RunCrossroadEvent();
            StartCoroutine(currentEventInDungeon);
        }
        else if (eventType == "treasure_chest")
        {
            currentEventInDungeon = RunChestEvent();
            StartCoroutine(currentEventInDungeon);
        }
        else if (eventType == "mining_game" || eventType == "fishing_game")
        {
            currentEventInDungeon = RunMinigameEvent();
            StartCoroutine(currentEventInDungeon);
        }
        else
        {
            //normal
            isEventReady = false;
        }
    }

    /// <summary>
    /// Gives the player 5 ticks of 1 s scaled time to choose; if nothing was chosen by then, a
    /// random direction is taken, and the flag is cleared once the crossroad reports finished.
    /// </summary>
    IEnumerator RunCrossroadEvent()
    {
        yield return new WaitUntil(() => isEventReady);
        int countDown = 5;
        float delay = 1f;

        while (countDown > 0 && !crossroadController.isFinish)
        {
            Debug.Log("Wait " + countDown + " Sec.");
            yield return new WaitForSeconds(delay);
            countDown--;
        }

        if (!crossroadController.isFinish)
        {
            crossroadController.RandomChooseDirection();
        }

        yield return new WaitUntil(() => crossroadController.isFinish);
        isEventReady = false;
    }

    /// <summary>
    /// Selects the chest twice, 2 s of real time apart, then waits until the chest no longer allows
    /// taking items.
    /// </summary>
    IEnumerator RunChestEvent()
    {
        yield return new WaitUntil(() => isEventReady);

        yield return new WaitForSecondsRealtime(2f);
        chestController.SelectChest();

        yield return new WaitForSecondsRealtime(2f);
        chestController.SelectChest();

        yield return new WaitUntil(() => !chestController.canTakeItem);
        isEventReady = false;

    }

    /// <summary>
    /// The sound manager is looked up by name only on first use and cached afterwards.
    /// </summary>
    void AlertEvent(Game_Sound_Manager.AudioIndex sound)
    {
        if (SoundManager == null)
        {
            SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
        }

        SoundManager.PlaySFX_Exclaimation(sound);
        Handheld.Vibrate();
    }

    /// <summary>
    /// Alerts the player, then hooks two one-shot handlers onto the OK button: one restores the
    /// cancel label, the other stops auto and hides its button, so pressing OK hands the minigame
    /// back to manual play. Otherwise a 5-second real-time countdown runs on the cancel label and
    /// cancel is chosen if the event is still open.
    /// </summary>
    IEnumerator RunMinigameEvent()
    {
        AlertEvent(Game_Sound_Manager.AudioIndex.MINI_FISHING_START);

        UIButton okButton = minigameController_OK.transform.GetComponent<UIButton>();
        UILabel cancelLabel = minigameController_CANCEL.transform.Find("Label").GetComponent<UILabel>();
        // The original text is kept so the countdown can show it with a suffix, such as backupText
        // + "(3)", and restore it afterward.
        string backupText = cancelLabel.text;

        EventDelegate newEvent = new EventDelegate(delegate ()
        {
            SetTextToUILabel(cancelLabel, backupText);
        });
        newEvent.oneShot = true;
        EventDelegate.Add(okButton.onClick, newEvent);

        EventDelegate newEvent2 = new EventDelegate(delegate ()
        {
            StopOldAuto(true);
        });
        newEvent2.oneShot = true;
        EventDelegate.Add(okButton.onClick, newEvent2);

        int countDown = 5;
        float delay = 1f;

        yield return new WaitUntil(() => isEventReady);

        while (countDown > 0 && playerMoving.isEvent)
        {
            SetTextToUILabel(cancelLabel, backupText + "(" + countDown + ")");

            yield return new WaitForSecondsRealtime(delay);
            countDown--;
        }

        Debug.Log(playerMoving.isEvent);

        // The player may have closed the event during the countdown, so cancel is chosen only
        // while it is still open.
        if (playerMoving.isEvent)
        {
            minigameController_CANCEL.SelectEvent();
        }

        yield return new WaitUntil(() => !playerMoving.isEvent);

        SetTextToUILabel(cancelLabel, backupText);
        // Clear removes every delegate on the button's onClick, not only the two added above.
        okButton.onClick.Clear();
        isEventReady = false;
    }

    bool CheckPlayerStillInDungeon()
    {
        return (!playerMoving.isStop);
    }

    /// <summary>
    /// Applies the battle or dungeon time scale from isSpeed2X; in any other scene the time scale
    /// is left unchanged.
    /// </summary>
    void SetSpeed()
    {
        if (GameSceneUtility.GetCurrentSceneName().ToLower() == "battle")
        {
            if (isSpeed2X)
            {
                GameTimeUtility.SetBattleTimeScale(GameTimeUtility.SPEED2XBATTLETIME);
            }
            else
            {
                GameTimeUtility.SetBattleTimeScale(GameTimeUtility.DEFAULTBATTLETIME);
            }
        }
        else if (GameSceneUtility.GetCurrentSceneName().ToLower() == "dungeon")
        {
            if (isSpeed2X)
            {
                GameTimeUtility.SetDungeonTimeScale(GameTimeUtility.SPEED2XDUNGEONTIME);
            }
            else
            {
                GameTimeUtility.SetDungeonTimeScale(GameTimeUtility.DEFAULTDUNGEONTIME);
            }
        }
    }

}
