/*
 * Carries the summary needed to show one character as a SmartFoxServer-serializable object: id,
 * name, gender, job, level and four equipment ids. Its state is only these nine fields. The
 * setters overwrite them with no checks, and toString lists all nine in declaration order.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;
    using Sfs2X.Util;

public class DisplayCharacter : SerializableSFSType {
	private int characterId;
	/// <summary>
	/// The three string fields start as empty strings, so a default instance prints without null
	/// values. The nine-argument constructor overwrites them with whatever is passed, null
	/// included.
	/// </summary>
	private string name = string.Empty;
	private string gender = string.Empty;
	private string job = string.Empty;
	private int level;
	private int weaponId;
	private int armorId;
	private int accessoryId;
    private int costumeId;


    /// <summary>
    /// Keeps every number at 0 and every string empty until the values arrive through the setters.
    /// </summary>
    public DisplayCharacter() {
        
    }

    /// <summary>
    /// Arguments map one to one onto the fields in declaration order, ending with costumeId. No
    /// value is validated, so a negative level or id is stored as given.
    /// </summary>
    public DisplayCharacter(int characterId, string name, string gender, string job, int level, int weaponId, int armorId, int accessoryId,int costumeId) {
        this.characterId = characterId;
        this.name = name;
        this.gender = gender;
        this.job = job;
        this.level = level;
        this.weaponId = weaponId;
        this.armorId = armorId;
        this.accessoryId = accessoryId;
        this.costumeId = costumeId;
    }
    public int getCharacterId() {
        return this.characterId;
    }
    public void setCharacterId(int characterId) {
        this.characterId = characterId;
    }
    public string getName() {
        return this.name;
    }
    public void setName(string name) {
        this.name = name;
    }
    public string getGender() {
        return this.gender;
    }
    public void setGender(string gender) {
        this.gender = gender;
    }
    public string getJob() {
        return this.job;
    }
    public void setJob(string job) {
        this.job = job;
    }
    public int getLevel() {
        return this.level;
    }
    public void setLevel(int level) {
        this.level = level;
    }
    public int getWeaponId() {
        return this.weaponId;
    }
    public void setWeaponId(int weaponId) {
        this.weaponId = weaponId;
    }
    public int getArmorId() {
        return this.armorId;
    }
    public void setArmorId(int armorId) {
        this.armorId = armorId;
    }
    public int getAccessoryId() {
        return this.accessoryId;
    }
    public void setAccessoryId(int accessoryId) {
        this.accessoryId = accessoryId;
    }
    public int getCostumeId() {
        return this.costumeId;
    }
    public void setCostumeId(int costumeId) {
        this.costumeId = costumeId;
    }
    /// <summary>
    /// Produces text such as DisplayCharacter [characterId=7, name=..., ..., costumeId=0]. The
    /// ToString override below delegates here, so string concatenation elsewhere prints this form.
    /// </summary>
    public string toString() {
        return "DisplayCharacter [characterId=" + this.characterId + ", name=" + this.name + ", gender=" + this.gender +
            ", job=" + this.job + ", level=" + this.level + ", weaponId=" + this.weaponId +
            ", armorId=" + this.armorId + ", accessoryId=" + this.accessoryId + ", costumeId=" + this.costumeId + "]";
    }
    public override string ToString() {
        return toString();
    }
}
}
