/*
 * Builds and sends the craft and refine extension requests. Each method packs its arguments into
 * an SFSObject under fixed keys, passes a "craftItem" or "refineItem" ExtensionRequest to the
 * inherited sendMessage, and returns its result. The replies come back as "craftItemRs" and
 * "refineItemRs" and are parsed by CraftItemSystemListener.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Util;

namespace com.pelroFen.chaosSphere.client.messageHandler.craftItemSystem
{
	public class CraftItemSystemHandler : BaseSystemHandler
	{
		public CraftItemSystemHandler ()
		{

		}	

		public bool sendCraftItem(int characterId,long crafItemId,int craftToolId) {
			ISFSObject senObj = SFSObject.NewInstance ();
			senObj.PutInt("characterId",characterId);
			// The crafItemId parameter is sent under the key "craftItemId" as a long, while
			// characterId and craftToolId are sent as ints.
			senObj.PutLong("craftItemId",crafItemId);
			senObj.PutInt("craftToolId",craftToolId);

			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CraftItemSystemHandler [sendCraftItem send craftItem message: characterId="+characterId+", crafItemId="+crafItemId+", craftToolId="+craftToolId+"]");
			}
			return sendMessage (new ExtensionRequest("craftItem",senObj));
		}

		/// <summary>
		/// Sends the same three fields as sendCraftItem, plus refineInventoryId as a long.
		/// </summary>
		public bool sendRefineItem(int characterId,long crafItemId,int craftToolId,long refineInventoryId) {
			ISFSObject senObj = SFSObject.NewInstance ();

			senObj.PutInt("characterId",characterId);
			senObj.PutLong("craftItemId",crafItemId);
			senObj.PutInt("craftToolId",craftToolId);
			senObj.PutLong("refineInventoryId",refineInventoryId);
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CraftItemSystemHandler [sendRefineItem send refineItem message: characterId="+characterId+", crafItemId="+crafItemId+", craftToolId="+craftToolId+", refineInventoryId="+refineInventoryId+"]");
			}
			return sendMessage (new ExtensionRequest("refineItem",senObj));
		}
		
		
	}
}
