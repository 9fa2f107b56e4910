/*
 * Checks the network library's receive path end to end. A PushServer set as SmartFox.Server pushes
 * a chooseCharacterRs extension response. After an engine step and NetworkManager.Update, the
 * character listener's callback receives it. The asserts show that the FullCharacterData arrives
 * as a new object, with its fields, nested inventory and sphere list intact, alongside the power
 * value.
 */
using System.Collections;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NetworkLibraryTests
    {
        [Fact]
        public void ListenerHandsTheServersObjectWholeToItsCallback()
        {
            Engine.Reset();
            PushServer server = new PushServer();
            SmartFox.Server = server;
            NetworkManager nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            ((CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER)).connect();
            Engine.Step();
            nwMgr.Update();
            // The connection is checked only after connect, one engine step and an Update, the
            // same sequence later used to deliver the pushed reply.
            Assert.True(nwMgr.isConnected());

            FullCharacterData received = null;
            int receivedPower = 0;
            CharacterSystemListener listener = (CharacterSystemListener)nwMgr.getSystemListener(SystemListenerType.CHARACTER_SYSTEM_LISTENER);
            listener.setOnChooseCharacterRs(delegate (bool result, string description, FullCharacterData character, int power)
            {
                received = character;
                receivedPower = power;
            });

            FullCharacterData sent = new FullCharacterData();
            sent.setName("Aria");
            sent.setLevel(7);
            sent.setInventoryList(new ArrayList { new Inventory(11L, 1001, "", 2, true, new ArrayList { 5L, 6L }) });
            sent.setLearnedSkillList(new ArrayList());
            sent.setActiveStatusEffectList(new ArrayList());
            sent.setQuestList(new ArrayList());
            SFSObject reply = SFSObject.NewInstance();
            reply.PutUtfString("result", "success");
            reply.PutUtfString("description", "");
            reply.PutClass("character", sent);
            reply.PutInt("power", 340);
            server.PushExtensionResponse("chooseCharacterRs", reply);
            Engine.Step();
            nwMgr.Update();

            Assert.NotNull(received);
            // NotSame proves that the character went through the message as a copy, not as the
            // same reference. The matching fields show that nothing was lost on the way.
            Assert.NotSame(sent, received);
            Assert.Equal("Aria", received.getName());
            Assert.Equal(7, received.getLevel());
            Assert.Equal(340, receivedPower);
            Inventory inventory = (Inventory)received.getInventoryList()[0];
            Assert.Equal(1001, inventory.getItemId());
            // The sphere slot ids are still boxed longs, 5L and 6L, so the inner ArrayList keeps
            // its element type through the transfer.
            Assert.Equal(new object[] { 5L, 6L }, inventory.getEquippedSphereList().ToArray());
        }
    }
}
