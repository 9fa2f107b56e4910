/*
 * Bundles a finished achievement's Quest with a list of changed gift ids for Sfs2X serialization.
 * The values are set by a constructor or setter and read back unchanged, and toString logs the
 * quest and the list together.
 */
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class CompletedAchievement : SerializableSFSType
	{
		/// <summary>
		/// 종료된 전체퀘스트
		/// </summary>
		private Quest quest = new Quest();

		/// <summary>
		/// int - PojoItem id
		/// </summary>
		private ArrayList changedGiftList;

		/// <summary>
		/// The quest comes from the field initializer and the list is created here, so a default
		/// instance has no null references and toString runs on it.
		/// </summary>
		public CompletedAchievement()
		{
			this.changedGiftList = new ArrayList();
		}
		
		/// <summary>
		/// Both arguments are kept by reference, and null is accepted.
		/// </summary>
		public CompletedAchievement(Quest quest, ArrayList changedGiftList)
		{
			this.quest = quest;
			this.changedGiftList = changedGiftList;
		}

		public Quest getQuest()
		{
			return this.quest;
		}
		
		public void setQuest (Quest quest)
		{
			this.quest = quest;
		}
		
		public ArrayList getChangedGiftList()
		{
			return this.changedGiftList;
		}
		
		public void setChangedGiftList (ArrayList changedGiftList)
		{
			this.changedGiftList = changedGiftList;
		}

		public string toString()
		{
			// Calls quest.toString() directly rather than relying on concatenation, so quest must
			// be non-null when this runs; a null quest stored through the constructor or setQuest
			// makes this call throw.
			return "CompletedAchievement ["+"quest="+ quest.toString() +", changedGiftList=" + client.utility.LogUtility.arrayListToString(changedGiftList) +"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
	
}
