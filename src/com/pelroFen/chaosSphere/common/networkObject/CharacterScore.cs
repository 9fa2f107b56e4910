/*
 * Pairs a BriefCharacter with an int score and rank for Sfs2X serialization. It offers getters,
 * setters and a single-line log string.
 */
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class CharacterScore : SerializableSFSType
	{
		/// <summary>
		/// Because of this initializer, the parameterless constructor yields a non-null
		/// BriefCharacter with score and rank at 0. The three-argument constructor replaces it with
		/// whatever is passed, null included.
		/// </summary>
		private BriefCharacter briefCharacter = new BriefCharacter();

		private int score;
		private int rank;

		public CharacterScore()
		{

		}

		public CharacterScore(BriefCharacter briefCharacter, int score, int rank)
		{
			this.briefCharacter = briefCharacter;
			this.score = score;
			this.rank = rank;
		}

		public BriefCharacter getBriefCharacter()
		{
			return this.briefCharacter;
		}
		
		public void setBriefCharacter(BriefCharacter briefCharacter)
		{
			this.briefCharacter = briefCharacter;
		}

		public int getScore()
		{
			return this.score;
		}

		public void setScore(int score)
		{
			this.score = score;
		}

		public int getRank()
		{
			return this.rank;
		}
		
		public void setRank(int rank)
		{
			this.rank = rank;
		}

		public string toString()
		{

			// Concatenation uses BriefCharacter's own ToString; a null briefCharacter prints as
			// nothing.
			return "CharacterScore ["+ "BriefCharacter="+ this.briefCharacter +", score=" + this.score + ", rank=" + this.rank+"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}

}
