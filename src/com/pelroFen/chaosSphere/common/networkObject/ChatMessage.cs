/*
 * Holds one chat line for Sfs2X serialization: the speaker as an int id, the time as text and the
 * message. It offers plain getters, setters and a log string.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ChatMessage : SerializableSFSType
	{
		private int speakerId;
		private string chatTime;
		private string message;

		/// <summary>
		/// speakerId starts at 0, and chatTime and message start as null.
		/// </summary>
		public ChatMessage ()
		{
		}

		public ChatMessage (int speakerId, string chatTime, string message)
		{
			this.speakerId = speakerId;
			this.chatTime = chatTime;
			this.message = message;
		}

		public int getSpeakerId()
		{
			return this.speakerId;
		}
		
		public void setSpeakerId (int speakerId)
		{
			this.speakerId = speakerId;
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
			// Null strings print as nothing in the concatenated result.
			return "ChatMessage ["+"speakerId="+ speakerId +", chatTime=" + chatTime +", message=" + message +"]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
	
}
