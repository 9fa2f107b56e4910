/*
 * Wraps a BriefCharacter with a last-active time string as one serializable entry for friend data.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;

    public class FriendCharacter:SerializableSFSType {

        private BriefCharacter briefCharacter;
        private string lastActiveTime;

        /// <summary>
        /// Starts with a new empty BriefCharacter and an empty time string, so the getters and
        /// toString work before anything is set.
        /// </summary>
        public FriendCharacter() {
            this.briefCharacter = new BriefCharacter();
            this.lastActiveTime = string.Empty;
        }

        /// <summary>
        /// Both arguments are stored as given, null included. The BriefCharacter is shared with the
        /// caller, not copied.
        /// </summary>
        public FriendCharacter(BriefCharacter briefCharacter, string lastActiveTime) {
            this.briefCharacter = briefCharacter;
            this.lastActiveTime = lastActiveTime;
        }

        public BriefCharacter getBriefCharacter() {
            return this.briefCharacter;
        }
        public void setBriefCharacter(BriefCharacter briefCharacter) {
            this.briefCharacter = briefCharacter;
        }
        public string getLastActiveTime() {
            return this.lastActiveTime;
        }
        public void setLastActiveTime(string lastActiveTime) {
            this.lastActiveTime = lastActiveTime;
        }

        /// <summary>
        /// The nested briefCharacter prints through its own ToString, and a null one prints as
        /// empty text.
        /// </summary>
        public string toString() {
            return "FriendCharacter [briefCharacter=" + this.briefCharacter +
                           ", lastActiveTime=" + this.lastActiveTime + "]";
        }

        public override string ToString() {
            return toString();
        }
    }
}
