/*
 * Describes one game event by id, name and remaining time as a serializable object with plain
 * accessors and a log string.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
	using Sfs2X.Protocol.Serialization;
	using Sfs2X.Util;

public class GameEvent: SerializableSFSType {

	private int eventId;
	/// <summary>
	/// Starts as an empty string rather than null, so a default instance has a name that prints
	/// cleanly. The three-argument constructor can still store null.
	/// </summary>
	private string eventName = string.Empty;
	private float remainingTime;

    /// <summary>
    /// This is the only constructor that fills the fields. The empty one leaves eventId and
    /// remainingTime at 0.
    /// </summary>
    public GameEvent(int eventId, string eventName, float remainingTime) {
        this.eventId = eventId;
        this.eventName = eventName;
        this.remainingTime = remainingTime;
    }

    public GameEvent() {
       
    }

	public int getEventId() {
		return this.eventId;
	}
	public void setEventId(int eventId) {
		this.eventId = eventId;
	}
	public string getEventName() {
		return this.eventName;
	}
	public void setEventName(string eventName) {
		this.eventName = eventName;
	}
	public float getRemainingTime() {
		return this.remainingTime;
	}
	public void setRemainingTime(float remainingTime) {
		this.remainingTime = remainingTime;
	}

    public string toString() {
        return "GameEvent [eventId=" + this.eventId +
            ", eventName=" + this.eventName + ", remainingTime=" + this.remainingTime + "]";
    }
    public override string ToString() {
        return toString();
    }
}
}
