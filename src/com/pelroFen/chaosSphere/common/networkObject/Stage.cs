/*
 * Holds stage progress as sent over SmartFox: the sub-stage id, block id, remaining walk steps,
 * facing direction, revive count, reward-pick count, block event and play state. The string fields
 * start as empty strings, so an object built with the empty constructor has no null strings.
 * Values change only through the setters or the full constructor.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class Stage : SerializableSFSType
	{
		// Field
		private int subStageId;
		private string blockId = string.Empty;
		private int remainingWalkStep;
		private string faceDir = string.Empty;
		private int reviveCount;
		private int pickRewardCount;
		private string blockEvent = string.Empty;
		private string playState = string.Empty;

		// Constructor
		public Stage()
		{
		}
		/// <summary>
		/// Parameter order differs from field order: blockEvent comes right after faceDir, before
		/// reviveCount and pickRewardCount, so check positional arguments against this signature.
		/// Strings passed as null replace the empty defaults.
		/// </summary>
		public Stage(int subStageId, string blockId, int remainingWalkStep, string faceDir, string blockEvent, int reviveCount, int pickRewardCount, string playState)
		{
			this.subStageId = subStageId;
			this.blockId = blockId;
			this.remainingWalkStep = remainingWalkStep;
			this.faceDir = faceDir;
			this.blockEvent = blockEvent;
			this.reviveCount = reviveCount;
			this.pickRewardCount = pickRewardCount;
			this.playState = playState;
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
		public int getReviveCount()
		{
			return reviveCount;
		}
		public void setReviveCount(int reviveCount)
		{
			this.reviveCount = reviveCount;
		}
		public int getPickRewardCount()
		{
			return pickRewardCount;
		}
		public void setPickRewardCount(int pickRewardCount)
		{
			this.pickRewardCount = pickRewardCount;
		}
		public string getPlayState()
		{
			return playState;
		}
		public void setPlayState(string playState)
		{
			this.playState = playState;
		}
		public string getBlockEvent()
		{
			return blockEvent;
		}
		public void setBlockEvent(string blockEvent)
		{
			this.blockEvent = blockEvent;
		}

		public string toString()
		{
			// The text starts with "CurrentStage" rather than the class name, which matters when
			// searching logs. Fields appear in constructor order.
			return "CurrentStage [subStageId=" + subStageId + ", blockId=" + blockId + ", remainingWalkStep=" + remainingWalkStep + ", faceDir=" + faceDir + ", blockEvent=" + blockEvent + ", reviveCount=" + reviveCount + ", pickRewardCount=" + pickRewardCount + ", playState=" + playState + "]";
		}
		public override string ToString()
		{
			return this.toString();
		}
	}
}
