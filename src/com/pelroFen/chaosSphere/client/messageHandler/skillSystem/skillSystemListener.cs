/*
 * Turns the server's skill-related extension responses into typed callbacks for the client.
 * registerEventListener subscribes onExtensionResponse to SmartFox EXTENSION_RESPONSE events, and
 * that method routes each event by its "cmd" string to one parse method. Each parse method reads
 * the "params" SFSObject and treats the operation as successful only when "result" equals
 * "success". It then reads the payload fields, logs them in debug mode and passes them to the
 * callback stored by the matching setter. A response that arrives before its setter has been
 * called is still parsed and logged, but nothing receives it.
 */
using System;
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;



namespace com.pelroFen.chaosSphere.client.messageHandler.skillSystem
{
	/// <summary>
	/// Stateful only through the five callback fields, each replaced wholesale by its setter; there
	/// is no way to hold several subscribers per response.
	/// </summary>
	public class SkillSystemListener: BaseSystemListener
	{
		
		/// <summary>
		/// Signatures handed to UI code: result is true only for a "success" reply, and on failure
		/// the id and point arguments arrive as -1.
		/// </summary>
		public delegate void OnLearnComboRs(bool result, string description, int skillGroupId, int jobPoint);
		public delegate void OnUpgradeComboRs(bool result, string description, int skillGroupId, int currentGold);
		public delegate void OnUpgradeComboWithGemRs(bool result, string description, int skillGroupId, int currentGem);
		public delegate void OnUpgradeTalentRs(bool result, string description, int talentGroupId, int jobPoint);
		public delegate void OnResetSkillRs(bool result, string description, Inventory newInventory,int refundSkillPoint);
		
		/// <summary>
		/// Null until the matching setter runs; a null field makes the parse method skip
		/// notification without error.
		/// </summary>
		private OnLearnComboRs onLearnComboRs;
		private OnUpgradeComboRs onUpgradeComboRs;
		/// <summary>
		/// Typed as OnUpgradeComboRs, so the gem-upgrade callback receives the current gem count in
		/// the slot that the plain upgrade uses for gold.
		/// </summary>
		private OnUpgradeComboRs onUpgradeComboWithGemRs;
		
		private OnUpgradeTalentRs onUpgradeTalentRs;
		
		private OnResetSkillRs onResetSkillRs;
		
		public SkillSystemListener(): base()
		{
		
		}
		
		public override void registerEventListener (SmartFox smartFox){
			base.registerEventListener(smartFox);
			smartFox.AddEventListener( SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate( onExtensionResponse ) );
		}
		
		/// <summary>
		/// A cmd that matches none of these strings is ignored. "upgradeTalentRs" is handled by
		/// parseLearnTalentResult.
		/// </summary>
		public override void onExtensionResponse( BaseEvent evt )
		{
			String cmd = (String)evt.Params["cmd"];
			
			if(cmd == "learnComboRs")
			{
				parseLearnComboResult(evt);
			}
			else if (cmd == "upgradeComboRs")
			{
				parseUpgradeComboResult(evt);
			}
			else if (cmd == "upgradeTalentRs")
			{
				parseLearnTalentResult(evt);
			}
			else if (cmd == "upgradeComboWithGemRs")
			{
				parseUpgradeComboWithGemResult(evt);
			}
			else if (cmd == "resetSkillRs")
			{
				parseResetSkillResult(evt);
			}
			
		}
		
		public void setOnUpgradeComboWithGemRs(OnUpgradeComboRs onUpgradeComboWithGemRs)
		{
			this.onUpgradeComboWithGemRs = onUpgradeComboWithGemRs;
		}
		
		
		
		public void setOnResetSkill(OnResetSkillRs onResetSkillRs)
		{
			this.onResetSkillRs = onResetSkillRs;
		}
		
		private void parseUpgradeComboWithGemResult(BaseEvent evt)
		{
			SFSObject parameter = (SFSObject)(evt.Params["params"]);
			
			// Any other value, including null, yields false, so unexpected server text counts as
			// failure.
			Boolean result = (parameter.GetUtfString("result") == "success");
			String description = parameter.GetUtfString("description");
			
			
			// -1 marks "not provided": a failed reply reaches the callback as (false, description,
			// -1, -1).
			int skillGroupId = -1;
			int currentGem = -1;
			
			// The id and gem fields are read only on success, so a failure reply does not need to
			// contain them.
			if(result)
			{
				skillGroupId = parameter.GetInt("skillGroupId");
				currentGem = parameter.GetInt("currentGem");
			}
			
			if(isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive  UpgradeComboWithGemResult param: result=" + result
				                +", description=" + description + ", skillGroupId=" + skillGroupId + ", currentGem=" + currentGem + "]"
				                );
			}
			
			if(onUpgradeComboWithGemRs != null)
			{
				onUpgradeComboWithGemRs(result, description, skillGroupId, currentGem);
			}
			
		}
		
		private void parseResetSkillResult(BaseEvent evt)
		{
			SFSObject parameter = (SFSObject)(evt.Params["params"]);
			
			Boolean result = (parameter.GetUtfString("result") == "success");
			String description = parameter.GetUtfString("description");
			// Unlike the other parse methods, the refund is read whether or not the reset
			// succeeded, so the reply must always carry "refundSkillPoint".
			int refundSkillPoint = parameter.GetInt("refundSkillPoint");
			
			// Starts as an empty Inventory so the callback never gets null, even on failure or
			// when "changedInventory" is absent.
			Inventory newInventory = new Inventory();
			
		

			if(result)
			{
				// Checked first so that a missing "changedInventory" object keeps the empty
				// default rather than being cast.
				if(parameter.GetClass("changedInventory") != null)
				{
					newInventory =(Inventory)(parameter.GetClass("changedInventory"));
				}
				
			
				if(isDebugMode())
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive resetSkillRs param: result=" + result
				                +", description=" + description +  ", refundSkillPoint" + refundSkillPoint + ", newInventory=" + newInventory
				                );
				}
			}
			else
			{
				if(isDebugMode())
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive resetSkillRs param: result=" + result
				                +", description=" + description 
				                );
				}
			}
			
			if(onResetSkillRs != null)
			{
				onResetSkillRs(result, description, newInventory, refundSkillPoint);
			}
			
		}
		
		public void setOnLearnComboRs(OnLearnComboRs onLearnComboRs)
		{
			this.onLearnComboRs = onLearnComboRs;
		}
		
		private void parseLearnComboResult(BaseEvent evt)
		{
			SFSObject parameter = (SFSObject)(evt.Params["params"]);
			
			Boolean result = (parameter.GetUtfString("result") == "success");
			String description = parameter.GetUtfString("description");
			
			// Same -1 convention as the other parsers: on failure the callback sees
			// skillGroupId=-1 and jobPoint=-1.
			int skillGroupId = -1;
			int jobPoint = -1;
			
			if(result)
			{
				skillGroupId = parameter.GetInt("skillGroupId");
				jobPoint = parameter.GetInt("jobPoint");
			}
			
			if(isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive  LearnComboResult param: result=" + result
				                +", description=" + description + ", skillGroupId=" + skillGroupId + ", jobPoint= " + jobPoint + "]"
				                );
			}
			
			if(onLearnComboRs != null)
			{
				onLearnComboRs(result, description, skillGroupId, jobPoint);
			}
			
		}
		
		public void setOnUpgradeComboRs(OnUpgradeComboRs onUpgradeComboRs)
		{
			this.onUpgradeComboRs = onUpgradeComboRs;
		}
		
		private void parseUpgradeComboResult(BaseEvent evt)
		{
			SFSObject parameter = (SFSObject)(evt.Params["params"]);
			
			Boolean result = (parameter.GetUtfString("result") == "success");
			String description = parameter.GetUtfString("description");

			// currentGold stays -1 on failure; on success it carries the gold value reported by
			// the server.
			int skillGroupId = -1;
			int currentGold = -1;
			
			if(result)
			{
				skillGroupId = parameter.GetInt("skillGroupId");
				currentGold = parameter.GetInt("currentGold");
			}
			
			if(isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive  UpgradeComboResult param: result=" + result
				                +", description=" + description + ", skillGroupId=" + skillGroupId + ", currentGold=" + currentGold + "]"
				                );
			}
			
			if(onUpgradeComboRs != null)
			{
				onUpgradeComboRs(result, description, skillGroupId, currentGold);
			}
			
		}

		public void setOnUpgradeTalentRs(OnUpgradeTalentRs onUpgradeTalentRs)
		{
			this.onUpgradeTalentRs = onUpgradeTalentRs;
		}
		
		/// <summary>
		/// Parses the "upgradeTalentRs" reply; despite the "Learn" in its name, it feeds the
		/// onUpgradeTalentRs callback.
		/// </summary>
		private void parseLearnTalentResult(BaseEvent evt)
		{
			SFSObject parameter = (SFSObject)(evt.Params["params"]);
			
			Boolean result = (parameter.GetUtfString("result") == "success");
			String description = parameter.GetUtfString("description");
			
			int talentGroupId = -1;
			int jobPoint = -1;
			
			if(result)
			{
				talentGroupId	=	parameter.GetInt("talentGroupId");
				jobPoint 		= 	parameter.GetInt("jobPoint");
			}
			
			if(isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemListener [receive  UpgradeTalentResult param: result=" + result
				                +", description=" + description + ", talentGroupId=" + talentGroupId + ", jobPoint=" + jobPoint + "]"
				                );
			}
			
			if(onUpgradeTalentRs != null)
			{
				onUpgradeTalentRs(result, description, talentGroupId, jobPoint);
			}
			
		}
			
		
		
	}
}
