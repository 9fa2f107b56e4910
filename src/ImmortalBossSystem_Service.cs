/*
 * Fetches immortal-boss scores (top ranks, ranks near the player, and the summed score) and passes
 * each result to an Immortal_Display_Controller. sendGetSumScore registers the controller, shows
 * the loading overlay and resets a shared success counter. Each successful response raises the
 * counter, and whichever makes it reach 3 asks the controller to show the total and hides the
 * overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.immortalBossSystem;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

public class ImmortalBossSystem_Service : MonoBehaviour 
{
	private ImmortalBossSystemHandler ish;
	private ImmortalBossSystemListener isl;
	private NetworkManager nwMgr;
	
	private CharacterManager character_manager;
	
	private Immortal_Display_Controller immortal_controller;
	/// <summary>
	/// Counts successful answers since the last sendGetSumScore. The total is shown and the overlay
	/// hidden when it reaches exactly 3; a failed answer hides the overlay without showing the total.
	/// </summary>
	private int countService;
	
	// Use this for initialization
	void Start () 
	{
		initialize();
		// Found by GameObject name after initialize. sendGetNearPlayerScore needs it to read the
		// player id.
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
	}
	
	public void initialize()
	{
		nwMgr = NetworkManager.getSingleton();
		ish = (ImmortalBossSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.IMMORTAL_BOSS_SYSTEM_HANDLER);
		isl = (ImmortalBossSystemListener)nwMgr.getSystemListener(SystemListenerType.IMMORTAL_BOSS_SYSTEM_LISTENER);
		
		isl.setOnGetTopPlayerRs(onGetTopPlayerRs);
		isl.setOnGetNearPlayerScoreRs(onGetNearPlayerScoreRs);
		isl.setOnGetSumScoreRs(onGetSumScore);
	}
	
	private void Loading(int value)
	{
		GameSceneUtility.CallLoading((value==1)?true:false, true);
	}
	
	public void sendGetTopPlayer()
	{
		ish.sendGetTopImmortalBossRank();
	}
	
	public void sendGetNearPlayerScore()
	{
		ish.sendGetMyImmortalBossRank(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	/// <summary>
	/// Must be called before the other two responses arrive, because they use immortal_controller.
	/// The reset lets three fresh successes complete, in any order.
	/// </summary>
	public void sendGetSumScore(Immortal_Display_Controller immortal)
	{
		Loading(1);
		countService = 0;
		immortal_controller = immortal;
		ish.sendGetImmortalBossSumScore();
	}
	
	private void onGetTopPlayerRs(bool result, String description, List<CharacterScore> characterScoreList)
	{
		if (result)
		{
			addLog("ongetTopPlayerRs: success");
			addLog("characterStorList:");
			foreach (CharacterScore cs in characterScoreList)
			{
				addLog(cs.toString());
			}
			immortal_controller.GetTopRanking(characterScoreList);
			countService++;

			// For example, sum, then top, then near gives counts 1, 2 and 3, and only the third
			// response shows the total.
			if(countService == 3)
			{
				immortal_controller.UpdateTotalScore();
				Loading(0);
			}
		}
		else
		{
			addLog("ongetTopPlayerRs: fail, description=" + description);
			Loading(0);
		}
	}
	
	private void onGetNearPlayerScoreRs(bool result, String description, List<CharacterScore> characterScoreList)
	{
		if (result)
		{
			addLog("onGetNearPlayerScoreRs: success");
			addLog("characterStorList:");
			foreach (CharacterScore cs in characterScoreList)
			{
				addLog(cs.toString());
			}
			immortal_controller.GetNearRanking(characterScoreList);

			countService++;

			if(countService == 3)
			{
				immortal_controller.UpdateTotalScore();
				Loading(0);
			}
		}
		else
		{
			addLog("onGetNearPlayerScoreRs: fail, description=" + description);
			Loading(0);
		}
	}
	
	private void onGetSumScore(bool result, String description, int score)
	{
		if (result)
		{
			addLog("onGetSumScore: success");
			addLog("score: " + score);
			immortal_controller.GetAllScoreResult(score);

			countService++;

			if(countService == 3)
			{
				immortal_controller.UpdateTotalScore();
				Loading(0);
			}
		}
		else
		{
			addLog("onGetSumScore: fail, description=" + description);
			Loading(0);
		}
	}
	
	private void addLog(String log)
	{
	}
}
