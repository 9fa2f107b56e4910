/*
 * Builds and sends the client's friend-system requests to the SmartFox server extension. Each
 * public method packs its arguments into a new SFSObject under fixed key names. When debug mode is
 * on, it writes a timestamped line to the textbox, then passes an ExtensionRequest with a fixed
 * command name to the inherited sendMessage and returns that call's result. The methods keep no
 * state between calls and can be called in any order. Each answer arrives separately under the
 * request's command name plus "Rs", and FriendSystemListener parses it.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.friendSystem
{
	public class FriendSystemHandler : BaseSystemHandler
	{
		public FriendSystemHandler()
		{
		}
		
		/// <summary>
		/// The key strings ("characterId" here) and the command string are what the response side
		/// and the server extension match on, so renaming either changes the wire contract.
		/// </summary>
		public bool sendGetRandomCharacterList(int characterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt("characterId", characterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendGetRandomCharacterList send getRandomCharacterList message: characterId="+characterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("getRandomCharacterList", sfsObject));		
		}
		
		/// <summary>
		/// The name is sent as a UTF string exactly as passed, with no trimming or case change, so
		/// any matching rule is up to the receiver.
		/// </summary>
		public bool sendSearchPlayer(string characterName){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutUtfString("characterName", characterName);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendSearchPlayer send searchPlayer message: characterName="+characterName+"]");
			}
			
			return sendMessage(new ExtensionRequest ("searchPlayer", sfsObject));		
		}
		
		/// <summary>
		/// Two ids are sent: the character asking and the character being asked. Swapping the
		/// arguments swaps their roles in the request.
		/// </summary>
		public bool sendAddFriend(int requesterId, int requesteeId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt("requesterId", requesterId);
			sfsObject.PutInt("requesteeId", requesteeId);

			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendAddFriend send addFriend message: requesterId="+requesterId+", requesteeId="+requesteeId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("addFriend", sfsObject));		
		}
		
		/// <summary>
		/// The matching response is read by FriendSystemListener under
		/// "getIncomingFriendRequestListRs", so this command string and that one have to change
		/// together.
		/// </summary>
		public bool sendGetInComingFriendRequestList(int characterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt("characterId", characterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendGetIncomingFriendRequestList send getInComingFriendRequestList message: characterId="+characterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("getIncomingFriendRequestList", sfsObject));		
		}
		
		/// <summary>
		/// Mirror of the incoming-list request. Only the command name differs; the payload is the
		/// same single "characterId".
		/// </summary>
		public bool sendGetOutGoingFriendRequestList(int characterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt("characterId", characterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendGetOutgoingFriendRequestList send getOutGoingFriendRequestList message: characterId="+characterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("getOutgoingFriendRequestList", sfsObject));		
		}
		
		/// <summary>
		/// The payload names both the acting character and the friend to remove, under separate
		/// keys.
		/// </summary>
		public bool sendDeleteFriend(int characterId, int deleteFriendCharacterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			sfsObject.PutInt("deleteFriendCharacterId", deleteFriendCharacterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendDeleteFriend send deleteFriend message: characterId="+characterId+", deleteFriendCharacterId="+deleteFriendCharacterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("deleteFriend", sfsObject));
		}
		
		/// <summary>
		/// The second id is the character whose request is being accepted, sent as
		/// "acceptFriendCharacterId".
		/// </summary>
		public bool sendAcceptFriend(int characterId, int acceptFriendCharacterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			sfsObject.PutInt ("acceptFriendCharacterId", acceptFriendCharacterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendAcceptFriend send acceptFriend message: characterId="+characterId+", acceptFriendCharacterId="+acceptFriendCharacterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("acceptFriend", sfsObject));
		}
		
		public bool sendGetFriendList(int characterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendGetFriendList send getFriendList message: characterId="+characterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("getFriendList", sfsObject));
		}
		
		/// <summary>
		/// A successful reply carries the opponent as a CharacterData under "pvpCharacter", which
		/// the listener unpacks.
		/// </summary>
		public bool sendStartPvpBattleWithFriend(int characterId, int friendCharacterId) {
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			sfsObject.PutInt ("friendCharacterId", friendCharacterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendStartPvpBattleWithFriend send startBattlePvpFriend message: characterId="+characterId+", friendCharacterId="+friendCharacterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("startPvpBattleWithFriend", sfsObject));
		}
		
		/// <summary>
		/// battleResult is sent as a free-form UTF string with no check on its value here.
		/// </summary>
		public bool sendEndPvpBattleWithFriend(int characterId, string battleResult) {
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			sfsObject.PutUtfString ("battleResult", battleResult);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":PvpSystemHandler [sendEndPvpBattleWithFriend send endPvpBattleWithFriend message: characterId="+characterId+", battleResult="+battleResult+"]");
			}
			
			return sendMessage(new ExtensionRequest ("endPvpBattleWithFriend", sfsObject));			
		}
		
		public bool sendGetFriendCharacterData(int characterId){
			SFSObject sfsObject = SFSObject.NewInstance();
			sfsObject.PutInt ("characterId", characterId);
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemHandler [sendGetFriendCharacterData send getFriendCharacterData message: characterId="+characterId+"]");
			}
			
			return sendMessage(new ExtensionRequest ("getFriendCharacterData", sfsObject));			
		}
	}
}
