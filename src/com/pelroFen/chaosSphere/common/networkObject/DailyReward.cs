/*
 * Pairs a reward id with a day number as a SmartFoxServer-serializable value, with getters,
 * setters and a log string.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;
    using Sfs2X.Util;

public class DailyReward: SerializableSFSType {

    private int idReward;
    private int day;

    /// <summary>
    /// Leaves both numbers at 0, their default, for callers that fill the object through the
    /// setters.
    /// </summary>
    public DailyReward() {
      
    }

    public DailyReward(int idReward,int day) {
        this.idReward=idReward;
        this.day=day;
    }
    public int getIdReward() {
        return this.idReward;
    }
    public void setIdReward(int idReward) {
        this.idReward = idReward;
    }
    public int getDay() {
        return this.day;
    }
    public void setDay(int day) {
        this.day = day;
    }

    public string toString() {
        return "DailyReward [idReward=" + this.idReward + ", day=" + this.day + "]";
    }
    public override string ToString() {
        return toString();
    }
}
}
