/*
 * Attaches a score and a rank to a DisplayCharacter as one serializable entry. The field
 * initializer gives every instance its own empty DisplayCharacter. The three-argument constructor
 * or setDisplayCharacter then replaces it with the given reference, without copying.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;
    using Sfs2X.Util;

public class DisplayCharacterScore : SerializableSFSType {

    private DisplayCharacter displayCharacter = new DisplayCharacter();
    private int score;
    private int rank;

    public DisplayCharacterScore() {
        
    }

    public DisplayCharacterScore(DisplayCharacter displayCharacter,int score, int rank) {
        this.displayCharacter = displayCharacter;
        this.score = score;
        this.rank = rank;
    }

    public DisplayCharacter getDisplayCharacter() {
        return this.displayCharacter;
    }
    public void setDisplayCharacter(DisplayCharacter displayCharacter) {
        this.displayCharacter = displayCharacter;
    }
    public int getScore() {
        return this.score;
    }
    public void setScore(int score) {
        this.score = score;
    }
    public int getRank() {
        return this.rank;
    }
    public void setRank(int rank) {
        this.rank = rank;
    }
	
	/// <summary>
	/// Concatenating displayCharacter calls its ToString, so its full text is nested inside this
	/// one. A null character prints as empty text instead of throwing.
	/// </summary>
	public string toString() {
        return "DisplayCharacterScore [displayCharacter=" + this.displayCharacter +
            ", score=" + this.score + ", rank=" + this.rank + "]";
	}
    public override string ToString() {
        return toString();
    }
}
}
