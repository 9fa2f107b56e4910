// Stand-in for the game server (not the real one): quest, achievement and daily login systems.
// Quests and achievements come from Resource_Quest (CATEGORY achievement for the account's, the
// others per character), taken up and completed by their condition groups (Resource_Condition),
// their rewards and the daily login rewards from Resource_Reward; item packs bought for days (Plutus) from Resource_ItemPack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        /// <summary>
        /// Tracks quests on the hero and achievements on the account as Quest objects keyed by row
        /// id, which move from in_progress to complete to claimed. CheckQuests takes up a row once
        /// its accept conditions return success. It then counts how many finish condition groups
        /// pass on their own, and marks the row complete when all of them do, queuing a claimable
        /// push when a session is given. Claim pays the Reward row scaled by the completion count
        /// and sends items to the gift box. RegisterProgress also binds the login, Plutus pack and
        /// share rewards, which are guarded by a claimed date or a UsedCodes entry.
        /// </summary>
        public const string IN_PROGRESS = "in_progress";
        public const string COMPLETE = "complete";
        public const string CLAIMED = "claimed";

        private IEnumerable<Row> QuestRows(bool achievements)
        {
            return Content.Rows("Quest", "QUEST").Where(q => (q.Str("CATEGORY") == "achievement") == achievements);
        }

        internal void StartQuests(Hero h)
        {
            CheckQuests(null, h);
        }

        /// <summary>Takes up the quests (and the account's achievements) whose accept conditions hold, and
        /// completes those whose finish conditions hold; pushes the ones that became claimable.</summary>
        internal void CheckQuests(Session s, Hero h)
        {
            Advance(s, h, h.Quests, QuestRows(false), false);
            Advance(s, h, h.Account.Achievements, QuestRows(true), true);
        }

        private void Advance(Session s, Hero h, Dictionary<int, Quest> quests, IEnumerable<Row> rows, bool achievement)
        {
            foreach (Row row in rows)
            {
                Quest q;
                if (!quests.TryGetValue(row.Id, out q))
                {
                    if (Check(h, row.Ints("ACCEPT_CONDITION_LIST")) != "success") continue;
                    quests[row.Id] = q = new Quest(row.Id, IN_PROGRESS, 0, 0f, 0);
                }
                if (q.getStatus() != IN_PROGRESS) continue;
                List<int> finish = row.Ints("FINISH_CONDITION_LIST");
                int met = finish.Count(g => Check(h, new[] { g }) == "success");
                q.setProgressAmount(met);
                q.setProgressPercent(finish.Count == 0 ? 100f : 100f * met / finish.Count);
                if (met < finish.Count) continue;
                q.setStatus(COMPLETE);
                if (s == null) continue;
                SFSObject p = Ok();
                if (achievement)
                {
                    p.PutClass("achievement", q);
                    s.Later(() => s.Push("claimableAchievementRs", p));
                }
                else
                {
                    p.PutClass("quest", q);
                    p.PutInt("characterId", h.Id);
                    s.Later(() => s.Push("claimableQuestRs", p));
                }
            }
        }

        /// <summary>On choosing a character: the quests and achievements waiting to be claimed.</summary>
        internal void PushClaimable(Session s, Hero h)
        {
            foreach (Quest q in h.Quests.Values.Where(x => x.getStatus() == COMPLETE))
            {
                SFSObject p = Ok();
                p.PutClass("quest", q);
                p.PutInt("characterId", h.Id);
                s.Push("claimableQuestRs", p);
            }
            foreach (Quest q in h.Account.Achievements.Values.Where(x => x.getStatus() == COMPLETE))
            {
                SFSObject p = Ok();
                p.PutClass("achievement", q);
                s.Push("claimableAchievementRs", p);
            }
        }

        /// <summary>Claims a completed quest (its reward is the Resource_Reward row of type quest and the
        /// quest's id): gold, gems and experience at once, items to the gift box.</summary>
        private List<Gift> Claim(Session s, Hero h, Quest q, out long exp, out long jobExp)
        {
            Row row = Content.Find("Quest", "QUEST", q.getQuestId());
            Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => (x.Str("TYPE") == "quest" || x.Str("TYPE") == "achievement") && x.Int("VALUE") == q.getQuestId());
            Outcome o = Open(reward, false);
            int times = q.getCompleteCount() * (row == null ? 0 : row.Int("MULTIPLIER")) + Math.Max(1, row == null ? 1 : 1 + row.Int("ADDER"));
            h.Gold += o.Gold * times;
            h.Account.Gem += o.Gem * times;
            exp = o.Exp * times;
            jobExp = o.JobExp * times;
            GainExp(s, h, exp, jobExp);
            List<Gift> gifts = new List<Gift>();
            foreach (ItemAmount i in o.Items) gifts.Add(GiveGift(h.Account, i.getItemId(), i.getAmount() * times, 0, 0, "quest"));
            q.setCompleteCount(q.getCompleteCount() + 1);
            q.setStatus(CLAIMED);
            return gifts;
        }

        private void RegisterProgress()
        {
            On("getQuestList", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("questList", Array(h.Quests.Values));
                return r;
            });
            On("completeQuest", (s, p) =>
            {
                Hero h = Me(s, p);
                Quest q;
                if (!h.Quests.TryGetValue(p.GetInt("questId"), out q) || q.getStatus() != COMPLETE) throw new Refusal("noCompletedQuest");
                List<Gift> gifts = Claim(s, h, q, out long exp, out long jobExp);
                SFSObject r = Ok();
                r.PutClass("completedQuest", new CompletedQuest(q, h.Exp, h.JobExp, new ArrayList(gifts)));
                return r;
            });
            On("completeAllQuests", (s, p) =>
            {
                Hero h = Me(s, p);
                List<Quest> quests = h.Quests.Values.Where(x => x.getStatus() == COMPLETE).ToList();
                List<Quest> achievements = h.Account.Achievements.Values.Where(x => x.getStatus() == COMPLETE).ToList();
                if (quests.Count + achievements.Count == 0) throw new Refusal("noCompletedQuest");
                List<CompletedQuest> done = new List<CompletedQuest>();
                foreach (Quest q in quests) done.Add(new CompletedQuest(q, 0, 0, new ArrayList(Claim(s, h, q, out long e, out long j))));
                List<CompletedAchievement> doneA = achievements.Select(q => new CompletedAchievement(q, new ArrayList(Claim(s, h, q, out long e, out long j)))).ToList();
                foreach (CompletedQuest c in done)
                {
                    c.setCurrentExp(h.Exp);
                    c.setCurrentJobExp(h.JobExp);
                }
                SFSObject r = Ok();
                r.PutSFSArray("completedQuests", Array(done));
                r.PutSFSArray("completedAchievements", Array(doneA));
                return r;
            });
            On("getAchievementList", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutSFSArray("achievementList", Array(Acc(s).Achievements.Values));
                return r;
            });
            On("completeAchievement", (s, p) =>
            {
                Hero h = Me(s, p);
                Quest q;
                if (!h.Account.Achievements.TryGetValue(p.GetInt("achievementId"), out q) || q.getStatus() != COMPLETE) throw new Refusal("noCompletedQuest");
                SFSObject r = Ok();
                r.PutClass("completedAchievement", new CompletedAchievement(q, new ArrayList(Claim(s, h, q, out long e, out long j))));
                return r;
            });

            On("getDailyLogin2RewardList", (s, p) =>
            {
                Account a = Acc(s);
                SFSObject r = Ok();
                r.PutSFSArray("dailyRewardList", Array(Content.Rows("Reward", "REWARD").Where(x => x.Str("TYPE") == "daily_login_2").Select(x => new DailyReward(x.Id, x.Int("VALUE")))));
                r.PutInt("consecutiveLogin2", a.ConsecutiveLogin);
                return r;
            });
            On("claimDailyLogin2Reward", (s, p) =>
            {
                Account a = Acc(s);
                if (a.Heroes.Count == 0) throw new Refusal("noCharacter");
                if (a.DailyLogin2ClaimedDay.Date == Now.Date) throw new Refusal("alreadyClaimed");
                List<Row> days = Content.Rows("Reward", "REWARD").Where(x => x.Str("TYPE") == "daily_login_2").ToList();
                int day = days.Count == 0 ? 0 : (a.ConsecutiveLogin - 1) % days.Count + 1;
                Row reward = days.FirstOrDefault(x => x.Int("VALUE") == day);
                if (reward == null) throw new Refusal("dailyLogin2RewardNotFound");
                a.DailyLogin2ClaimedDay = Now;
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(Gifts(a, Open(reward, false), "daily_login")));
                return r;
            });
            On("randomDailyLoginReward", (s, p) =>
            {
                Account a = Acc(s);
                SFSObject r;
                if (a.Heroes.Count == 0) r = Fail("noCharacter");
                else if (a.DailyClaimedDay.Date == Now.Date) r = Fail("alreadyClaimed");
                else
                {
                    List<ChoosableItem> choices = new List<ChoosableItem>();
                    foreach (Row t in Content.Rows("Treasure", "TREASURE").Where(x => x.Str("TYPE") == "daily_login"))
                    {
                        // a chest row of the table: its gold, its gems and each of its items are a choice
                        if (t.Int("GOLD") > 0) choices.Add(new ChoosableItem(0, 0, t.Int("GOLD"), 0));
                        if (t.Int("GEM") > 0) choices.Add(new ChoosableItem(0, 0, 0, t.Int("GEM")));
                        foreach (Row i in t.Children("ITEM")) choices.Add(new ChoosableItem(i.Int("ID"), Math.Max(1, i.Int("AMOUNT", 1)), 0, 0));
                    }
                    if (choices.Count == 0) choices.Add(new ChoosableItem(0, 0, 100 * a.ConsecutiveLogin, 0));
                    a.DailyChoice = choices[Roll(0, choices.Count)];
                    r = Ok();
                    r.PutClass("choosableItem", a.DailyChoice);
                    r.PutSFSArray("choosableItemList", Array(choices));
                    r.PutInt("consecutiveLogin", a.ConsecutiveLogin);
                }
                // today's day of a running Plutus pack (day 1 came with the purchase), -1 when none runs
                r.PutInt("plutusDayCount", a.PlutusPackId == 0 ? -1 : a.PlutusDayCount + 2);
                r.PutInt("idItemPack", a.PlutusPackId);
                return r;
            });
            On("claimDailyLoginReward", (s, p) =>
            {
                Account a = Acc(s);
                if (a.DailyClaimedDay.Date == Now.Date) throw new Refusal("alreadyClaimed");
                if (a.DailyChoice == null) throw new Refusal("noRequestData");
                ChoosableItem c = a.DailyChoice;
                a.DailyChoice = null;
                a.DailyClaimedDay = Now;
                SFSObject r = Ok();
                r.PutClass("rewardGift", GiveGift(a, c.getItemId(), c.getAmount(), c.getGold(), c.getGem(), "daily_login"));
                return r;
            });
            On("claimPlutusDailyLoginReward", (s, p) =>
            {
                Account a = Acc(s);
                Row pack = Content.Find("ItemPack", "ITEM_PACK", a.PlutusPackId);
                if (pack == null) throw new Refusal("noRequestData");
                if (a.PlutusClaimedDay.Date == Now.Date) throw new Refusal("alreadyClaimed");
                a.PlutusDayCount++;
                a.PlutusClaimedDay = Now;
                List<Gift> gifts = new List<Gift>();
                foreach (Row it in pack.Children("ITEM_IN_PACK").Where(x => x.Int("DAY") == a.PlutusDayCount + 1))
                {
                    gifts.Add(GiveGift(a, it.Int("ITEM_ID"), it.Int("ITEM_AMOUNT"), it.Int("GOLD_RECEIVE"), it.Int("GEM_RECEIVE"), "plutus"));
                }
                if (!pack.Children("ITEM_IN_PACK").Any(x => x.Int("DAY") > a.PlutusDayCount + 1)) a.PlutusPackId = 0;
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(gifts));
                return r;
            });
            On("claimDailyShareSocialReward", (s, p) =>
            {
                Account a = Acc(s);
                if (a.SocialId == "") throw new Refusal("noSocial");
                Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => x.Str("TYPE") == "share_social");
                if (reward == null) throw new Refusal("noReward");
                if (!a.UsedCodes.Add("share/" + Now.Date.ToString("yyyyMMdd"))) throw new Refusal("alreadyClaimed");
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(Gifts(a, Open(reward, false), "share")));
                return r;
            });
        }
    }
}
