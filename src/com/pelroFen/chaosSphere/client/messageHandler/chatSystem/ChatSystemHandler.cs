/*
 * Builds and sends the client's chat requests to the server extension. Each method packs its
 * arguments into a new SFSObject under fixed keys and logs them in debug mode. It then wraps them
 * in an ExtensionRequest named for the command and returns whatever the base sendMessage returns.
 * Replies and broadcasts for these commands arrive through ChatSystemListener's callbacks, not
 * through these return values.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;


namespace com.pelroFen.chaosSphere.client.messageHandler.chatSystem {
    public class ChatSystemHandler : BaseSystemHandler {
        
        public ChatSystemHandler() {
        }

        /// <summary>
        /// Sends "sendPublicChat". Channel and message go out exactly as given; nothing here checks
        /// them for null or empty text.
        /// </summary>
        public bool sendSendPublicChat(int characterId, string channel, string message) {
            var data = SFSObject.NewInstance();
            data.PutInt("characterId", characterId);
            data.PutUtfString("channel", channel);
            data.PutUtfString("message", message);
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendSendPublicChat param: characterId=" + characterId + " channel=" + channel + " message=" + message);
            }
            var packet = new ExtensionRequest("sendPublicChat", data);
            return sendMessage(packet);
        }
        
        public bool sendGetPrivateChatCharacterList(int characterId) {
            var data = SFSObject.NewInstance();
            data.PutInt("characterId", characterId);
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendGetPrivateChatCharacterList param: characterId=" + characterId);
            }
            var packet = new ExtensionRequest("getPrivateChatCharacterList", data);
            return sendMessage(packet);
        }

        /// <summary>
        /// chatTime is sent as an unparsed string together with messageCount. Neither value is
        /// validated here, which also holds for the guild history request below.
        /// </summary>
        public bool sendGetPrivateChatHistory(int characterId, int targetId, string chatTime, int messageCount) {
            var data = SFSObject.NewInstance();
            data.PutInt("characterId", characterId);
            data.PutInt("targetId", targetId);
            data.PutUtfString("chatTime", chatTime);
            data.PutInt("messageCount", messageCount);
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendGetPrivateChatHistory param: characterId=" + characterId + " targetId=" + targetId + " chatTime=" + chatTime + " messageCount=" + messageCount);
            }
            var packet = new ExtensionRequest("getPrivateChatHistory", data);
            return sendMessage(packet);
        }
        
        /// <summary>
        /// The listener can be given by id, by name or both. listenerId is added only when it has a
        /// value, and listenerName only when it is neither null nor empty. Examples: (7, null,
        /// "abc") sends speakerId and listenerName; (7, 12, "") sends speakerId and listenerId; (7,
        /// null, null) sends speakerId alone.
        /// </summary>
        public bool sendAddPrivateChat(int speakerId, int? listenerId, string listenerName) {
            var data = SFSObject.NewInstance();
            data.PutInt("speakerId", speakerId);
            if (listenerId != null) {
                // The cast cannot throw because the null check above guarantees a value.
                data.PutInt("listenerId", (int) listenerId);
            }
            if(listenerName != null && listenerName != string.Empty) {
                data.PutUtfString("listenerName", listenerName);
            }
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendAddPrivateChat param: speakerId=" + speakerId + " listenerId=" + listenerId + " listenerName=" + listenerName);
            }
            var packet = new ExtensionRequest("addPrivateChat", data);
            return sendMessage(packet);
        }

        /// <summary>
        /// Unlike sendAddPrivateChat, both ids are required here and listenerName is not sent.
        /// </summary>
        public bool sendSendPrivateChat(int speakerId, int listenerId, string message) {
            var data = SFSObject.NewInstance();
            data.PutInt("speakerId", speakerId);
            data.PutInt("listenerId", listenerId);
            data.PutUtfString("message", message);
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendSendPrivateChat param: speakerId=" + speakerId + " listenerId=" + listenerId + " message=" + message);
            }
            var packet = new ExtensionRequest("sendPrivateChat", data);
            return sendMessage(packet);
        }

        public bool sendGetGuildChatHistory(int characterId, string chatTime, int messageCount) {
            var data = SFSObject.NewInstance();
            data.PutInt("characterId", characterId);
            data.PutUtfString("chatTime", chatTime);
            data.PutInt("messageCount", messageCount);
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendGetGuildChatHistory param: characterId=" + characterId + " chatTime=" + chatTime + " messageCount=" + messageCount);
            }
            var packet = new ExtensionRequest("getGuildChatHistory", data);
            return sendMessage(packet);
        }
        
        /// <summary>
        /// Only the character id and the text are sent; the request carries no separate guild
        /// identifier.
        /// </summary>
        public bool sendSendGuildChat(int characterId, string message) {
            var data = SFSObject.NewInstance();
            data.PutInt("characterId", characterId);
            data.PutUtfString("message", message);
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ChatSystemHandler.sendSendGuildChat param: characterId=" + characterId + " message=" + message);
            }
            var packet = new ExtensionRequest("sendGuildChat", data);
            return sendMessage(packet);
        }
        
    }
}
