// Stand-in for the game server (not the real one): common, account, character, skill and
// tutorial systems. Passwords arrive RSA-encrypted and can't be read: accounts log in by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        private static readonly string[] JOBS = { "warrior", "mage", "ranger", "thief" };

        private void RegisterCommon()
        {
            On("keepAliveMessage", (s, p) => Ok());
            On("getServerTime", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutUtfString("serverTime", Time(Now));
                return r;
            });
            On("clientLogMessage", (s, p) =>
            {
                ClientLogs.Add(p.GetUtfString("log") ?? "");
                return Ok();
            });
        }

        /// <summary>The log lines clients sent (clientLogMessage).</summary>
        public readonly List<string> ClientLogs = new List<string>();

        private static bool IsPreZone(string zone)
        {
            return zone != null && zone.StartsWith("Pre", StringComparison.Ordinal);
        }

        private void Login(Session s, string userName, string zone, ISFSObject p)
        {
            SFSObject data = SFSObject.NewInstance();
            if (IsPreZone(zone))
            {
                s.Zone = zone;
                SFSObject ok = SFSObject.NewInstance();
                ok.PutUtfString("zone", zone);
                ok.PutSFSObject("data", data);
                s.Send(SFSEvent.LOGIN, ok);
                return;
            }
            string type = p.GetUtfString("loginType") ?? "";
            Account a = null;
            if (type == "guest")
            {
                a = accounts.FirstOrDefault(x => x.DeviceId == userName);
                if (a == null && userName != "") a = NewAccount("", userName, "", "");
            }
            else if (type == "social")
            {
                string socialType = p.GetUtfString("socialType") ?? "";
                a = accounts.FirstOrDefault(x => x.SocialId == userName && x.SocialType == socialType);
                if (a == null && userName != "") a = NewAccount("", "", socialType, userName);
            }
            else if (type == "imAcc")
            {
                a = accounts.FirstOrDefault(x => x.Name != "" && x.Name == userName);
            }
            if (a == null)
            {
                SFSObject err = SFSObject.NewInstance();
                err.PutUtfString("errorMessage", "invalidUsernameOrPassword");
                s.Send(SFSEvent.LOGIN_ERROR, err);
                return;
            }
            if (p.GetBool("resume") && !a.Heroes.Any(h => h.Run != null || h.Battle != ""))
            {
                SFSObject err = SFSObject.NewInstance();
                err.PutUtfString("errorMessage", "unresumable");
                s.Send(SFSEvent.LOGIN_ERROR, err);
                return;
            }
            foreach (Session other in Online.Where(x => x != s && x.Account == a))
            {
                Drop(other, "kick");
            }
            s.Zone = zone;
            s.Account = a;
            s.Hero = null;
            if (a.LastLoginDay.Date != Now.Date)
            {
                a.ConsecutiveLogin = a.LastLoginDay.Date == Now.Date.AddDays(-1) ? a.ConsecutiveLogin + 1 : 1;
                a.LastLoginDay = Now;
            }
            data.PutClass("loginResultData", new LoginResultData(a.Id, a.Name, a.Gem, a.SocialType, a.SocialId, a.DeviceId,
                a.MaxStorageSlot, a.MaxCharacterSlot, Time(Now), "", new ArrayList(a.Achievements.Values)));
            data.PutBool("isReviewer", a.Reviewer);
            SFSObject login = SFSObject.NewInstance();
            login.PutUtfString("zone", zone);
            login.PutSFSObject("data", data);
            s.Send(SFSEvent.LOGIN, login);
        }

        private Account NewAccount(string name, string deviceId, string socialType, string socialId)
        {
            Account a = new Account { Id = NewId(), Name = name, DeviceId = deviceId, SocialType = socialType, SocialId = socialId, Gem = 50 };
            accounts.Add(a);
            return a;
        }

        private void RegisterAccount()
        {
            On("imAccRegister", (s, p) =>
            {
                string name = p.GetUtfString("imUsername") ?? "";
                string email = p.GetUtfString("imEmail") ?? "";
                if (name.Length < 4 || name.Length > 16 || !name.All(char.IsLetterOrDigit)) throw new Refusal("invalidUsernameOrPassword");
                if (accounts.Any(a => a.Name == name)) throw new Refusal("duplicateUsername");
                NewAccount(name, "", "", "").Email = email;
                return Ok();
            });
            On("imAccForgetPwd", (s, p) =>
            {
                if (!accounts.Any(a => a.Name != "" && a.Name == p.GetUtfString("imUsername"))) throw new Refusal("invalidUsernameOrPassword");
                SFSObject r = Ok();
                r.PutUtfString("description", "forgetPasswordSuccess");
                return r;
            });
            On("linkSocial", (s, p) =>
            {
                Account a = Acc(s);
                string id = p.GetUtfString("socialId") ?? "";
                string type = p.GetUtfString("socialType") ?? "";
                if (id == "") throw new Refusal("invalidSocialId");
                if (accounts.Any(x => x != a && x.SocialId == id && x.SocialType == type)) throw new Refusal("socialAlreadyLinked");
                a.SocialId = id;
                a.SocialType = type;
                SFSObject r = Ok();
                r.PutUtfString("socialId", id);
                return r;
            });

            On("createCharacter", (s, p) =>
            {
                Account a = Acc(s);
                string name = (p.GetUtfString("name") ?? "").Trim();
                string job = p.GetUtfString("job") ?? "";
                string gender = p.GetUtfString("gender") ?? "";
                if (name.Length < 3 || name.Length > 12 || !name.All(char.IsLetterOrDigit)) throw new Refusal("invalidName");
                if (!JOBS.Contains(job) || (gender != "male" && gender != "female")) throw new Refusal("invalidJob");
                if (HeroByName(name) != null) throw new Refusal("duplicateName");
                if (a.Heroes.Count >= a.MaxCharacterSlot) throw new Refusal("slotFull");
                Hero h = new Hero { Id = NewId(), Account = a, Name = name, Job = job, Gender = gender, Gold = START_GOLD,
                    Energy = MAX_ENERGY, PvpEnergy = MAX_EVENT_ENERGY, TournamentEnergy = MAX_EVENT_ENERGY,
                    LastEnergy = Now, LastPvpEnergy = Now, LastTournamentEnergy = Now, LastActive = Now };
                h.Mp = 100;
                // a new hero wears the first weapon of its job (the game shows and builds every hero with one)
                Row weapon = Content.Rows("Item", "ITEM").FirstOrDefault(i => i.Str("TYPE") == "weapon" && i.Str("SUB_TYPE") == job);
                if (weapon != null) AddItem(h, weapon.Id, 1)[0].setEquipStatus(true);
                BaseTalents(h);
                a.Heroes.Add(h);
                heroes.Add(h);
                StartQuests(h);
                SFSObject r = Ok();
                r.PutInt("characterId", h.Id);
                return r;
            });
            On("deleteCharacter", (s, p) =>
            {
                Account a = Acc(s);
                Hero h = a.Heroes.FirstOrDefault(x => x.Id == p.GetInt("characterId"));
                if (h == null) throw new Refusal("characterNotFound");
                if (h.Guild != null) LeaveGuild(h, "leaveGuildBc");
                foreach (Hero other in heroes)
                {
                    other.Friends.Remove(h.Id);
                    other.FriendRequests.Remove(h.Id);
                }
                a.Heroes.Remove(h);
                heroes.Remove(h);
                if (s.Hero == h) s.Hero = null;
                SFSObject r = Ok();
                r.PutInt("characterId", h.Id);
                return r;
            });
            On("getCharacterList", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutSFSArray("characterList", Array(Acc(s).Heroes.Select(Display)));
                return r;
            });
            On("chooseCharacter", (s, p) =>
            {
                Hero h = Acc(s).Heroes.FirstOrDefault(x => x.Id == p.GetInt("characterId"));
                if (h == null) throw new Refusal("characterNotFound");
                s.Hero = h;
                h.LastActive = Now;
                CheckQuests(null, h);
                SFSObject r = Ok();
                r.PutClass("character", Full(h));
                r.PutInt("power", Power(h));
                s.Later(() => PushClaimable(s, h));
                return r;
            });
            On("buyCharacterSlot", (s, p) =>
            {
                Account a = Acc(s);
                SpendGem(a, CHARACTER_SLOT_GEM);
                a.MaxCharacterSlot++;
                SFSObject r = Ok();
                r.PutInt("currentGem", a.Gem);
                r.PutInt("maxCharacterSlot", a.MaxCharacterSlot);
                return r;
            });
            On("getUpdateEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                SFSObject r = Ok();
                r.PutInt("currentEnergy", h.Energy);
                r.PutUtfString("lastUpdateEnergy", Time(h.LastEnergy));
                return r;
            });
            On("refillEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                Refill(h.Account, ref h.Energy, ref h.LastEnergy, MAX_ENERGY, ENERGY_REFILL_GEM);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("currentEnergy", h.Energy);
                r.PutUtfString("lastUpdateEnergy", Time(h.LastEnergy));
                return r;
            });

            // skills (Resource_Skill, Resource_Talent): learned skills and talents are kept by their current level's
            // group id (a skill's value: its use count; a talent's: its level); a combo is learned at level 1 when its
            // learn conditions hold, for a job point (a player_combo, as the Status screen asks), and the client asks for
            // the next level's group id (NEXT_LV_ID) to upgrade it, for that level's gold price or gems; a hero holds its
            // job's talents from level 0, and each next talent level takes a job point
            On("learnCombo", (s, p) =>
            {
                Hero h = Me(s, p);
                int group = p.GetInt("skillGroupId");
                Row skill = LevelRow("Skill", "SKILL", group, 1);
                if (skill == null) throw new Refusal("skillNotFound");
                group = skill.Int("SKILL_GROUP_ID");
                if (Learned(h.Skills, "Skill", "SKILL", skill) != 0) throw new Refusal("alreadyLearned");
                Require(h, skill.Ints("LEARN_CONDITION_LIST"));
                if (skill.Str("TYPE") == "player_combo") SpendJobPoint(h);
                h.Skills[group] = 0;
                SFSObject r = Ok();
                r.PutInt("skillGroupId", group);
                r.PutInt("jobPoint", h.JobPoint);
                return r;
            });
            On("upgradeCombo", (s, p) =>
            {
                Hero h = Me(s, p);
                int group = p.GetInt("skillGroupId");
                Row next = NextLevel(h, "Skill", "SKILL", group, h.Skills, out int from);
                SpendGold(h, next.Int("GOLD_PRICE"));
                h.Skills.Remove(from);
                h.Skills[group] = 0;
                SFSObject r = Ok();
                r.PutInt("skillGroupId", group);
                r.PutInt("currentGold", h.Gold);
                return r;
            });
            On("upgradeComboWithGem", (s, p) =>
            {
                Hero h = Me(s, p);
                int group = p.GetInt("skillGroupId");
                Row next = NextLevel(h, "Skill", "SKILL", group, h.Skills, out int from);
                SpendGem(h.Account, next.Int("LEVEL") * 100); // the price LearnSkill_Controller shows: target level x 100
                h.Skills.Remove(from);
                h.Skills[group] = 0;
                SFSObject r = Ok();
                r.PutInt("skillGroupId", group);
                r.PutInt("currentGem", h.Account.Gem);
                return r;
            });
            On("upgradeTalent", (s, p) =>
            {
                Hero h = Me(s, p);
                int group = p.GetInt("talentGroupId");
                Row next = Content.Rows("Talent", "TALENT").FirstOrDefault(x => x.Int("TALENT_GROUP_ID") == group);
                if (next == null || next.Int("LEVEL") < 1) throw new Refusal("talentNotFound");
                int from = Learned(h.Talents, "Talent", "TALENT", next);
                if (from != 0 || next.Int("LEVEL") > 1)
                {
                    next = NextLevel(h, "Talent", "TALENT", group, h.Talents, out from);
                }
                else
                {
                    Require(h, next.Ints("LEARN_CONDITION_LIST"));
                }
                SpendJobPoint(h);
                h.Talents.Remove(from);
                h.Talents[group] = next.Int("LEVEL");
                SFSObject r = Ok();
                r.PutInt("talentGroupId", group);
                r.PutInt("jobPoint", h.JobPoint);
                return r;
            });
            On("resetSkill", (s, p) =>
            {
                Hero h = Me(s, p);
                // the learned combos go, as LearnSkill_Controller.ResetSkillResult takes them, with their job points and
                // the talents' levels; the talents start again from level 0
                List<int> combos = h.Skills.Keys.Where(id => LevelRow("Skill", "SKILL", id, 1)?.Str("TYPE") == "player_combo").ToList();
                int refund = h.Talents.Values.Sum() + combos.Count;
                if (refund == 0) throw new Refusal("noTalentToReset");
                foreach (int id in combos) h.Skills.Remove(id);
                BaseTalents(h);
                h.JobPoint += refund;
                SFSObject r = Ok();
                r.PutInt("refundSkillPoint", h.JobPoint);
                return r;
            });

            On("updateTutorialProgress", (s, p) =>
            {
                Hero h = Me(s, p);
                string progress = p.GetUtfString("tutorialProgress") ?? "";
                if (progress.Length != 5 || !progress.All(char.IsDigit)) throw new Refusal("invalidTutorialProgress");
                List<Inventory> changed = new List<Inventory>();
                if (string.CompareOrdinal(progress, h.Tutorial) > 0)
                {
                    if (!p.GetBool("forceSkip"))
                    {
                        Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => x.Str("TYPE") == "tutorial" && x.Str("VALUE") == progress);
                        changed = Grant(s, h, Open(reward, false));
                    }
                    h.Tutorial = progress;
                }
                SFSObject r = Ok();
                r.PutInt("currentGold", h.Gold);
                r.PutInt("currentEnergy", h.Energy);
                r.PutUtfString("lastUpdateEnergy", Time(h.LastEnergy));
                r.PutInt("currentExp", (int)h.Exp);
                r.PutInt("currentJobExp", (int)h.JobExp);
                r.PutSFSArray("changedInventoryList", Array(changed));
                return r;
            });
        }

        private static void SpendJobPoint(Hero h)
        {
            if (h.JobPoint < 1) throw new Refusal("notEnoughJobPoint");
            h.JobPoint--;
        }

        /// <summary>A hero's talents back to its job's level-0 rows (a talent line's first digit is its job's, as
        /// LearnSkill_Controller numbers them: warrior 1, mage 2, thief 3, ranger 4).</summary>
        private void BaseTalents(Hero h)
        {
            string job = (System.Array.IndexOf(new[] { "warrior", "mage", "thief", "ranger" }, h.Job) + 1).ToString();
            h.Talents.Clear();
            foreach (Row talent in Content.Rows("Talent", "TALENT").Where(x => x.Int("LEVEL") == 0 && x.Str("GROUP_ID").StartsWith(job)))
            {
                h.Talents[talent.Int("TALENT_GROUP_ID")] = 0;
            }
        }

        /// <summary>The row of one level of a skill or talent, named by its level's group id or its line's GROUP_ID.</summary>
        private Row LevelRow(string table, string element, int id, int level)
        {
            string key = element == "SKILL" ? "SKILL_GROUP_ID" : "TALENT_GROUP_ID";
            Row row = Content.Rows(table, element).FirstOrDefault(x => x.Int(key) == id);
            int line = row == null ? id : row.Int("GROUP_ID");
            return Content.Rows(table, element).FirstOrDefault(x => x.Int("GROUP_ID") == line && x.Int("LEVEL", 1) == level);
        }

        /// <summary>The learned group id on the same line (GROUP_ID) as a row, or 0.</summary>
        private int Learned(Dictionary<int, int> learned, string table, string element, Row row)
        {
            string key = element == "SKILL" ? "SKILL_GROUP_ID" : "TALENT_GROUP_ID";
            return Content.Rows(table, element).Where(x => x.Int("GROUP_ID") == row.Int("GROUP_ID") && learned.ContainsKey(x.Int(key))).Select(x => x.Int(key)).FirstOrDefault();
        }

        /// <summary>The row of the group id asked for, the level after a learned one on its line, once its learn
        /// conditions hold.</summary>
        private Row NextLevel(Hero h, string table, string element, int id, Dictionary<int, int> learned, out int from)
        {
            string key = element == "SKILL" ? "SKILL_GROUP_ID" : "TALENT_GROUP_ID";
            Row next = Content.Rows(table, element).FirstOrDefault(x => x.Int(key) == id);
            if (next == null) throw new Refusal("skillNotFound");
            int learnedId = Learned(learned, table, element, next);
            if (learnedId == 0) throw new Refusal("skillNotLearned");
            Row current = Content.Rows(table, element).First(x => x.Int(key) == learnedId);
            from = learnedId;
            if (current.Str("NEXT_LV_ID") != next.Str(key)) throw new Refusal("maxLevel");
            Require(h, next.Ints("LEARN_CONDITION_LIST"));
            return next;
        }
    }
}
