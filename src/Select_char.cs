/*
 * Runs the character creation screen. Start finds scene objects by name path and shows the
 * skip-tutorial button when characters already exist. A click checks the typed name and then
 * creates the character, either locally or through a server request, depending on the GAME_MODE
 * preference. After creation the player either enters a tutorial battle with preset stats or picks
 * from a popup. Every scene change goes through ChangeScene, which fades to black, waits, and
 * resets the stage and tutorial preferences.
 */
using UnityEngine;
using System.Collections;

public class Select_char : MonoBehaviour
{
    CharacterManager character_manager;
    Character_Custom_Manager Manager;

    UILabel Player_Name;
    UILabel Error_Message;
    UILabel Player_Show_Name;
    GameObject Message_Box;

    public GameObject skipTutorialButton;

    void Start()
    {
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        Manager = (Character_Custom_Manager)GameObject.Find("Camera").GetComponent("Character_Custom_Manager");
        Player_Name = GameObject.Find("Create_Character_Panel/PlayerNameFrame/Name_Button/Label").GetComponent<UILabel>();
        Player_Show_Name = GameObject.Find("Create_Character_Panel/TutorialDecisionFrame/Name_Header").GetComponent<UILabel>();

        Message_Box = GameObject.Find("Message_Box");
        Error_Message = GameObject.Find("Message_Box/Frame/Inner_Frame/Body").GetComponent<UILabel>();

        CheckSkipTutorialButton();
    }

    void OnClick()
    {
        // Empty text and the two input placeholders count as no name. A name of one or two
        // characters gets the too-short message: "Al" (length 2) fails and "Ali" passes.
        if ((Player_Name.text == string.Empty) || (Player_Name.text == "Input nickname") || (Player_Name.text == "Input Name"))
        {

            Error_Message.text = GameWordingUtility.Get_NormalLocalize("label_msg_inputname");
            // The message box is shown by setting its scale to 1 rather than by activating it.
            Message_Box.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (Player_Name.text.Length < 3)
        {
            Error_Message.text = GameWordingUtility.Get_NormalLocalize("label_msg_nameshort");
            Message_Box.transform.localScale = new Vector3(1, 1, 1);
            
        }
        else if (character_manager._playerList.Count < 4)
        {


            // Reached only with fewer than four characters; with four or more the click does
            // nothing. An unset GAME_MODE is treated like CLIENT, so local creation is the
            // default.
            if ((PlayerPrefs.GetString("GAME_MODE") == "CLIENT") || (PlayerPrefs.GetString("GAME_MODE") == string.Empty))
            {
                CreateCharacter();
                // CreateCharacter has just pointed characterIndex at the new last entry, so this
                // selects the new character.
                SelectCharacterData(character_manager.characterIndex);
                PlayerPrefs.SetString("Player_Name", GameObject.Find("Create_Character_Panel/PlayerNameFrame/Name_Button/Label").GetComponent<UILabel>().text);
                Player_Show_Name.text = PlayerPrefs.GetString("Player_Name");
                TweenAlpha.Begin(GameObject.Find("Black_fade"), 0.6f, 1.0f);
                StartCoroutine(ChangeScene(0.65f, "Class_select"));

            }else
            {
                // In server mode only the request is sent here. The name comes from a shorter
                // scene path, and sex and job come from the customization manager.
                CharacterSystem_Service api = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
                api.sendCreateCharacter(GameObject.Find("PlayerNameFrame/Name_Button").GetComponentInChildren<UILabel>().text, Manager.GET_SexString(), Manager.GET_JobString());
            }

        }
    }

    public void PlayTutorial()
    {
        // Swaps in the legend character, then overwrites its mode, hit points, mana, tutorial
        // progress and stats with fixed string values for the tutorial battle.
        character_manager.SwapLegendCharacterWithCurrentCharacter(true);
        character_manager.GetCurrentPlayerCharacter()._currentPlayMode = "belphegor";
        character_manager.GetCurrentPlayerCharacter()._currentHitpoint = "10000";
        character_manager.GetCurrentPlayerCharacter()._currentManaGuage = "0";
        character_manager.GetCurrentPlayerCharacter()._currentManaPoint = "0";
        character_manager.GetCurrentPlayerCharacter()._tutorialProgress = "001";

        character_manager.GetCurrentPlayerCharacter()._status._hp = "9999";
        character_manager.GetCurrentPlayerCharacter()._status._mp = "3";
        character_manager.GetCurrentPlayerCharacter()._status._atk_min = "1000";
        character_manager.GetCurrentPlayerCharacter()._status._fire_damage = "100";
        character_manager.GetCurrentPlayerCharacter()._status._water_damage = "100";
        character_manager.GetCurrentPlayerCharacter()._status._wind_damage = "100";
        character_manager.GetCurrentPlayerCharacter()._status._earth_damage = "100";
        character_manager.GetCurrentPlayerCharacter()._status._dark_damage = "100";
        character_manager.GetCurrentPlayerCharacter()._status._light_damage = "100";

        character_manager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;


        PlayerPrefs.SetString("Period", "D");
        PlayerPrefs.SetString("Place_name", string.Empty);
        PlayerPrefs.SetString("LoadResourceType", "loadCharacterBattleEffect");


        // Rebuilds the skill-use counters with one entry per learned skill, keyed by its parsed
        // skill group id and starting at 0. int.Parse throws if an id isn't numeric.
        character_manager.GetCurrentPlayerCharacter()._learnSkillCountList = new System.Collections.Generic.List<com.pelroFen.chaosSphere.common.networkObject.UsedSkillCount>();
        for (int i = 0; i < character_manager.GetCurrentPlayerCharacter()._learnSkillList.Count; i++)
        {
            com.pelroFen.chaosSphere.common.networkObject.UsedSkillCount tempSkillCount = new com.pelroFen.chaosSphere.common.networkObject.UsedSkillCount(int.Parse(character_manager.GetCurrentPlayerCharacter()._learnSkillList[i]._skill_group_id), 0);
            character_manager.GetCurrentPlayerCharacter()._learnSkillCountList.Add(tempSkillCount);
        }


        character_manager.ClearPlayerCharacterCollectedInStage();


        StartCoroutine(ChangeScene(0.65f, "Battle"));
     
    }

    /// <summary>
    /// The fade takes 0.6 s while the coroutine waits 0.65 s, so the screen is black before
    /// loading. Any name other than "Battle" loads Class_select.
    /// </summary>
    public IEnumerator ChangeScene(float delay, string sceneName)
    {
        TweenAlpha.Begin(GameObject.Find("Black_fade"), 0.6f, 1.0f);
        yield return new WaitForSeconds(delay);
        PlayerPrefs.SetInt("Dungeon_number", 0);
        PlayerPrefs.SetInt("Stage_number", 0);
        PlayerPrefs.SetInt("Tutorial", 0);
        PlayerPrefs.SetInt("DoneTutorial", 0);

        if (sceneName == "Battle")
        {
            GameSceneUtility.LoadSceneWithLoading("Battle");
        }
        else
        {
            GameSceneUtility.LoadSceneWithPreviousScene("Class_select",string.Empty);
        }
    }

    public void SkipTutorial()
    {
        StartCoroutine(UpdateTutorial());
    }

    /// <summary>
    /// In local mode, progress code "00301" is written straight onto the current character. In
    /// server mode the same code is sent, and the coroutine waits until the service reports the
    /// update before the 0.1 s pause and the return to Class_select.
    /// </summary>
    public IEnumerator UpdateTutorial()
    {
        TutorialSystem_Service tutorial_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<TutorialSystem_Service>();
        if ((PlayerPrefs.GetString("GAME_MODE") == "CLIENT") || (PlayerPrefs.GetString("GAME_MODE") == string.Empty))
        {
            character_manager.GetCurrentPlayerCharacter()._tutorialProgress = "00301";
        }
        else
        {
            tutorial_service.sendSkipTutorialProgress("00301");
            yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial());
        }

        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ChangeScene(0.65f, "Class_select"));
    }

    #region Server_Request&Result
        

    /// <summary>
    /// With more than one character the player chooses in the popup; the first character goes
    /// straight into the tutorial.
    /// </summary>
    public void CreateCharacter_ServerResult()
    {
        if (character_manager.GetCharacterAmount() > 1)
        {
            ShowTutorialPopup();
        } else
        {
            PlayTutorial();
        }
    }

    /// <summary>
    /// Cross-fades over 0.2 s from the name entry frame to the tutorial decision frame, which shows
    /// the current character's name.
    /// </summary>
    private void ShowTutorialPopup()
    {
        Player_Show_Name.text = character_manager.GetCurrentPlayerCharacter()._name;
        TweenAlpha.Begin(GameObject.Find("PlayerNameFrame"), 0.2f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("TutorialDecisionFrame"), 0.2f, 1.0f);
    }

    void CreateCharacter()
    {
        character_manager.createAndAddPlayerCharacterToListWithJob(Player_Name.text, Manager.GET_SexString(), Manager.GET_JobString());
        // The new character is appended, so its index is the amount minus one; for example, a
        // third character gets index 2.
        character_manager.characterIndex = character_manager.GetCharacterAmount() - 1;
    }

    /// <summary>
    /// Copies the chosen character's level, job level, class, gender, name and experience into
    /// PlayerPrefs. An index at or past the list count falls back to character 0. The numeric
    /// fields are held as strings and parsed with int.Parse.
    /// </summary>
    void SelectCharacterData(int index)
    {
        if (character_manager == null) character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();

        int characterListCount = character_manager._playerList.Count;

        //X5-2-117 自身のクラスごとの性別を保存する処理を追加
        if (character_manager._playerList[index]._job.ToLower() == "warrior")
        {
            PlayerPrefs.SetString("Stat_Sex", "Male");
        }
        else if (character_manager._playerList[index]._job.ToLower() == "ranger")
        {
            PlayerPrefs.SetString("Stat_Sex", "Male");
        }
        else if (character_manager._playerList[index]._job.ToLower() == "mage")
        {
            PlayerPrefs.SetString("Stat_Sex", "Female");
        }
        else if (character_manager._playerList[index]._job.ToLower() == "thief")
        {
            PlayerPrefs.SetString("Stat_Sex", "Female");
        }
        //X5-2-117 自身のクラスごとの性別を保存する処理を追加ここまで


        PlayerPrefs.SetString("Hair_Number", Manager.Current_Sex + string.Empty + Manager.Current_Select_Job);

        if (index < characterListCount)
        {
            character_manager.characterIndex = index;

            PlayerPrefs.SetInt("Stat_Level", int.Parse(character_manager._playerList[index]._lv));
            PlayerPrefs.SetInt("Stat_Job_Level", int.Parse(character_manager._playerList[index]._lv_job));
            PlayerPrefs.SetString("Stat_Class", character_manager._playerList[index]._job);
            PlayerPrefs.SetString("Stat_Sex", character_manager._playerList[index]._gender);
            PlayerPrefs.SetString("Player_Name", character_manager._playerList[index]._name);
            PlayerPrefs.SetInt("Stat_CurrentExp", int.Parse(character_manager._playerList[index]._exp));
            PlayerPrefs.SetInt("Stat_CurrentJobExp", int.Parse(character_manager._playerList[index]._exp_job));
        }
        else
        {
            character_manager.characterIndex = 0;

            PlayerPrefs.SetInt("Stat_Level", int.Parse(character_manager._playerList[0]._lv));
            PlayerPrefs.SetInt("Stat_Job_Level", int.Parse(character_manager._playerList[0]._lv_job));
            PlayerPrefs.SetString("Stat_Class", character_manager._playerList[0]._job);
            PlayerPrefs.SetString("Stat_Sex", character_manager._playerList[0]._gender);
            PlayerPrefs.SetString("Player_Name", character_manager._playerList[0]._name);
            PlayerPrefs.SetInt("Stat_CurrentExp", int.Parse(character_manager._playerList[0]._exp));
            PlayerPrefs.SetInt("Stat_CurrentJobExp", int.Parse(character_manager._playerList[0]._exp_job));
        }
    }

    /// <summary>
    /// Replaces the list instead of clearing it, and destroys child objects named PlayerList.
    /// Unity's Destroy takes effect at the end of the frame, so those children are still present
    /// while the loop runs.
    /// </summary>
    public void CLEAR_CharacterList()
    {
        character_manager._playerList = new System.Collections.Generic.List<PlayerCharacter>();
        foreach (Transform tmpObject in character_manager.transform)
        {
            if (tmpObject.gameObject.name == "PlayerList")
            {
                Destroy(tmpObject.gameObject);
            }
        }
    }

    /// <summary>
    /// Only turns the button on; nothing here turns it off when there are no characters.
    /// </summary>
    private void CheckSkipTutorialButton()
    {
        if (character_manager.GetCharacterAmount() > 0)
        {
            skipTutorialButton.SetActive(true);
        }
    }

    #endregion

}
