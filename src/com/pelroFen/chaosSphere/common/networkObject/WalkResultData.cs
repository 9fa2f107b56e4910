/*
 * Bundles the result of a walk as received over SmartFox. It holds a subStageId/blockId pair and a
 * final pair, the remaining steps, the facing direction, a block event for each pair, the play
 * state, gold and gem values, a trap-resist flag, and three lists: changed base statuses, changed
 * status effects and received items. Everything is read and written through get/set pairs, and the
 * lists are shared by reference with whoever passed or fetched them.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Protocol.Serialization;
using System.Collections;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class WalkResultData : SerializableSFSType
	{
		// Field
		private int subStageId;
		private string blockId;
		private int finalSubStageId;
		private string finalBlockId;
		private int remainingWalkStep;
		private string faceDir;
		private int gold;
		private int gem;
		private string blockEvent;
		private string finalBlockEvent;
		private string playState;
		private bool trapResist;

		private ArrayList changedBaseStatusList;
		private ArrayList changedStatusEffectList;
		private ArrayList receivedItemList;

		// Constructor
		public WalkResultData()
		{
			// The three lists are the only fields the empty constructor sets. A default instance
			// therefore has empty lists but null strings, zero numbers and trapResist false.
			changedBaseStatusList = new ArrayList();
			changedStatusEffectList = new ArrayList();
			receivedItemList = new ArrayList();
		}
		/// <summary>
		/// Argument order does not follow field order: after playState come the three lists, then
		/// finalBlockEvent, gold, gem and trapResist, so positional calls must follow this exact
		/// order. Null lists are stored as they are.
		/// </summary>
		public WalkResultData(int subStageId, string blockId, int finalSubStageId, string finalBlockId, int remainingWalkStep, string faceDir, string blockEvent, string playState, ArrayList changedBaseStatusList, ArrayList changedStatusEffectList, ArrayList receivedItemList, string finalBlockEvent, int gold, int gem, bool trapResist)
		{
			this.subStageId = subStageId;
			this.blockId = blockId;
			this.finalSubStageId = finalSubStageId;
			this.finalBlockId = finalBlockId;
			this.remainingWalkStep = remainingWalkStep;
			this.faceDir = faceDir;
			this.blockEvent = blockEvent;
			this.playState = playState;
			this.changedBaseStatusList = changedBaseStatusList;
			this.changedStatusEffectList = changedStatusEffectList;
			this.receivedItemList = receivedItemList;
			this.finalBlockEvent = finalBlockEvent;
			this.gold = gold;
			this.gem = gem;
			this.trapResist = trapResist;
		}

		// ===============================
		// == Setter / Getter            
		// ===============================
		public int getSubStageId()
		{
			return subStageId;
		}
		public void setSubStageId(int subStageId)
		{
			this.subStageId = subStageId;
		}
		public string getBlockId()
		{
			return blockId;
		}
		public void setBlockId(string blockId)
		{
			this.blockId = blockId;
		}
		public int getFinalSubStageId()
		{
			return finalSubStageId;
		}
		public void setFinalSubStageId(int finalSubStageId)
		{
			this.finalSubStageId = finalSubStageId;
		}
		public string getFinalBlockId()
		{
			return finalBlockId;
		}
		public void setFinalBlockId(string finalBlockId)
		{
			this.finalBlockId = finalBlockId;
		}
		public int getRemainingWalkStep()
		{
			return remainingWalkStep;
		}
		public void setRemainingWalkStep(int remainingWalkStep)
		{
			this.remainingWalkStep = remainingWalkStep;
		}
		public string getFaceDir()
		{
			return faceDir;
		}
		public void setFaceDir(string faceDir)
		{
			this.faceDir = faceDir;
		}
		public string getBlockEvent()
		{
			return blockEvent;
		}
		public void setBlockEvent(string blockEvent)
		{
			this.blockEvent = blockEvent;
		}
		public string getPlayState()
		{
			return playState;
		}
		public void setPlayState(string playState)
		{
			this.playState = playState;
		}
		/// <summary>
		/// Returns the stored list itself, so adding to it changes this object.
		/// </summary>
		public ArrayList getChangedBaseStatusList()
		{
			return changedBaseStatusList;
		}
		public void setChangedBaseStatusList(ArrayList changedBaseStatusList)
		{
			this.changedBaseStatusList = changedBaseStatusList;
		}
		public ArrayList getChangedStatusEffectList()
		{
			return changedStatusEffectList;
		}
		public void setChangedStatusEffectList(ArrayList changedStatusEffectList)
		{
			this.changedStatusEffectList = changedStatusEffectList;
		}
		public ArrayList getReceivedItemList()
		{
			return receivedItemList;
		}
		/// <summary>
		/// Replaces the list reference and leaves the old list untouched.
		/// </summary>
		public void setReceivedItemList(ArrayList receivedItemList)
		{
			this.receivedItemList = receivedItemList;
		}
		public string getFinalBlockEvent()
		{
			return finalBlockEvent;
		}
		public void setFinalBlockEvent(string finalBlockEvent)
		{
			this.finalBlockEvent = finalBlockEvent;
		}
		public int getGold()
		{
			return gold;
		}
		public void setGold(int gold)
		{
			this.gold = gold;
		}
		public int getGem()
		{
			return gem;
		}
		public void setGem(int gem)
		{
			this.gem = gem;
		}
		public bool isTrapResist()
		{
			return trapResist;
		}
		public void setTrapResist(bool trapResist)
		{
			this.trapResist = trapResist;
		}

		public string toString()
		{
			// Fields are listed in a different order than in the constructor. Null strings print
			// as nothing, and each list goes through LogUtility.arrayListToString.
			return "WalkResultData [subStageId=" + subStageId + ", blockId=" + blockId + ", finalSubStageId=" + finalSubStageId + ", finalBlockId=" + finalBlockId + ", remainingWalkStep=" + remainingWalkStep + ", faceDir=" + faceDir + ", blockEvent=" + blockEvent + ", finalBlockEvent=" + finalBlockEvent + ", playState=" + playState + ", changedBaseStatusList=" + LogUtility.arrayListToString(changedBaseStatusList) + ", changedStatusEffectList=" + LogUtility.arrayListToString(changedStatusEffectList) + ", receivedItemList=" + LogUtility.arrayListToString(receivedItemList) + ", gold=" + gold + ", gem=" + gem + ", trapResist=" + trapResist + "]";
		}
		/// <summary>
		/// Delegates to toString, so string concatenation and logging get the same text.
		/// </summary>
		public override string ToString()
		{
			return this.toString();
		}
	}
}
