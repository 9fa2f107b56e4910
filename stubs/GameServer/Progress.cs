// Stand-in for the game server (not the real one): quest, achievement and daily login systems.
// Quests and achievements come from Resource_Quest (CATEGORY achievement for the account's, the
// others per character), their progress from what the character does, their rewards and the
// daily login rewards from Resource_Reward; item packs bought for days (Plutus) from Resource_ItemPack.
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
        public const string IN_PROGRESS = "in_progress";
        public const string COMPLETE = "complete";
        public const string CLAIMED = "claimed";

        private IEnumerable<Row> QuestRows(bool achievements)
        {
            return Content.Rows("Quest", "QUEST").Where(q => (q.Str("CATEGORY") == "achievement") == achievements);
        }

        private static int Target(Row row, int completeCount)
        {
            int adder = row.Int("ADDER", row.Int("AMOUNT", 1));
            return Math.Max(1, adder + row.Int("MULTIPLIER") * completeCount);
        }

        internal void StartQuests(Hero h)
        {
            foreach (Row q in QuestRows(false)) h.Quests[q.Id] = new Quest(q.Id, IN_PROGRESS, 0, 0f, 0);
            foreach (Row q in QuestRows(true))
            {
                if (!h.Account.Achievements.ContainsKey(q.Id)) h.Account.Achievements[q.Id] = new Quest(q.Id, IN_PROGRESS, 0, 0f, 0);
            }
        }

        /// <summary>Counts an action towards the quests and achievements of its type; pushes the ones it completes.</summary>
        internal void Progress(Session s, Hero h, string type, int amount)
        {
            Advance(s, h, h.Quests, QuestRows(false), type, amount, false);
            Advance(s, h, h.Account.Achievements, QuestRows(true), type, amount, true);
        }

        private void Advance(Session s, Hero h, Dictionary<int, Quest> quests, IEnumerable<Row> rows, string type, int amount, bool achievement)
        {
            foreach (Row row in rows.Where(r => r.Str("TYPE") == type))
            {
                Quest q;
                if (!quests.TryGetValue(row.Id, out q) || q.getStatus() != IN_PROGRESS) continue;
                int target = Target(row, q.getCompleteCount());
                q.setProgressAmount(Math.Min(target, q.getProgressAmount() + amount));
                q.setProgressPercent(100f * q.getProgressAmount() / target);
                if (q.getProgressAmount() < target) continue;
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

        /// <summary>Claims a completed quest: gold and experience at once, items to the gift box.</summary>
        private List<Gift> Claim(Session s, Hero h, Quest q, out long exp, out long jobExp)
        {
            Row row = Content.Find("Quest", "QUEST", q.getQuestId());
            Row reward = row == null ? null : Content.Find("Reward", "REWARD", row.Int("REWARD_ID"));
            List<Gift> gifts = new List<Gift>();
            exp = 0;
            jobExp = 0;
            if (reward != null)
            {
                h.Gold += reward.Int("GOLD");
                h.Account.Gem += reward.Int("GEM");
                exp = reward.Int("EXP");
                jobExp = reward.Int("JOB_EXP");
                GainExp(s, h, exp, jobExp);
                List<int> ids = reward.Ints("REWARD_ITEM_ID");
                List<int> amounts = reward.Ints("REWARD_ITEM_AMOUNT");
                for (int i = 0; i < ids.Count; i++) gifts.Add(GiveGift(h.Account, ids[i], i < amounts.Count ? amounts[i] : 1, 0, 0, "quest"));
            }
            q.setCompleteCount(q.getCompleteCount() + 1);
            bool repeat = row != null && row.Int("REPEAT") != 0;
            q.setStatus(repeat ? IN_PROGRESS : CLAIMED);
            if (repeat)
            {
                q.setProgressAmount(0);
                q.setProgressPercent(0f);
            }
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
                r.PutSFSArray("changedGiftList", Array(new[] { GiftOf(a, reward, "daily_login") }));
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
                        choices.Add(new ChoosableItem(t.Int("ITEM_ID"), t.Int("ITEM_AMOUNT", t.Int("ITEM_ID") == 0 ? 0 : 1), t.Int("GOLD"), t.Int("GEM")));
                    }
                    if (choices.Count == 0) choices.Add(new ChoosableItem(0, 0, 100 * a.ConsecutiveLogin, 0));
                    a.DailyChoice = choices[Roll(0, choices.Count)];
                    r = Ok();
                    r.PutClass("choosableItem", a.DailyChoice);
                    r.PutSFSArray("choosableItemList", Array(choices));
                    r.PutInt("consecutiveLogin", a.ConsecutiveLogin);
                }
                r.PutInt("plutusDayCount", a.PlutusDayCount);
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
                r.PutSFSArray("changedGiftList", Array(new[] { GiftOf(a, reward, "share") }));
                return r;
            });
        }
    }
}
