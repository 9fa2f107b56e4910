/*
 * Turns the server's character-related extension responses into typed values and hands each one to
 * a callback for its response kind. registerEventListener attaches onExtensionResponse to the
 * SmartFox EXTENSION_RESPONSE event. Each incoming event is then routed by its "cmd" string to a
 * parse method. That method reads the "params" object, logs the values in debug mode and invokes
 * the callback stored by the matching setter. Payload fields are read only when "result" is
 * "success"; otherwise fixed placeholder values are passed, so the callback signature is the same
 * either way. Set callbacks before responses arrive, because a response with no callback set is
 * parsed and then dropped.
 */
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.characterSystem {
      /**
       * CharacterSystemListener 는 CharacterSystemHandler 와 한 쌍으로
       * Request 은 Handler 에서 받고, Response 나 Event 은 Listener 에서 받는다.
       * characterSystem 의 packet 정보를 변수화한다.
       */
    public class CharacterSystemListener : BaseSystemListener {

        /// <summary>
        /// Each delegate type below pairs with one private field that holds at most one callback.
        /// Its setter overwrites that field, so a second registration replaces the first rather
        /// than adding to it, and setting null makes the parse method skip the call.
        /// </summary>
        public delegate void OnBuyCharacterSlotRs(bool result, string description, int currentGem, int maxCharacterSlot);
        private OnBuyCharacterSlotRs onBuyCharacterSlotRs;
        
        public delegate void OnChooseCharacterRs(bool result, string description, FullCharacterData character, int power);
        private OnChooseCharacterRs onChooseCharacterRs;
        
        public delegate void OnCreateCharacterRs(bool result, string description, int characterId);
        private OnCreateCharacterRs onCreateCharacterRs;
        
        
        public delegate void OnDeleteCharacterRs(bool result, string description, int characterId);
        private OnDeleteCharacterRs onDeleteCharacterRs;
        
        public delegate void OnGetCharacterListRs(bool result, string description, List<DisplayCharacter> characterList);
        private OnGetCharacterListRs onGetCharacterListRs;

        /// <summary>
        /// lastUpdateEnergy is passed through as the raw string from the response and is not parsed
        /// into a time here; on failure it is string.Empty.
        /// </summary>
        public delegate void OnGetUpdateEnergyRs(bool result, string description, int currentEnergy, string lastUpdateEnergy);
        private OnGetUpdateEnergyRs onGetUpdateEnergyRs;

        public delegate void OnRefillEnergyRs(bool result, string description, int currentGem, int currentEnergy, string lastUpdateEnergy);
        private OnRefillEnergyRs onRefillEnergyRs;

        public CharacterSystemListener() {
        }

        /// <summary>
        /// Call this with the SmartFox instance before any of the responses below can reach their
        /// callbacks; the base registration runs first, then this class adds its own handler.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox) {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        /// <summary>
        /// Each command is tested by its own independent if, but the strings are distinct, so at
        /// most one parse method runs per event. Any other "cmd" value is ignored here. The cast
        /// requires the event to carry "cmd" as a string.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt) {
			string cmd = (string) evt.Params["cmd"];
            if (cmd == "createCharacterRs") {
                parseCreateCharacterResult(evt);
            }
            if (cmd == "deleteCharacterRs") {
                parseDeleteCharacterResult(evt);
            }
            if(cmd == "getCharacterListRs") {
                parseGetCharacterListResult(evt);
            }
			if (cmd == "chooseCharacterRs") {
				parseChooseCharacterRs(evt);
			}
            if(cmd == "buyCharacterSlotRs") {
                parseBuyCharacterSlotResult(evt);
            }
            if(cmd == "getUpdateEnergyRs") {
                parseGetUpdateEnergyResult(evt);
            }
            if (cmd == "refillEnergyRs") {
                parseRefillEnergyRs(evt);
            }
        }

        public void setOnCreateCharacterRs(OnCreateCharacterRs onCreateCharacterRs) {
            this.onCreateCharacterRs = onCreateCharacterRs;
        }

        /// <summary>
        /// A failed create gives characterId -1, so callers must check result before using the id;
        /// description is read whatever the outcome. Example: a response with result "fail" and
        /// some description reaches the callback as (false, description, -1).
        /// </summary>
        private void parseCreateCharacterResult(BaseEvent evt) {
            var response = (SFSObject) evt.Params["params"];
            // Only the exact string "success" counts as success; any other value gives false.
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int characterId = -1;
            if(result) {
                characterId = response.GetInt("characterId");
            }
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseCreateCharacterResult receive createCharacterResult param: result=" + result + ", description=" + description + ", characterId=" + characterId);
            }
            if(onCreateCharacterRs != null) {
                onCreateCharacterRs(result, description, characterId);
            }
        }

        public void setOnDeleteCharacterRs(OnDeleteCharacterRs onDeleteCharacterRs) {
            this.onDeleteCharacterRs = onDeleteCharacterRs;
        }

        /// <summary>
        /// Same shape as the create response: -1 on failure, the id from the response on success.
        /// </summary>
        private void parseDeleteCharacterResult(BaseEvent evt) {
            var response = (SFSObject)evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int characterId = -1;
            if (result) {
                characterId = response.GetInt("characterId");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseDeleteCharacterResult receive deleteCharacterResult param: result=" + result + ", description=" + description + ", characterId=" + characterId);
            }
            if (onDeleteCharacterRs != null) {
                onDeleteCharacterRs(result, description, characterId);
            }

        }
        
        public void setOnGetCharacterListResult(OnGetCharacterListRs onGetCharacterListRs) {
            this.onGetCharacterListRs = onGetCharacterListRs;
        }

        /// <summary>
        /// On success, every element of "characterList" is cast to DisplayCharacter and added in
        /// array order. On failure the callback gets an empty list, never null. A successful but
        /// empty array also yields an empty list, so only result tells the two cases apart.
        /// </summary>
        private void parseGetCharacterListResult(BaseEvent evt) {
            var response = (SFSObject)evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            var characterList = new List<DisplayCharacter>();
            if (result) {
                var pre_characterList = response.GetSFSArray("characterList");
                for(int i = 0; i < pre_characterList.Size(); i++) {
                    // If an element is not a DisplayCharacter the cast throws, which ends the
                    // parse before the callback runs.
                    characterList.Add((DisplayCharacter)pre_characterList.GetClass(i));
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseGetCharacterListResult receive getCharacterListResult param: result=" + result + ", description=" + description + ", characterList=" + LogUtility.listToString(characterList));
            }
            if (onGetCharacterListRs != null) {
                onGetCharacterListRs(result, description, characterList);
            }
        }
        
        public void setOnChooseCharacterRs(OnChooseCharacterRs onChooseCharacterRs) {
            this.onChooseCharacterRs = onChooseCharacterRs;
        }

        /// <summary>
        /// On failure the callback receives a newly constructed FullCharacterData and power 0
        /// rather than null. Handlers can dereference it, but they must check result before
        /// trusting its contents.
        /// </summary>
        private void parseChooseCharacterRs(BaseEvent evt) {
			var response = (SFSObject)evt.Params["params"];
			var result = response.GetUtfString("result") == "success";
			var description = response.GetUtfString("description");
            var character = new FullCharacterData();
            int power = 0;
			if (result) {
                character = (FullCharacterData) response.GetClass("character");
                power = response.GetInt("power");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + "CharacterSystemListener.parseChooseCharacterRs receive chooseCharacterRs param: result=" + result + ", description=" + description + " character=" + character + ", power=" + power);
            }
            if(onChooseCharacterRs != null) {
                onChooseCharacterRs(result, description, character, power);
            }
        }

        public void setOnBuyCharacterSlotRs(OnBuyCharacterSlotRs onBuyCharacterSlotRs) {
            this.onBuyCharacterSlotRs = onBuyCharacterSlotRs;
        }

        /// <summary>
        /// Both currentGem and maxCharacterSlot stay -1 when result is not "success"; on success
        /// both come from the response.
        /// </summary>
        private void parseBuyCharacterSlotResult(BaseEvent evt) {
            var response = (SFSObject)evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int currentGem = -1;
            int maxCharacterSlot = -1;
            if(result) {
                currentGem = response.GetInt("currentGem");
                maxCharacterSlot = response.GetInt("maxCharacterSlot");
            }
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseBuyCharacterSlotResult receive buyCharacterSlotResult param: result=" + result + ", description=" + description + ", currentGem=" + currentGem + ", maxCharacterSlot=" + maxCharacterSlot);
            }
            if (onBuyCharacterSlotRs != null) {
                onBuyCharacterSlotRs(result, description, currentGem, maxCharacterSlot);
            }
        }

        public void setOnGetUpdateEnergyRs(OnGetUpdateEnergyRs onGetUpdateEnergyRs) {
            this.onGetUpdateEnergyRs = onGetUpdateEnergyRs;
        }

        /// <summary>
        /// When result is not "success", currentEnergy is -1 and lastUpdateEnergy is empty.
        /// </summary>
        private void parseGetUpdateEnergyResult(BaseEvent evt) {
            var response = (SFSObject)evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int currentEnergy = -1;
            string lastUpdateEnergy = string.Empty;
            if(result) {
                currentEnergy = response.GetInt("currentEnergy");
                lastUpdateEnergy = response.GetUtfString("lastUpdateEnergy");
            }
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseGetUpdateEnergyResult receive getUpdateEnergyResult param: result=" + result + ", description=" + description + ", currentEnergy=" + currentEnergy + ", lastUpdateEnergy=" + lastUpdateEnergy);
            }
            if (onGetUpdateEnergyRs != null) {
                onGetUpdateEnergyRs(result, description, currentEnergy, lastUpdateEnergy);
            }
        }

        public void setOnRefillEnergyRs(OnRefillEnergyRs onRefillEnergyRs) {
            this.onRefillEnergyRs = onRefillEnergyRs;
        }

        /// <summary>
        /// Reads both gem and energy fields. On success all three come from the response; on
        /// failure the callback gets (-1, -1, string.Empty).
        /// </summary>
        private void parseRefillEnergyRs(BaseEvent evt) {
            var response = (SFSObject)evt.Params["params"];
            var result = response.GetUtfString("result") == "success";
            var description = response.GetUtfString("description");
            int currentGem = -1;
            int currentEnergy = -1;
            string lastUpdateEnergy = string.Empty;
            if(result) {
                currentGem = response.GetInt("currentGem");
                currentEnergy = response.GetInt("currentEnergy");
                lastUpdateEnergy = response.GetUtfString("lastUpdateEnergy");
            }
            if(isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":CharacterSystemListener.parseRefillEnergyRs receive refillEnergyRs param: result=" + result + ", description=" + description + ", currentGem=" + currentGem + ", currentEnergy=" + currentEnergy + ", lastUpdateEnergy=" + lastUpdateEnergy);
            }
            if (onRefillEnergyRs != null) {
                onRefillEnergyRs(result, description, currentGem, currentEnergy, lastUpdateEnergy);
            }
        }
    }
}
