/*
 * Holds a quest together with a list of changed inventory entries as one object the SmartFoxServer
 * client can serialize, and renders both as text for logging. The parameterless constructor fills
 * both fields with fresh empty objects, so a default instance never holds null. The other
 * constructor and the setters keep whatever references they are given, so the caller and this
 * object share them afterwards.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;
    using System.Collections;
    using com.pelroFen.chaosSphere.client.utility;

public class CompletedTitleQuest:SerializableSFSType {


	private Quest quest;
	private ArrayList changedInventoryList;

    public CompletedTitleQuest() {
        this.quest = new Quest();
        this.changedInventoryList = new ArrayList();
    }

    public CompletedTitleQuest(Quest quest,ArrayList changedInventoryList) {
        this.quest = quest;
        this.changedInventoryList = changedInventoryList;
    }

    public Quest getQuest() {
        return this.quest;
    }
    public void setQuest(Quest quest) {
        this.quest=quest;
    }

    public ArrayList getChangedInventoryList() {
        return this.changedInventoryList;
    }
    public void setChangedInventoryList(ArrayList changedInventoryList) {
        this.changedInventoryList=changedInventoryList;
    }
	
	/// <summary>
	/// The quest prints through its own ToString, which shows as empty text if it is null. The list
	/// is rendered by LogUtility.arrayListToString.
	/// </summary>
	public string toString() {
		return "CompletedTitleQuest [quest=" + this.quest +", changedInventoryList=" +
                LogUtility.arrayListToString(this.changedInventoryList) + "]";
	}
    public override string ToString() {
        return toString();
    }
}
}
