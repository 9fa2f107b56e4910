/*
 * Reports a finished quest for Sfs2X serialization. It carries the Quest, the character's
 * experience and job experience after completion, and the ids of changed gifts. Values are stored
 * as given through a constructor or setter and returned unchanged. toString combines the quest's
 * own log text, both experience totals and the gift list into one line.
 */
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class CompletedQuest : SerializableSFSType
	{
		/// <summary>
		/// 종료된 퀘스트
		/// </summary>
		private Quest quest;
		/// <summary>
		/// 현재 케릭터 경험치
		/// </summary>
		private long currentExp;
		/// <summary>
		/// 현재 케릭터 직업 경험치
		/// </summary>
		private long currentJobExp;

		/// <summary>
		/// int - PojoItem id
		/// </summary>
		private ArrayList changedGiftList;

		/// <summary>
		/// Creates an empty Quest and gift list, leaving both experience values at 0, so toString
		/// is usable on a default instance.
		/// </summary>
		public CompletedQuest()
		{
			this.quest = new Quest();
			this.changedGiftList = new ArrayList();
		}
		
		/// <summary>
		/// The quest and list are kept by reference, not copied, and nothing is validated.
		/// </summary>
		public CompletedQuest(Quest quest, long currentExp, long currentJobExp, ArrayList changedGiftList)
		{
			this.quest = quest;
			this.currentExp = currentExp;
			this.currentJobExp = currentJobExp;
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
		
		public long getCurrentExp()
		{
			return this.currentExp;
		}
		
		public void setCurrentExp (long currentExp)
		{
			this.currentExp = currentExp;
		}
		
		public long getCurrentJobExp()
		{
			return this.currentJobExp;
		}
		
		public void setCurrentJobExp (long currentJobExp)
		{
			this.currentJobExp = currentJobExp;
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
			// quest.toString() is called directly, so quest must be non-null here; the gift list
			// goes through LogUtility.arrayListToString.
			return "CompletedQuest ["+"quest="+ quest.toString() +", currentExp=" + currentExp +", currentJobExp=" + currentJobExp +", changedGiftList=" + client.utility.LogUtility.arrayListToString(changedGiftList) +"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
	
}
