/*
 * Builds and sends the client's dungeon requests to the server as SmartFox extension requests.
 * Each public send method puts its arguments into a new SFSObject under fixed key names and logs
 * them in debug mode. It then wraps the object in an ExtensionRequest named by a fixed command
 * string, passes that to the inherited sendMessage, and returns sendMessage's bool. The class
 * holds no fields, so calls do not depend on one another and can be made in any order as far as
 * this code is concerned.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler.dungeonSystem
{
	using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Entities.Data;
    using Sfs2X.Requests;
    


	/// <summary>
	/// Send-only class: it builds and posts requests and does not parse any response.
	/// </summary>
	public class DungeonSystemHandler : BaseSystemHandler
	{
		/// <summary>
		/// Does no setup of its own.
		/// </summary>
		public DungeonSystemHandler()
		{
		
		}

		/* unlock daily dungeon */
		
		public bool sendUnlockDailyDungeon(int characterId, int dungeonId)
		{
			// A fresh SFSObject for each call means keys from one request never carry over into
			// another.
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			paramsObj.PutInt ("dungeonId", dungeonId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendUnlockDailyDungeon send unlockDailyDungeon message: characterId=" + characterId +
				                     ", dungeonId=" + dungeonId +
				                     " ]");
			}
			
			// The command string and key names form the contract with the server-side extension; a
			// misspelling on either side means the request is not matched to the intended handler.
			return this.sendMessage (new ExtensionRequest ("unlockDailyDungeon", paramsObj));
		}

		/* resetEnterDailyDungeonQuota */
		
		public bool sendResetEnterDailyDungeonQuota(int characterId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			// Only the character id is sent; which quota is reset is decided entirely by the
			// command name.
			paramsObj.PutInt ("characterId", characterId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[resetEnterDailyDungeonQuota send resetEnterDailyDungeonQuota message: characterId=" + characterId +
                    "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("resetEnterDailyDungeonQuota", paramsObj));
		}
		

		/* send getDungeonList */

		public bool sendGetDungeonList(int characterId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			// A request with the character id as its only parameter.
			paramsObj.PutInt ("characterId", characterId);

			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendGetDungeonList send getDungeonList message: characterId=" + characterId +
				                     "]");
			}

			return this.sendMessage (new ExtensionRequest ("getDungeonList", paramsObj));
		}

		/* send enter stage */
		
		public bool sendEnterStage(int characterId, int stageGroupId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			// The stage is identified by its group id under the key "stageGroupId".
			paramsObj.PutInt ("stageGroupId", stageGroupId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendEnterStage send enterStage message: characterId=" + characterId +
				                     ", stageGroupId=" + stageGroupId +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("enterStage", paramsObj));
		}

        /* send enter Guild Boss stage */

        public bool sendEnterGuildBossStage(int characterId, int stageGroupId)
        {
            SFSObject paramsObj = SFSObject.NewInstance();
            paramsObj.PutInt("characterId", characterId);
            // Same parameters as sendEnterStage; only the command name differs.
            paramsObj.PutInt("stageGroupId", stageGroupId);

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " +
                    "[sendEnterGuildBoss send enterGuildBoss message: characterId=" + characterId +
                                     ", stageGroupId=" + stageGroupId +
                                     "]");
            }

            // The command name is "enterGuildBoss", not the method name, and the debug tag also
            // reads sendEnterGuildBoss.
            return this.sendMessage(new ExtensionRequest("enterGuildBoss", paramsObj));
        }
		
		/* send random walk step */
		
		public bool sendRandomWalkStep(int characterId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			// No step data is supplied by the client; the request carries only the character id.
			paramsObj.PutInt ("characterId", characterId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendRandomWalkStep send randomWalkStep message: characterId=" + characterId +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("randomWalkStep", paramsObj));
		}
		
		/* send force walk step */
		
		public bool sendForceWalkStep(int characterId, int itemId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			// itemId is sent as an int, unlike sendUseItem, which identifies its item by a long
			// inventory id.
			paramsObj.PutInt ("itemId", itemId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendForceWalkStep send forceWalkStep message: characterId=" + characterId +
				                     ", itemId=" + itemId +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("forceWalkStep", paramsObj));
		}
		
		/* send choose walk direction */
		
		public bool sendChooseWalkDirection(int characterId, string direction)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			// direction is sent as given, with no check on its value here.
			paramsObj.PutUtfString ("direction", direction);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendChooseWalkDirection send chooseWalkDirection message: characterId=" + characterId +
				                     ", direction=" + direction +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("chooseWalkDirection", paramsObj));
		}
		
		/* send use item */
		
		public bool sendUseItem(int characterId, long inventoryId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			// Put as a long, so the value must be read back as a long; inventory ids can exceed
			// the int range that characterId uses.
			paramsObj.PutLong ("inventoryId", inventoryId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendUseItem send useItem message: characterId=" + characterId +
				                     ", inventoryId=" + inventoryId +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("useItem", paramsObj));
		}
		
		/* send start play minigame */
		
		public bool sendStartPlayMiniGame(int characterId, string minigame)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			// The key is "miniGame" with a capital G, although the parameter is named minigame;
			// sendEndPlayMiniGame uses the same key.
			paramsObj.PutUtfString ("miniGame", minigame);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendStartPlayMiniGame send startPlayMiniGame message: characterId=" + characterId +
				                     ", minigame=" + minigame +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("startPlayMiniGame", paramsObj));
		}
		
		/* send end play minigame */
		
		public bool sendEndPlayMiniGame(int characterId, string miniGame, bool[] playResultList)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			paramsObj.PutInt ("characterId", characterId);
			paramsObj.PutUtfString ("miniGame", miniGame);
			// The whole bool array is sent under one key in its original order; for example,
			// [true, false, true] is logged as the three values through LogUtility.arrayToString.
			paramsObj.PutBoolArray("playResultList", playResultList);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendEndPlayMiniGame send endPlayMiniGame message: characterId=" + characterId +
				                     ", minigame=" + miniGame + 
				                     ", playResultList=" + LogUtility.arrayToString<bool>(playResultList) +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("endPlayMiniGame", paramsObj));
		}
		
		/* send leave stage */
		
		public bool sendLeaveStage(int characterId)
		{
			SFSObject paramsObj = SFSObject.NewInstance ();
			// Only the character id is sent; which stage is left is not part of the request.
			paramsObj.PutInt ("characterId", characterId);
			
			if(this.isDebugMode())
			{
				this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " + 
                    "[sendLeaveStage send leaveStage message: characterId=" + characterId +
				                     "]");
			}
			
			return this.sendMessage (new ExtensionRequest ("leaveStage", paramsObj));
		}

        /* send enter stage by seeing ad */

        public bool sendEnterStageBySeeingAd(int characterId, int stageGroupId)
        {
            SFSObject paramsObj = SFSObject.NewInstance();
            paramsObj.PutInt("characterId", characterId);
            // Same parameters as sendEnterStage; only the command name "enterStageBySeeingAd"
            // differs.
            paramsObj.PutInt("stageGroupId", stageGroupId);

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":" + "DungeonSystemHandler " +
                    "[sendEnterStageBySeeingAd send enterStageBySeeingAd message: characterId=" + characterId +
                                     ", stageGroupId=" + stageGroupId +
                                     "]");
            }

            // Returns sendMessage's result unchanged, as every send method here does.
            return this.sendMessage(new ExtensionRequest("enterStageBySeeingAd", paramsObj));
        }
    }
}
