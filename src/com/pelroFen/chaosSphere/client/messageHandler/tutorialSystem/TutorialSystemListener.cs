/*
 * Listens for the "updateTutorialProgressRs" extension response and passes the decoded fields to
 * one registered callback. registerEventListener must run first so that onExtensionResponse
 * receives events. Any other command is ignored.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.tutorialSystem
{
	public class TutorialSystemListener : BaseSystemListener 
	{
		public delegate void OnUpdateTutorialProgressRs(bool result, String description, int currentGold, int currentEnergy, String lastUpdateEnergy, int currentExp, int currentJobExp, List<Inventory> changedInventoryList);

		private OnUpdateTutorialProgressRs onUpdateTutorialProgressRs;

		public TutorialSystemListener () 
		{
		}

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(onExtensionResponse));
		}
		
		public override void onExtensionResponse (BaseEvent evt)
		{
			String cmd = (string) evt.Params["cmd"];

			if (cmd == "updateTutorialProgressRs")
			{
				parseUpdateTutorialProgressRs(evt);
			}
		}

		public void setOnUpdateTutorialProgressRs(OnUpdateTutorialProgressRs onUpdateTutorialProgressRs)
		{
			this.onUpdateTutorialProgressRs = onUpdateTutorialProgressRs;
		}

		/// <summary>
		/// All numbers start at 0, the energy timestamp starts empty and the inventory list starts
		/// empty. These defaults reach the callback unchanged when result is false. On success the
		/// gold, energy, timestamp, both experience values and the changed inventory items are read
		/// from the response.
		/// </summary>
		private void parseUpdateTutorialProgressRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			int currentGold = 0;
			int currentEnergy = 0;
			String lastUpdateEnergy = String.Empty;
			int currentExp = 0; 
			int currentJobExp = 0; 
			List<Inventory> changedInventoryList = new List<Inventory>();
			if (result)
			{
				currentGold = responseObject.GetInt("currentGold");
				currentEnergy = responseObject.GetInt("currentEnergy");
				lastUpdateEnergy = responseObject.GetUtfString("lastUpdateEnergy");
				currentExp = responseObject.GetInt("currentExp");
				currentJobExp = responseObject.GetInt("currentJobExp");
				ISFSArray changedInventoryArray = responseObject.GetSFSArray("changedInventoryList");
				// The list of changed inventory items is rebuilt by casting each deserialized
				// class object from the array to Inventory.
				for (int i=0; i<changedInventoryArray.Size(); i++)
				{
					changedInventoryList.Add((Inventory)changedInventoryArray.GetClass(i));
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TutorialSystemListener receive updateTutorialProgressRs: param: result=" + result 
					+ ", description=" + description 
					+ ", currentGold=" + currentGold 
					+ ", currentEnergy=" + currentEnergy 
					+ ", lastUpdateEnergy=" + lastUpdateEnergy 
					+ ", currentExp=" + currentExp
					+ ", currentJobExp=" + currentJobExp
					+ ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) +"]");
			}
			
			if (onUpdateTutorialProgressRs != null)
			{
				onUpdateTutorialProgressRs(result, description, currentGold, currentEnergy, lastUpdateEnergy, currentExp, currentJobExp, changedInventoryList);
			}
			return;
		}

	}
}
