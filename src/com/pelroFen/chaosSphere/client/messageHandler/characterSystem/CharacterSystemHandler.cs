/*
 * Builds the client's character-management requests and sends them to the server extension. Each
 * method fills a new SFSObject with its arguments and, in debug mode, writes a timestamped line to
 * the debug textbox. It then passes an ExtensionRequest named after the command to the inherited
 * sendMessage and returns its result. No state is kept between calls, so the order of calls is
 * left to the caller.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.characterSystem {
	public class CharacterSystemHandler: BaseSystemHandler {

		public CharacterSystemHandler() {
		}

		//======================================
		//============ CreateCharacter =========
		//======================================
		public bool sendCreateCharacter( string name, string gender, string job ) {
			// Name, gender and job are sent as free strings, and nothing here checks, trims or
			// restricts them.
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutUtfString( "name", name );
			sfso.PutUtfString( "gender", gender );
			sfso.PutUtfString( "job", job );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendCreateCharacter " +
					"param: name=" + name + " " +
					"gender=" + gender + " " +
					"job=" + job );
			}

			ExtensionRequest req = new ExtensionRequest( "createCharacter", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ DeleteCharacter =========
		//======================================
		public bool sendDeleteCharacter( int characterId ) {
			// The character is identified by id alone. The choose and energy requests below reuse
			// this single-int payload shape.
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendDeleteCharacter " +
					"param: characterId=" + characterId );
			}

			ExtensionRequest req = new ExtensionRequest( "deleteCharacter", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ GetCharacterList ========
		//======================================
		public bool sendGetCharacterList() {
			ISFSObject sfso = SFSObject.NewInstance();
			DisplayCharacter testClass = new DisplayCharacter();
			testClass.setName( "sdsdsd" );
			sfso.PutClass( "test", testClass );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendGetCharacterList" );
			}

			ExtensionRequest req = new ExtensionRequest( "getCharacterList", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ ChooseCharacter =========
		//======================================
		public bool sendChooseCharacter( int characterId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendChooseCharacter " +
					"param: characterId=" + characterId );
			}

			ExtensionRequest req = new ExtensionRequest( "chooseCharacter", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ BuyCharacterSlot ========
		//======================================
		public bool sendBuyCharacterSlot() {
			// The payload stays empty, so the command name alone selects the action.
			ISFSObject sfso = SFSObject.NewInstance();

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendBuyCharacterSlot" );
			}

			ExtensionRequest req = new ExtensionRequest( "buyCharacterSlot", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ GetUpdateEnergy =========
		//======================================
		public bool sendGetUpdateEnergy( int characterId ) {
			// A characterId is the only field, so it must refer to the character whose energy is
			// wanted.
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendGetUpdateEnergy " +
					"param: characterId=" + characterId );
			}

			ExtensionRequest req = new ExtensionRequest( "getUpdateEnergy", sfso );
			return sendMessage( req );
		}

		//======================================
		//============ RefillEnergy =============
		//======================================
		public bool sendRefillEnergy( int characterId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CharacterSystemHandler." +
					"sendRefillEnergySends " +
					"param: characterId=" + characterId );
			}

			// This differs from sendGetUpdateEnergy only in the command name, so the server tells
			// the two requests apart by that name alone.
			ExtensionRequest req = new ExtensionRequest( "refillEnergy", sfso );
			return sendMessage( req );
		}
	}
}
