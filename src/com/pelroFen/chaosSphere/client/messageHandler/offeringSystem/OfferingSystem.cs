/*
 * Client side of an offering feature, carried over SmartFox extension requests.
 * OfferingSystemHandler sends the offerSphere, buyOfferingStone and offerSphereBySeeingAd
 * commands. Once registerEventListener has been called, OfferingSystemListener routes the
 * offerSphereRs, buyOfferingStoneRs and offerSphereBySeeingAdRs responses by their cmd string to
 * parse methods. Each parser turns the "result" string into a bool, copies any
 * changedInventoryList entries into a new List<Inventory>, logs in debug mode, and invokes the
 * callback most recently passed to its setter, if one is set.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;//LogUtility
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
namespace com.pelroFen.chaosSphere.client.messageHandler.offeringSystem
{
    /// <summary>
    /// Has no fields of its own; each method builds and sends its own payload.
    /// </summary>
    public  class OfferingSystemHandler:BaseSystemHandler
    {
        public OfferingSystemHandler(): base()
        {

        }

        /// <summary>
        /// Both ids are sent as SFS ints; the method adds no checks on their values.
        /// </summary>
        public bool sendOfferSphere(int characterId,int offeringStoneItemId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();          
            sendMsg.PutInt("characterId", characterId);
            sendMsg.PutInt("offeringStoneItemId", offeringStoneItemId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemHandler.sendOfferSphere [characterId=" + characterId + " offeringStoneItemId=" + offeringStoneItemId + "]");

            return  sendMessage(new ExtensionRequest("offerSphere", sendMsg));
        }

        /// <summary>
        /// Sends the character and the chosen item pack as ints; the reply comes back as
        /// buyOfferingStoneRs.
        /// </summary>
        public bool sendBuyOfferingStone(int characterId,int itemPackId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);
            sendMsg.PutInt("itemPackId",itemPackId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemHandler.sendBuyOfferingStone [characterId=" + characterId + " itemPackId=" + itemPackId + "]");           

            return sendMessage(new ExtensionRequest("buyOfferingStone", sendMsg));
        } 

        /// <summary>
        /// Only the character id is sent with this request, with no item field.
        /// </summary>
        public bool sendOfferSphereBySeeingAd(int characterId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemHandler.sendOfferSphereBySeeingAd [characterId=" + characterId + "]"); 

            return sendMessage(new ExtensionRequest("offerSphereBySeeingAd", sendMsg));

           
        }


    }

    public class OfferingSystemListener : BaseSystemListener
    {
        /// <summary>
        /// In all three callbacks the inventory list passed in is never null; it is empty when the
        /// server sent no entries.
        /// </summary>
        public delegate void OnOfferSphereRs(bool result,string description,List<Inventory> changedInventoryList);
        public delegate void OnBuyOfferingStoneRs(bool result, string description,int currentGem,List<Inventory> changedInventoryList);
        public delegate void OnOfferSphereBySeeingAdRs(bool result, string description, List<Inventory> changedInventoryList);

        /// <summary>
        /// Each setter overwrites one of these fields, so only one callback per response type is
        /// active at a time.
        /// </summary>
        private OnOfferSphereRs onOfferSphereRs;
        private OnBuyOfferingStoneRs onBuyOfferingStoneRs;
        private OnOfferSphereBySeeingAdRs onOfferSphereBySeeingAdRs;

        public OfferingSystemListener()
            : base()
        {
            
        }

        public override  void registerEventListener(SmartFox smartFox)
        {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        public override void onExtensionResponse(BaseEvent evt)
        {
            // Exact, case-sensitive matching; any other cmd is ignored here without logging.
            string cmd = (string)evt.Params["cmd"];

            if (cmd == "offerSphereRs")
                parseOfferSphereRs(evt);
            else if(cmd=="buyOfferingStoneRs")
                parseBuyOfferingStoneRs(evt);
            else if(cmd=="offerSphereBySeeingAdRs")
                parseOfferSphereBySeeingAdRs(evt);


          
        }



        public void setOnOfferSphereRs(OnOfferSphereRs onOfferSphereRs)
        {
            this.onOfferSphereRs = onOfferSphereRs;
        }

        private void parseOfferSphereRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            bool result = resData.GetUtfString("result") == "success";
            string description = resData.GetUtfString("description");

            List<Inventory> changedInventoryList = new List<Inventory>();
            // When GetSFSArray returns null, the loop is skipped and the callback receives an
            // empty list, not null.
            ISFSArray data = resData.GetSFSArray("changedInventoryList");
            if (data != null)
            {
                for (int i = 0; i < data.Size(); i++)
                {
                    changedInventoryList.Add((Inventory)data.GetClass(i));
                }
            }

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemListener [receive offerSphereRs param: result=" + result + ", description=" + description + ", changedInventoryList=" +LogUtility.listToString<Inventory>(changedInventoryList) + "]");

            
            if (onOfferSphereRs != null)
                onOfferSphereRs(result,description,changedInventoryList);
        }



        public void setOnBuyOfferingStoneRs(OnBuyOfferingStoneRs onBuyOfferingStoneRs)
        {
            this.onBuyOfferingStoneRs = onBuyOfferingStoneRs;
        }

        private void parseBuyOfferingStoneRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            bool result = resData.GetUtfString("result") == "success";
            string description = resData.GetUtfString("description");

            // This variable holds the value the server sends as "currentGem", and it is set only
            // on success. A failed purchase therefore reports 0, which is not a real balance.
            int beforeGem = 0;
            List<Inventory> changedInventoryList = new List<Inventory>();
            // Example traces: result "success" reads both currentGem and the list. A result of
            // "fail" with description "itemExpired" reads the list only, and the gem value stays
            // 0. Any other failure yields 0 and an empty list.
            if (result)
            {
                beforeGem = resData.GetInt("currentGem");
                ISFSArray data = resData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < data.Size(); i++)
                {
                    changedInventoryList.Add((Inventory)data.GetClass(i));
                }
            }
            else if (description == "itemExpired")
            {//expired 된 아이템이 변경된 인벤토리 정보로 돌아있음
                ISFSArray data = resData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < data.Size(); i++)
                {
                    changedInventoryList.Add((Inventory)data.GetClass(i));
                }
            }

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemListener [receive buyOfferingStoneRs param: result=" + result + ", description=" + description + ", currentGem=" + beforeGem+ ", changedInventoryList=" + LogUtility.listToString<Inventory>(changedInventoryList)+ "]");

            if (onBuyOfferingStoneRs != null)
                onBuyOfferingStoneRs(result, description,beforeGem,changedInventoryList);


        }

        public void setOnOfferSphereBySeeingAdRs(OnOfferSphereBySeeingAdRs onOfferSphereBySeeingAdRs)
        {
            this.onOfferSphereBySeeingAdRs = onOfferSphereBySeeingAdRs;
        }

        private void parseOfferSphereBySeeingAdRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            bool result = resData.GetUtfString("result") == "success";
            string description = resData.GetUtfString("description");

            List<Inventory> changedInventoryList = new List<Inventory>();
            // result is computed independently of the array, so a success that arrives without
            // changedInventoryList still reports true, with an empty list.
            ISFSArray data = resData.GetSFSArray("changedInventoryList");
            if (data != null)
            { //실패시 changedInventoryList는 안올수 있음 => null check 해야함
                for (int i = 0; i < data.Size(); i++)
                {
                    changedInventoryList.Add((Inventory)data.GetClass(i));
                }
            }

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":OfferingSystemListener [receive offerSphereBySeeingAdRs param: result=" + result + ", description=" + description + ", changedInventoryList=" + LogUtility.listToString<Inventory>(changedInventoryList) + "]");


            
            if (onOfferSphereBySeeingAdRs != null)
                onOfferSphereBySeeingAdRs(result,description,changedInventoryList);
        }

    }
}
