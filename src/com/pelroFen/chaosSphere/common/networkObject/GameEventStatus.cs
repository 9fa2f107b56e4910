/*
 * Pairs a GameEvent with a status string as one object for sending through SmartFoxServer.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;

    public class GameEventStatus : SerializableSFSType {
        private GameEvent gameEvent;
        private string status;

        /// <summary>
        /// Unlike the other wrappers here, both members stay null until set, so callers of
        /// getGameEvent must handle null. toString still works, because concatenation prints null
        /// as empty text.
        /// </summary>
        public GameEventStatus() {
            //default constructor
        }

        public GameEventStatus(GameEvent gameEvent, string status) {
            this.gameEvent = gameEvent;
            this.status = status;
        }

        public GameEvent getGameEvent() {
            return this.gameEvent;
        }
        public void setGameEvent(GameEvent gameEvent) {
            this.gameEvent = gameEvent;
        }
        public string getStatus() {
            return this.status;
        }
        public void setStatus(string status) {
            this.status = status;
        }

        public string toString() {
            return "GameEventStatus [gameEvent=" + this.gameEvent +
                ", status=" + this.status + "]";
        }

        public override string ToString() {
            return toString();
        }
    }
}
