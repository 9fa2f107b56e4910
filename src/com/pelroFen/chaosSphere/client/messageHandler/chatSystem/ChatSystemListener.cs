/*
 * Turns the server's chat messages into typed values and passes each to the single callback
 * registered for it. registerEventListener hooks onExtensionResponse to the SmartFox
 * EXTENSION_RESPONSE event, and that method picks a parse method from the "cmd" string. The parse
 * method reads "params", logs the raw object in debug mode and invokes the callback if one is set.
 * Handlers whose messages carry "result" read their payload only when it is "success" and
 * otherwise pass 0, empty lists or new objects. The others read their payload with no check. The
 * matching requests are built by ChatSystemHandler.
 */
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.chatSystem {
	public class ChatSystemListener : BaseSystemListener {

        /// <summary>
        /// Delegates ending in Rs take a result flag and a description, while those ending in Bc
        /// take only payload values. Each type has one private field, and its setter replaces the
        /// stored callback rather than adding to it.
        /// </summary>
        public delegate void OnSendPublicChatRs(bool result, string description);
        private OnSendPublicChatRs onSendPublicChatRs;

        public delegate void OnSendPublicChatBc(ChatCharacter chatCharacter, string channel);
        private OnSendPublicChatBc onSendPublicChatBc;

        public delegate void OnGetPrivateChatCharacterListRs(bool result, string description, int characterId, List<ChatCharacter> chatCharacters);
        private OnGetPrivateChatCharacterListRs onGetPrivateChatCharacterListRs;

        public delegate void OnGetPrivateChatHistoryRs(bool result, string description, int characterId, int targetId, List<ChatMessage> chatMessages);
		private OnGetPrivateChatHistoryRs onGetPrivateChatHistoryRs;

        public delegate void OnAddPrivateChatRs(bool result, string description, int speakerId, ChatCharacter chatCharacter);
        private OnAddPrivateChatRs onAddPrivateChatRs;

        public delegate void OnAddPrivateChatBc(int listenerId, ChatCharacter chatCharacter);
        private OnAddPrivateChatBc onAddPrivateChatBc;

        public delegate void OnSendPrivateChatRs(bool result, string description);
        private OnSendPrivateChatRs onSendPrivateChatRs;

        public delegate void OnSendPrivateChatBc(int listenerId, ChatMessage chatMessage);
        private OnSendPrivateChatBc onSendPrivateChatBc;

        public delegate void OnGetGuildChatHistoryRs(bool result, string description, int characterId, List<ChatMessage> chatMessage);
        private OnGetGuildChatHistoryRs onGetGuildChatHistoryRs;

        public delegate void OnSendGuildChatRs(bool result, string description);
        private OnSendGuildChatRs onSendGuildChatRs;

        public delegate void OnSendGuildChatBc(ChatMessage chatMessage);
        private OnSendGuildChatBc onSendGuildChatBc;
        
        public ChatSystemListener() {
        }

        /// <summary>
        /// Call this with the SmartFox instance before any chat message can reach the callbacks set
        /// below.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox) {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }
        
        /// <summary>
        /// An else-if chain on "cmd": at most one parse method runs, and any command not listed is
        /// ignored by this listener.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt) {
			string cmd = (string) evt.Params["cmd"];
			if(cmd == "sendPublicChatRs") {
                parseSendPublicChatRs(evt);
			} else if(cmd == "sendPublicChatBc") {
                parseSendPublicChatBc(evt);
			} else if (cmd == "getPrivateChatCharacterListRs") {
                parseGetPrivateChatCharacterListRs(evt);
            } else if (cmd == "getPrivateChatHistoryRs") {
                parseGetPrivateChatHistoryRs(evt);
            } else if (cmd == "addPrivateChatRs") {
                parseAddPrivateChatRs(evt);
            } else if (cmd == "addPrivateChatBc") {
                parseAddPrivateChatBc(evt);
            } else if (cmd == "sendPrivateChatRs") {
                parseSendPrivateChatRs(evt);
            } else if (cmd == "sendPrivateChatBc") {
                parseSendPrivateChatBc(evt);
            } else if (cmd == "getGuildChatHistoryRs") {
                parseGetGuildChatHistoryRs(evt);
            } else if (cmd == "sendGuildChatRs") {
                parseSendGuildChatRs(evt);
            } else if (cmd == "sendGuildChatBc") {
                parseSendGuildChatBc(evt);
            }
        }

        public void setOnSendPublicChatRs(OnSendPublicChatRs onSendPublicChatRs) {
            this.onSendPublicChatRs = onSendPublicChatRs;
        }

        /// <summary>
        /// Only result and description reach the callback. The debug log prints the whole response
        /// object rather than the extracted fields.
        /// </summary>
        private void parseSendPublicChatRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            if (isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onSendPublicChatRs != null) {
                onSendPublicChatRs(result, description);
            }
        }

        public void setOnSendPublicChatBc(OnSendPublicChatBc onSendPublicChatBc) {
            this.onSendPublicChatBc = onSendPublicChatBc;
        }

        /// <summary>
        /// There is no result check here. "chatCharacter" and "channel" are read directly, and if
        /// "chatCharacter" is not a ChatCharacter the cast throws before the callback runs.
        /// </summary>
        private void parseSendPublicChatBc(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var chatCharacter = (ChatCharacter) response.GetClass("chatCharacter");
            var channel = response.GetUtfString("channel");
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if(onSendPublicChatBc != null) {
                onSendPublicChatBc(chatCharacter, channel);
            }
        }

        public void setOnGetPrivateChatCharacterListRs(OnGetPrivateChatCharacterListRs onGetPrivateChatCharacterListRs) {
            this.onGetPrivateChatCharacterListRs = onGetPrivateChatCharacterListRs;
        }

        /// <summary>
        /// On failure characterId stays 0 and the list is empty. On success the id is read and
        /// every element of "chatCharacters" is copied in array order. An empty list with result
        /// true therefore means the array itself was empty.
        /// </summary>
        private void parseGetPrivateChatCharacterListRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            var characterId = 0;
            var chatCharacters = new List<ChatCharacter>();
            if (result) {
                characterId = response.GetInt("characterId");
                var pre_chatCharacters = response.GetSFSArray("chatCharacters");
                for(int i = 0; i<pre_chatCharacters.Size(); i++) {
                    chatCharacters.Add((ChatCharacter) pre_chatCharacters.GetClass(i));
                }
            }
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if(onGetPrivateChatCharacterListRs != null) {
                onGetPrivateChatCharacterListRs(result, description, characterId, chatCharacters);
            }
        }

        public void setOnGetPrivateChatHistoryRs(OnGetPrivateChatHistoryRs onGetPrivateChatHistoryRs) {
            this.onGetPrivateChatHistoryRs = onGetPrivateChatHistoryRs;
        }

		/// <summary>
		/// Same pattern with two ids: characterId and targetId are 0 on failure, and "chatMessages"
		/// is copied element by element into a new list only on success.
		/// </summary>
		private void parseGetPrivateChatHistoryRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int characterId = 0;
            int targetId = 0;
            var chatMessages = new List<ChatMessage>();
            if(result) {
                characterId = response.GetInt("characterId");
                targetId = response.GetInt("targetId");
                var pre_chatMessages = response.GetSFSArray("chatMessages");
                for(int i = 0; i<pre_chatMessages.Size(); i++) {
                    chatMessages.Add((ChatMessage) pre_chatMessages.GetClass(i));
                }
            }
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onGetPrivateChatHistoryRs != null) {
                onGetPrivateChatHistoryRs(result, description, characterId, targetId, chatMessages);
            }
        }

        public void setOnAddPrivateChatRs(OnAddPrivateChatRs onAddPrivateChatRs) {
            this.onAddPrivateChatRs = onAddPrivateChatRs;
        }

        /// <summary>
        /// On failure speakerId is 0 and chatCharacter is a newly constructed ChatCharacter, not
        /// null, so handlers must check result before using it.
        /// </summary>
        private void parseAddPrivateChatRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            var speakerId = 0;
            var chatCharacter = new ChatCharacter();
            if (result) {
                speakerId = response.GetInt("speakerId");
                chatCharacter = (ChatCharacter) response.GetClass("chatCharacter");
            }
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onAddPrivateChatRs != null) {
                onAddPrivateChatRs(result, description, speakerId, chatCharacter);
            }
        }

        public void setOnAddPrivateChatBc(OnAddPrivateChatBc onAddPrivateChatBc) {
            this.onAddPrivateChatBc = onAddPrivateChatBc;
        }

        /// <summary>
        /// Reads listenerId and chatCharacter unconditionally, like the other handlers without a
        /// result field.
        /// </summary>
        private void parseAddPrivateChatBc(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var listenerId = response.GetInt("listenerId");
            var chatCharacter = (ChatCharacter) response.GetClass("chatCharacter");
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if(onAddPrivateChatBc != null) {
                onAddPrivateChatBc(listenerId, chatCharacter);
            }
        }

        public void setOnSendPrivateChatRs(OnSendPrivateChatRs onSendPrivateChatRs) {
            this.onSendPrivateChatRs = onSendPrivateChatRs;
        }

        /// <summary>
        /// Same shape as parseSendPublicChatRs: no message content comes back, only the outcome.
        /// </summary>
        private void parseSendPrivateChatRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            if (isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onSendPrivateChatRs != null) {
                onSendPrivateChatRs(result, description);
            }
        }

        public void setOnSendPrivateChatBc(OnSendPrivateChatBc onSendPrivateChatBc) {
            this.onSendPrivateChatBc = onSendPrivateChatBc;
        }

        /// <summary>
        /// Reads listenerId and the ChatMessage without any result check; a wrongly typed
        /// "chatMessage" makes the cast throw before the callback.
        /// </summary>
        private void parseSendPrivateChatBc(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var listenerId = response.GetInt("listenerId");
            var chatMessage = (ChatMessage) response.GetClass("chatMessage");
            if (isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onSendPrivateChatBc != null) {
                onSendPrivateChatBc(listenerId, chatMessage);
            }
        }

        public void setOnGetGuildChatHistoryRs(OnGetGuildChatHistoryRs onGetGuildChatHistoryRs) {
            this.onGetGuildChatHistoryRs = onGetGuildChatHistoryRs;
        }

        /// <summary>
        /// If result is not "success", characterId is 0 and the list is empty. The callback's list
        /// is never null, and on success it keeps the array's order.
        /// </summary>
        private void parseGetGuildChatHistoryRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int characterId = 0;
            var chatMessages = new List<ChatMessage>();
            if(result) {
                characterId = response.GetInt("characterId");
                var pre_chatMessages = response.GetSFSArray("chatMessages");
                for(int i = 0; i<pre_chatMessages.Size(); i++) {
                    chatMessages.Add((ChatMessage) pre_chatMessages.GetClass(i));
                }
            }
            if(isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onGetGuildChatHistoryRs != null) {
                onGetGuildChatHistoryRs(result, description, characterId, chatMessages);
            }
        }

        public void setOnSendGuildChatRs(OnSendGuildChatRs onSendGuildChatRs) {
            this.onSendGuildChatRs = onSendGuildChatRs;
        }

        /// <summary>
        /// Only result and description reach the callback, as with the other send responses.
        /// </summary>
        private void parseSendGuildChatRs(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            if (isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onSendGuildChatRs != null) {
                onSendGuildChatRs(result, description);
            }
        }

        public void setOnSendGuildChatBc(OnSendGuildChatBc onSendGuildChatBc) {
            this.onSendGuildChatBc = onSendGuildChatBc;
        }

        /// <summary>
        /// Reads the single ChatMessage with no result check and forwards it as the only callback
        /// argument.
        /// </summary>
        private void parseSendGuildChatBc(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            var chatMessage = (ChatMessage) response.GetClass("chatMessage");
            if (isDebugMode()) {
                LogMsgInTextbox(response);
            }
            if (onSendGuildChatBc != null) {
                onSendGuildChatBc(chatMessage);
            }
        }
        
	}
}
