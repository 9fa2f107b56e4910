/*
 * Builds and sends three equipment requests to the server extension: equipping an item, equipping
 * a sphere, and buying a bag slot. Each method packs its arguments into a fresh SFSObject under
 * keys named like the parameters. When debug mode is on it logs those values. It then wraps the
 * object in an ExtensionRequest whose reply comes back as the matching "...Rs" command parsed by
 * EquipmentSystemListener, and returns whatever sendMessage reports.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.equipmentSystem
{
	public class EquipmentSystemHandler : BaseSystemHandler {
		
		public EquipmentSystemHandler() {}
		
		/// <summary>
		/// Both inventory ids go out unchecked in one request, and the reply arrives as
		/// equipItemRs.
		/// </summary>
		public bool sendEquipItem(int characterId, long equipInvId, long unequipInvId) {
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutInt("characterId", characterId);
			dataObj.PutLong("equipInvId", equipInvId);
			dataObj.PutLong("unequipInvId", unequipInvId);
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + "[sendEquipItem send equipItem message: characterId=" + characterId + ", equipInvId=" + equipInvId + ", unequipInvId=" + unequipInvId + "]");
			}
			return sendMessage(new Sfs2X.Requests.ExtensionRequest("equipItem", dataObj));
		}
		
		/// <summary>
		/// All three inventory ids go out unchecked in one request; the reply arrives as
		/// equipSphereRs and is parsed by parseEquipSphereRs.
		/// </summary>
		public bool sendEquipSphere(int characterId, long equipSphereInvId, long equipmentInvId, long unequipSphereInvId) {
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutInt("characterId", characterId);
			dataObj.PutLong("equipSphereInvId", equipSphereInvId);
			dataObj.PutLong("equipmentInvId", equipmentInvId);
			dataObj.PutLong("unequipSphereInvId", unequipSphereInvId);
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EquipmentSystemHandler [sendEquipSphere send equipSphere message: characterId=" + characterId + ", equipSphereInvId=" + equipSphereInvId + ", equipmentInvId=" + equipmentInvId + ", unequipSphereInvId=" + unequipSphereInvId + "]");
			}
			return sendMessage(new Sfs2X.Requests.ExtensionRequest("equipSphere", dataObj));
		}
		
		/// <summary>
		/// Only the character id is sent; the slot count and gem total come back in buyBagSlotRs.
		/// </summary>
		public bool sendBuyBagSlot(int characterId) {
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutInt("characterId", characterId);
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EquipmentSystemHandler [sendBuyBagSlot send buyBagSlot message: characterId=" + characterId + "]");
			}
			return sendMessage(new Sfs2X.Requests.ExtensionRequest("buyBagSlot", dataObj));
		}
	}
}
