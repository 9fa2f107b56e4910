/*
 * Wraps a ListCharacter with a last-active time held as a long number, serializable like the other
 * network objects here.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;

    public class FriendListCharacter:SerializableSFSType {

        private ListCharacter listCaharcter;
        private long lastActiveTime;

        /// <summary>
        /// Gives a fresh ListCharacter and a time of 0, so a default instance has no null member.
        /// </summary>
        public FriendListCharacter() {
            this.listCaharcter = new ListCharacter();
            this.lastActiveTime = 0;
        }

        /// <summary>
        /// Both arguments are stored as given. The ListCharacter reference is shared with the
        /// caller, not copied, so changes made through either side are seen by both.
        /// </summary>
        public FriendListCharacter(ListCharacter listCaharcter, long lastActiveTime) {
            this.listCaharcter = listCaharcter;
            this.lastActiveTime = lastActiveTime;
        }

        public ListCharacter getListCaharcter() {
            return this.listCaharcter;
        }
        public void setListCaharcter(ListCharacter listCaharcter) {
            this.listCaharcter = listCaharcter;
        }
        public long getLastActiveTime() {
            return this.lastActiveTime;
        }
        public void setLastActiveTime(long lastActiveTime) {
            this.lastActiveTime = lastActiveTime;
        }

        public string toString() {
            return "FriendListCharacter [listCaharcter=" + this.listCaharcter +
                ", lastActiveTime=" + this.lastActiveTime + "]";
        }
        public override string ToString() {
            return toString();
        }
    }
}
