using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
namespace GameServer
{
    public partial class GameServer
    {
        private void RegisterProgress() {}
        private void RegisterEvents() {}
        private void RegisterSocial() {}
        private void RegisterGuild() {}
        internal Guild GuildOf(GuildState g) { return null; }
        internal void LeaveGuild(Hero h, string cmd) {}
        internal int PvpRank(Hero h) { return 0; }
        internal void StartQuests(Hero h) {}
        internal void PushClaimable(Session s, Hero h) {}
        internal void Progress(Session s, Hero h, string type, int amount) {}
    }
}
