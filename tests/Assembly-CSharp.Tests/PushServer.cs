/*
 * Implements both the server and the session interface in one object. Open stores the client's
 * delivery callback. PushExtensionResponse wraps a command and its parameters as an
 * extension-response event and delivers it as bytes. Messages passed to Receive are ignored.
 */
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Tests
{
    /// <summary>A test's server: accepts the connection and sends what the test tells it to.</summary>
    public class PushServer : ISFSServer, ISFSSession
    {
        private Action<byte[]> deliver;

        /// <summary>
        /// Open must be called before any push, because PushExtensionResponse calls the stored
        /// callback.
        /// </summary>
        public ISFSSession Open(Action<byte[]> deliver)
        {
            this.deliver = deliver;
            return this;
        }

        public void Receive(byte[] message)
        {
        }

        public void Close()
        {
        }

        public void PushExtensionResponse(string cmd, ISFSObject parameters)
        {
            SFSObject message = SFSObject.NewInstance();
            message.PutUtfString(SmartFox.EVENT_KEY, SFSEvent.EXTENSION_RESPONSE);
            message.PutUtfString("cmd", cmd);
            message.PutSFSObject("params", parameters);
            deliver(message.ToBinary());
        }
    }
}
