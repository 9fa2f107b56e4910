/*
 * Holds a small serializable summary: an id, name, gender, job and level, each with a get/set
 * pair, plus a one-line text form.
 */
using Sfs2X.Protocol.Serialization;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class BriefCharacter : SerializableSFSType
	{
		int characterId;
		string name;
		string gender;
		string job;
		int level;

		/// <summary>
		/// Sets the id and level to 0 and name and job to empty strings. gender is not assigned
		/// here, so it stays null, and toString then prints "gender=".
		/// </summary>
		public BriefCharacter ()
		{
			characterId = 0;
			name = string.Empty;
			job = string.Empty;
			level = 0;
		}
		
		public BriefCharacter (
			int characterId, 
			string name, 
			string gender, 
			string job, 
			int level
			)
		{
			this.characterId = characterId;
			this.name = name;
			this.gender = gender;
			this.job = job;
			this.level = level;
		}
		
		public int getCharacterId() {
			return characterId;
		}
		
		public void setCharacterId(int characterId) {
			this.characterId = characterId;
		}
		
		public string getName() {
			return name;
		}
		
		public void setName(string name) {
			this.name = name;
		}
		
		public string getGender() {
			return gender;
		}
		
		public void setGender(string gender) {
			this.gender = gender;
		}
		
		public string getJob() {
			return job;
		}
		
		public void setJob(string job) {
			this.job = job;
		}
		
		public int getLevel() {
			return level;
		}
		
		public void setLevel(int level) {
			this.level = level;
		}
		
		public string toString()
		{
			return "BriefCharacter [characterId=" + characterId +
					", name=" + name +
					", gender=" + gender +
					", job=" + job +
					", level=" + level + "]";
		}

		/// <summary>
		/// Delegates, so ToString gives text such as "BriefCharacter [characterId=7, name=...,
		/// gender=..., job=..., level=3]".
		/// </summary>
		public override string ToString()
		{
			return toString();
		}
	}
}
