/*
 * Wraps a GuildCharacter together with the time of a chat line and its text for Sfs2X
 * serialization. Values are stored and returned as given, and toString joins them into a log line.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	
	public class ChatCharacter : SerializableSFSType
	{
		private GuildCharacter guildCharacter;
		/// <summary>
		/// The chat time is kept as text; no parsing or formatting happens here.
		/// </summary>
		private string chatTime;
		private string message;

		/// <summary>
		/// Leaves all three fields null, so callers must set them or check for null before use.
		/// </summary>
		public ChatCharacter ()
		{
		}

		public ChatCharacter (GuildCharacter guildCharacter, string chatTime, string message)
		{
			this.guildCharacter = guildCharacter;
			this.chatTime = chatTime;
			this.message = message;
		}
	
		public GuildCharacter getGuildCharacter ()
		{
			return this.guildCharacter;
		}
		
		public void setGuildCharacter (GuildCharacter guildCharacter)
		{
			this.guildCharacter = guildCharacter;
		}
		
		public string getChatTime ()
		{
			return this.chatTime;
		}
		
		public void setChatTime (string chatTime)
		{
			this.chatTime = chatTime;
		}
		
		public string getMessage ()
		{
			return this.message;
		}
		
		public void setMessage (string message)
		{
			this.message = message;
		}
		
		public string toString()
		{
			// Null fields print as nothing because string concatenation treats null as empty.
			return "ChatCharacter ["+"guildCharacter="+ guildCharacter +", chatTime=" + chatTime +", message=" + message +"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
	
}
