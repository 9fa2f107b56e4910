/*
 * Pairs a dungeon id with a list of stage groups as a serializable object, whose text form logs
 * the list through LogUtility.arrayListToString. The parameterless constructor creates an empty
 * list, so getStageGroupList on a default instance never returns null. The other constructor and
 * the setter store the given list reference itself, so later changes to that list show through the
 * getter.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using System.Collections;
    using com.pelroFen.chaosSphere.client.utility;
    using Sfs2X.Protocol.Serialization;

    public class Dungeon : SerializableSFSType {
        private int dungeonId;
        private ArrayList stageGroupList;

        public Dungeon() {
            this.stageGroupList = new ArrayList();
        }

        public Dungeon(int dungeonId, ArrayList stageGroupList) {
            this.dungeonId = dungeonId;
            this.stageGroupList = stageGroupList;
        }

        public int getDungeonId() {
            return this.dungeonId;
        }
        public void setDungeonId(int dungeonId) {
            this.dungeonId = dungeonId;
        }
        public ArrayList getStageGroupList() {
            return this.stageGroupList;
        }
        public void setStageGroupList(ArrayList stageGroupList) {
            this.stageGroupList = stageGroupList;
        }

        public string toString() {
            return "Dungeon [dungeonId=" + this.dungeonId + ", stageGroupList=" +
                LogUtility.arrayListToString(this.stageGroupList) + "]";
        }
        public override string ToString() {
            return toString();
        }
    }
}
