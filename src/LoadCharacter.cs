/*
 * Builds the battle scene on load. It picks a stage from an asset bundle and instantiates it, then
 * spawns the player character, wires it into the sphere generator, attack, auto-play and camera
 * controllers, and slides the fade panel away. CreateAll runs the stage step before the character
 * step, and each step waits for its loading coroutine to finish. Which stage and which character
 * are used depends on the player's current play mode and on the battle place saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class LoadCharacter : MonoBehaviour
{

    public GenSphere generator;
    public Attack_Controller attackController;
    public CameraController cameraController;
    private GameInstantiateUtility gameInstantiateUtility;
    private CharacterManager character_manager;

    private Game_Time_Manager time_manager;
    private AutoPlayController autoController;
    private string Place_name;
    private bool isDayTime;

    void Awake()
    {
        gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
        time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        autoController = GameObject.Find("Game_System_Manager").GetComponent<AutoPlayController>();
        
        // The place name and day or night are read once here, and CreateStage builds the asset
        // name from them.
        Place_name = PlayerPrefs.GetString("BattlePlace_name");
				isDayTime = time_manager.IsDayTime();

        StartCoroutine(CreateAll());
    }

    IEnumerator CreateAll()
    {
			yield return CreateStage();
			Debug.Log("load scene finish");
        yield return CreateCharacter();
			Debug.Log("load character finish");
		    // The fade panel is moved off screen only when no battle type is set; otherwise it
		    // stays in place.
		    if (character_manager.GetCurrentPlayerCharacter()._currentBattleType == string.Empty) {
		    	iTween.MoveTo(GameObject.Find ("Transition_fade_Panel"), iTween.Hash ("x", 2000, "time", .3f, "easetype", "linear" , "islocal" , true));
		    }
    }
    IEnumerator CreateStage()
    {
        
		string assetBundleName = "battlestage_scene_bundle";
		string assetName = "Chapter01_Night_BattleStage";

        string timeString = "Day";
        if (isDayTime == false)
            timeString = "Night";
		


	    // Special play modes each pick a fixed stage, though pvp still varies by time of day. For
	    // other modes the place decides; for example, place "Forest" at night gives
	    // "Forest_Night_BattleStage".
	    if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
	    {
			assetName = "Arena_" + timeString + "_BattleStage";
	    }
	    else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
	    {
			assetName = "Tower_BattleStage";
	    }
	    else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
	    {
			assetName = "Legendary_BattleStage";
	    }
	    else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "guildboss")
	    {
			assetName = "GuildDungeon_BattleStage";
	    }
	    else
	    {
			if (Place_name == "Daily")
			{
				assetName = "Daily_BattleStage";
			}
			else if ( Place_name == "Cave")
			{
				assetName = "Cave_" + timeString + "_BattleStage";
			}
			else
			{
				assetName = Place_name + "_" + timeString + "_BattleStage";
			}	
	    }

		yield return StartCoroutine(gameInstantiateUtility.CreateBattleSceneFromAssetBundle(assetBundleName,assetName,true));
	

    }
    IEnumerator CreateCharacter()
    {
		GameObject player = null;

	    // Legendary battles spawn the legend character data with no equipment, while other modes
	    // spawn the current player with their equipment.
	    if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
	    {
		yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(character_manager.GetLegendCharacter(),GameInstantiateUtility.CreateCharacterType.Player,(GameObject x)=>{player = x;}));
	    }
	    else
	    {
		yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(character_manager.GetCurrentPlayerCharacter(),GameInstantiateUtility.CreateCharacterType.Player,(GameObject x)=>{player = x;}));
		gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(character_manager.GetCurrentPlayerCharacter(),player);
	    }
      
        // The fixed name lets other components, such as the HP display and the target lock, find
        // the player through GameObject.Find.
        player.name = "MainCharacter";
        Character_Action characterAction = player.GetComponent<Character_Action>();
        generator.SetComponent(characterAction);
        attackController.SetComponent(characterAction);
        autoController.SetComponent(generator, attackController, characterAction);
        
        characterAction.startPosition = player.transform.position;

        // The camera is attached only after the character reports that its components are ready.
        yield return new WaitUntil(() => characterAction.isGetComponent == true);

        cameraController.SetCreateCharacter(player, true);
        
    }
}
