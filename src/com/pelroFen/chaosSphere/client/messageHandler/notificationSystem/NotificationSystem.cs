/*
 * Sends server-wide notices and commands, such as closing the server or kicking a user, over
 * SmartFox extension requests, and receives the notices and replies the server pushes back.
 * NotificationSystemHandler builds a new SFSObject for each outgoing command, logs it when debug
 * mode is on, and returns whatever the base class's sendMessage reports.
 * NotificationSystemListener receives nothing until registerEventListener has been called with the
 * SmartFox instance. After that, every EXTENSION_RESPONSE is routed by its "cmd" string to one
 * parse method, which unpacks the "params" object and passes the values to the single callback
 * stored by the matching setter. A response whose callback was never set is still parsed and
 * logged, then dropped.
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

namespace com.pelroFen.chaosSphere.client.messageHandler.notificationSystem
{
    /// <summary>
    /// Has no fields of its own, and each send method creates its own payload object, so the
    /// methods share no data and can be called in any order.
    /// </summary>
    public class NotificationSystemHandler : BaseSystemHandler
    {
        public NotificationSystemHandler() : base()
        {
        }

        /// <summary>
        /// The text goes out under the key "message" with the command "broadcastMessage". The bool
        /// returned here is the unchanged result of sendMessage, so a false value comes from the
        /// base class, not from this method.
        /// </summary>
        public bool sendBroadcastMessage(string message)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutUtfString("message", message);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendBroadcastMessage param: message=" + message);

            return sendMessage(new ExtensionRequest("broadcastMessage", sendMsg));
        }

        /// <summary>
        /// The header and body travel as two separate UTF strings, "headMsg" and "bodyMsg", so the
        /// receiving side gets them as distinct fields rather than one joined string.
        /// </summary>
        public bool sendBroadcastNotificationMessage(string headerMessage,string bodyMessage)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutUtfString("headMsg", headerMessage);
            sendMsg.PutUtfString("bodyMsg", bodyMessage);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendBroadcastNotificationMessage param: headMsg=" + headerMessage +",bodyMsg=" + bodyMessage);

            return sendMessage(new ExtensionRequest("broadcastNotification", sendMsg));
        }

        /// <summary>
        /// closeTime is sent as an opaque string with no parsing or validation here. The "kick"
        /// field is hard-coded to "y" on every call, and callers have no parameter to change it.
        /// </summary>
        public bool sendCloseServer(string closeTime)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutUtfString("closeTime", closeTime);
            sendMsg.PutUtfString("kick", "y");

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendCloseServer param: closeTime=" + closeTime + ",kick=y");

            return sendMessage(new ExtensionRequest("closeServer", sendMsg));
        }

        /// <summary>
        /// Sends an empty payload, so the command name alone carries the request. The debug text
        /// says sendInitialNotificationSchedule, not this method's name, so search logs for that
        /// string.
        /// </summary>
        public bool sendInitInitialNotificationSchedule()
        {
            SFSObject sendMsg = SFSObject.NewInstance();            

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendInitialNotificationSchedule");

            return sendMessage(new ExtensionRequest("initialNotificationSchedule", sendMsg));
        }

        /// <summary>
        /// Only the file name is sent. Unlike most senders here, the debug line does not include
        /// the parameter value.
        /// </summary>
        public bool sendReloadConstantFile(string fileName)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutUtfString("file", fileName);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendReloadConstantFile");

            return sendMessage(new ExtensionRequest("reloadConstantFile", sendMsg));
        }

        /// <summary>
        /// targetId is written with PutInt, so it travels as an SFS int, not as a string like the
        /// other fields in this handler. The debug line leaves the id out.
        /// </summary>
        public bool sendKickUser(int targetId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("targetId", targetId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemHandler.sendKickUser");

            return sendMessage(new ExtensionRequest("kickUser", sendMsg));
        }

    }

    /// <summary>
    /// Holds one callback per inbound command. Each setter assigns its field rather than adding to
    /// it, so only the most recently set callback runs, and passing null switches that notification
    /// off.
    /// </summary>
    public class NotificationSystemListener : BaseSystemListener
    {
        public delegate void OnCloseServerNotificationRs(string message);
        public delegate void OnStartEventNotificationRs(int eventId, string message);
        public delegate void OnEndEventNotificationRs(int eventId, string message);
        public delegate void OnEventResultNotificationRs(int eventId, string message, List<Gift> changedGiftList);
        public delegate void OnBroadcastMessageBc(string message);
        public delegate void OnCloseServerRs(bool result, string description);
        public delegate void OnInitialNotificationScheduleRs(bool result, string description);
        public delegate void OnReloadConstantFileRs(bool result, string description);
        public delegate void OnKickUserRs(bool result, string description);
        /// <summary>
        /// A null field means nobody is listening; the matching parse method checks for this and
        /// skips the call.
        /// </summary>
        private OnBroadcastMessageBc onBroadcastMessageBc;
        private OnCloseServerNotificationRs onCloseServerNotificationRs;
        private OnStartEventNotificationRs onStartEventNotificationRs;
        private OnEndEventNotificationRs onEndEventNotificationRs;
        private OnEventResultNotificationRs onEventResultNotificationRs;
        private OnCloseServerRs onCloseServerRs;
        private OnInitialNotificationScheduleRs onInitialNotificationScheduleRs;
        private OnReloadConstantFileRs onReloadConstantFileRs;
        private OnKickUserRs onKickUserRs;


        public NotificationSystemListener() : base()
        {
            
        }

        /// <summary>
        /// Runs the base registration first, then subscribes onExtensionResponse to extension
        /// responses. No callback in this class fires until this method has been called.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox)
        {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        public override void onExtensionResponse(BaseEvent evt)
        {
            // The comparisons below are exact, case-sensitive string matches. A cmd that matches
            // none of the branches falls through all of them and is ignored without logging.
            string cmd = (string)evt.Params["cmd"];

            if (cmd == "closeServerNotificationRs")
                parseCloseServerNotificationRs(evt);
            else if (cmd == "startEventNotificationRs")
                parseStartEventNotificationRs(evt);
            else if (cmd == "endEventNotificationRs")
                parseEndEventNotificationRs(evt);
            else if (cmd == "eventResultNotificationRs")
                parseEventResultNotificationRs(evt);
            else if (cmd == "broadcastMessageBc")
                parseBroadcastMessageBc(evt);
            else if (cmd == "closeServerRs")
                parseCloseServerRs(evt);
            else if (cmd == "initialNotificationScheduleRs")
                parseInitialNotificationScheduleRs(evt);
            else if (cmd == "reloadConstantFileRs")
                parseReloadConstantFileRs(evt);
            else if (cmd == "kickUserRs")
                parseKickUserRs(evt);

         }


        /// <summary>
        /// Replaces any earlier kickUserRs callback.
        /// </summary>
        public void setOnKickUserRs(OnKickUserRs onKickUserRs)
        {
            this.onKickUserRs = onKickUserRs;
        }

        private void parseKickUserRs(BaseEvent evt)
        {
            ISFSObject resData= (SFSObject)evt.Params["params"]; 
            string description= resData.GetUtfString("description");
            // result is true only when the server string equals "success" exactly. Any other
            // value, such as "fail" or "Success", gives false. The reload, schedule and
            // close-server reply parsers below use the same rule.
            bool result= resData.GetUtfString("result") == "success";

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive kickUserRs param: result=" + result + ", description=" + description + "]");


            if (onKickUserRs != null)
                onKickUserRs(result,description);
        }



        /// <summary>
        /// Replaces any earlier reloadConstantFileRs callback.
        /// </summary>
        public void setOnReloadConstantFileRs(OnReloadConstantFileRs onReloadConstantFileRs)
        {
            this.onReloadConstantFileRs = onReloadConstantFileRs;
        }

        private void parseReloadConstantFileRs(BaseEvent evt)
        {
            ISFSObject resData= (SFSObject)evt.Params["params"]; 
            string description= resData.GetUtfString("description");
            bool result= resData.GetUtfString("result") == "success";

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive reloadConstantFileRs param: result=" + result + ", description=" + description + "]");


            if (onReloadConstantFileRs != null)
                onReloadConstantFileRs(result,description);
        }


        /// <summary>
        /// Replaces any earlier initialNotificationScheduleRs callback.
        /// </summary>
        public void setOnInitialNotificationScheduleRs(OnInitialNotificationScheduleRs onInitialNotificationScheduleRs)
        {
            this.onInitialNotificationScheduleRs = onInitialNotificationScheduleRs;
        }

        private void parseInitialNotificationScheduleRs(BaseEvent evt)
        {
            ISFSObject resData= (SFSObject)evt.Params["params"]; 
            string description= resData.GetUtfString("description");
            bool result= resData.GetUtfString("result") == "success";

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive initialNotificationScheduleRs param: result=" + result + ", description= " + description + "]");

         
            if (onInitialNotificationScheduleRs != null)
                onInitialNotificationScheduleRs(result,description);
        }


        /// <summary>
        /// Despite the "CloseMessage" in its name, this stores the callback that parseCloseServerRs
        /// invokes for closeServerRs replies.
        /// </summary>
        public void setOnCloseMessageRs(OnCloseServerRs onCloseServerRs)
        {
            this.onCloseServerRs = onCloseServerRs;
        }

        private void parseCloseServerRs(BaseEvent evt)
        {
            ISFSObject resData= (SFSObject)evt.Params["params"];
            string description= resData.GetUtfString("description");
            bool result= resData.GetUtfString("result") == "success";

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive closeServerRs param: result=" + result + ", description= " + description + "]");
           

            if (onCloseServerRs != null)
                onCloseServerRs(result, description);
        }


        /// <summary>
        /// Despite the "Rs" in its name, this stores the broadcastMessageBc callback used by
        /// parseBroadcastMessageBc.
        /// </summary>
        public void setOnBroadcastMessageRs(OnBroadcastMessageBc onBroadcastMessageBc)
        {
            this.onBroadcastMessageBc = onBroadcastMessageBc;
        }

        private void parseBroadcastMessageBc(BaseEvent evt)
        {
            // This parser casts params to the ISFSObject interface, whereas the others cast to the
            // SFSObject class. Its log line also has no colon after the timestamp.
            ISFSObject resData = (ISFSObject)evt.Params["params"];
            string message= resData.GetUtfString("message");

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + "NotificationSystemListener.parseBroadcastMessageBc [message=" + message + "]");            

            if (onBroadcastMessageBc != null)
                onBroadcastMessageBc(message);
        }

        public void setOnEventResultNotificationRs(OnEventResultNotificationRs onEventResultNotificationRs)
        {
            this.onEventResultNotificationRs = onEventResultNotificationRs;
        }

        /// <summary>
        /// Reads eventId and message, then builds a new List&lt;Gift&gt; from the changedGiftList
        /// array. Because the list is created fresh on every call, the callback can keep it without
        /// it being changed later here.
        /// </summary>
        private void parseEventResultNotificationRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            int eventId = resData.GetInt("eventId");
            string message = resData.GetUtfString("message");

            List<Gift> giftList = new List<Gift>();
            ISFSArray changedGiftList = resData.GetSFSArray("changedGiftList");
            for (int i = 0; i < changedGiftList.Size(); i++)
            {
                // GetClass returns an object, and the explicit cast throws InvalidCastException
                // for any element that is not a Gift.
                giftList.Add((Gift)changedGiftList.GetClass(i));
            }

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive eventResultNotificationRs param: eventId=" + eventId + ", message="+message+ ", changedGiftList=" + LogUtility.listToString<Gift>(giftList) + "]");

            if (onEventResultNotificationRs != null)
                onEventResultNotificationRs(eventId,message,giftList);
        }


        public void setOnEndEventNotificationRs(OnEndEventNotificationRs onEndEventNotificationRs)
        {
            this.onEndEventNotificationRs = onEndEventNotificationRs;
        }

        /// <summary>
        /// Same payload shape as the start notice, an int eventId plus a UTF message; only the
        /// callback differs.
        /// </summary>
        private void parseEndEventNotificationRs(BaseEvent evt)
        {
            ISFSObject resData= (SFSObject)evt.Params["params"];
            int eventId = resData.GetInt("eventId");
            string message = resData.GetUtfString("message");


            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive endEventNotificationRs param: eventId=" + eventId + ", message=" + message + "]");

            if (onEndEventNotificationRs != null)
                onEndEventNotificationRs(eventId, message);
        }



       /// <summary>
       /// Replaces any earlier startEventNotificationRs callback.
       /// </summary>
       public void setOnStartEventNotificationRs(OnStartEventNotificationRs onStartEventNotificationRs)
       {
           this.onStartEventNotificationRs=onStartEventNotificationRs;
       }

        private void parseStartEventNotificationRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            int eventId = resData.GetInt("eventId");
            string message = resData.GetUtfString("message");


            if(isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive startEventNotificationRs param: eventId=" + eventId+ ", message=" + message + "]");

            if (onStartEventNotificationRs != null)
                onStartEventNotificationRs(eventId,message);
        }


        public void setOnCloseServerNotificationRs(OnCloseServerNotificationRs onCloseServerNotificationRs)
        {
            this.onCloseServerNotificationRs = onCloseServerNotificationRs;
        }

        /// <summary>
        /// Carries only a message string; no time or result field is read from this notice.
        /// </summary>
        private void parseCloseServerNotificationRs(BaseEvent evt)
        {
            ISFSObject resData = (SFSObject)evt.Params["params"];
            string message = resData.GetUtfString("message");

            if(isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":NotificationSystemListener [receive closeServerNotificationRs param: message="+message+"]");            

            if (onCloseServerNotificationRs != null)
                onCloseServerNotificationRs(message);            
        }
    }
}
