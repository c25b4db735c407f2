// Stand-in game server: campaign (chapter progress in the pack, sweep, star chests, star ranking),
// dungeon wars (list, reset) and tasks (list in the pack from TaskLinkCfg/TaskCfg, claim).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Chapter;
using Assets.Scripts.NetMsg.Task;
using GameServer.Proto.Commom;
using SCommonRankItem = GameServer.Proto.Protocol.Rank.SCommonRankItem;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 资源目录下的 CSV 表：每行按 ',' 分开（跳过 '#' 表头） </summary>
        static List<string[]> Csv(string name)
        {
            return File.ReadAllLines(Path.Combine(UnityEngine.Host.ResourcesRoot, "Csv/" + name + ".CSV"))
                .Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(',')).ToList();
        }

        static bool IsDiffStage(int stageId) { return stageId > 10000; }

        void RegisterCampaign()
        {
            Seeders.Add(p =>
            {
                // 第一章已通关（8 星）；战役 1 打到第 1 关；当天出征任务已完成
                p.StageStars[1025] = 3;
                p.StageStars[1026] = 2;
                p.StageStars[1027] = 3;
                p.Items[9001] = 5;
                p.Dungeons[1] = new P.MsgTBattleStageSave { ID = 1, IndexCur = 1 };
                foreach (var h in p.Heroes) p.Dungeons[1].heros[h.TypeId] = new P.MsgTBattleHeroSnapshoot { HeroID = h.TypeId, Blood = 0.5f };   // 客户端按武将配置 id 记血量
                p.DungeonPlans[1] = new P.MsgTBattleStageInfo { ID = 1, IndexHis = 1 };
                foreach (string[] link in Csv("TaskLinkCfg"))
                {
                    int group = int.Parse(link[1]) - 1, id = int.Parse(link[0]);
                    if (!p.Tasks.ContainsKey(group)) p.Tasks[group] = new P.MsgTTaskMgr();
                    p.Tasks[group].Items[id] = new P.MsgTTaskLink { IDLink = id };
                }
                SetTaskProgress(p, 1, p.StageStars.Count);
            });
            PackParts.Add((p, pack) =>
            {
                pack.ChapterInfo = ChapterInfo(p);
                pack.OpenSaoDang = true;
                foreach (var t in p.Tasks) pack.AllTask.Items[t.Key] = t.Value;
            });
            On(new CStageSweep(), (c, m) =>
            {
                string[] stage = Csv("StageCfg").First(s => s[0] == m.StageId.ToString());
                int cost = int.Parse(stage[3]) * m.Count;
                P.SStageSweep r = new P.SStageSweep { BattleType = m.BattleType };
                int tickets;
                c.Player.Items.TryGetValue(9001, out tickets);
                if (c.Player.StageStars.ContainsKey(m.StageId) && m.Count > 0 && tickets >= m.Count && ShopPay(c, RolePropertysType.JunLing, cost))
                {
                    GoodCount(c, 9001, tickets - m.Count);
                    for (int i = 0; i < m.Count; i++)
                    {
                        // 每次扫荡：掉落与经验（同打赢一次）入账并推送，升级情况随回复（扫荡结果界面关闭时弹出升级）
                        P.SBtResult bt = new P.SBtResult { Type = m.BattleType, IsWin = true, Rate = c.Player.StageStars[m.StageId], RoleExp = int.Parse(stage[3]),
                            StageInfo = new P.StageInfoes { StageId = m.StageId, ChapteId = int.Parse(stage[1]) } };
                        foreach (P.AwardItem a in Awards(Csv("DropCfg").First(d => d[0] == stage[11])[1]))
                        {
                            if (!bt.AwardItems.ContainsKey(a.AwardType)) bt.AwardItems[a.AwardType] = new List<P.AwardItem>();
                            bt.AwardItems[a.AwardType].Add(a);
                        }
                        Give(c, bt.AwardItems.Values.SelectMany(l => l));
                        bt.RoleLevelUpContext = AddExp(c, bt.RoleExp, false);
                        r.BtResults.Add(bt);
                    }
                }
                c.Send(new SStageSweep { Data = r });
            });
            On(new CGetChapterBonus(), (c, m) =>
            {
                bool diff = m.BtType == EnumBattleType.diff_chapter;
                string key = (diff ? "d" : "n") + m.ChapterId + ":" + m.Level;
                int stars = c.Player.StageStars.Where(s => IsDiffStage(s.Key) == diff && Csv("StageCfg").Any(st => st[0] == s.Key.ToString() && st[1] == m.ChapterId.ToString())).Sum(s => s.Value);
                string[] chest = Csv("ChapterBaoXiangRewardsCfg").Where(b => b[1] == m.ChapterId.ToString()).OrderBy(b => int.Parse(b[2])).ElementAtOrDefault(m.Level);
                bool ok = chest != null && stars >= int.Parse(chest[2]) && c.Player.ChapterBonus.Add(key);
                if (ok) Give(c, Awards(string.Join("|", Enumerable.Range(0, (chest.Length - 3) / 3).Select(i => string.Join("*", chest, 3 + 3 * i, 3)))));   // 宝箱：类型,ID,数量,...
                c.Send(new SGetChapterBonus { Data = { IsSuccess = ok, ChapterId = m.ChapterId, Level = m.Level, BtType = m.BtType } });
            });
            On(new CCommandRank(), (c, m) =>
            {
                bool diff = m.RankType == P.Rank.CommonRankType.Combat2;
                P.Rank.SCommandRank r = new P.Rank.SCommandRank();
                foreach (Player p in Players.Values.Where(p => p.Role.Id != 0).OrderByDescending(p => p.StageStars.Where(s => IsDiffStage(s.Key) == diff).Sum(s => s.Value)))
                {
                    r.Items.Add(new SCommonRankItem { UserId = p.Role.Id, RankIdx = r.Items.Count + 1, RankValue = p.StageStars.Where(s => IsDiffStage(s.Key) == diff).Sum(s => s.Value),
                        Lv = p.Role.Lv, NickName = p.Role.Name, HeadCfgId = p.Role.AvatarId });
                    if (p == c.Player) r.Self = r.Items.Last();
                }
                c.Send(new SCommandRank { Data = r });
            });
            On(new CDungeonGetList(), (c, m) =>
            {
                P.SDungeonGetList r = new P.SDungeonGetList { HookCount = c.Player.DungeonHookCount };
                foreach (var d in c.Player.Dungeons) r.Items[d.Key] = d.Value;
                foreach (var d in c.Player.DungeonPlans) r.AllStagePlan[d.Key] = d.Value;
                c.Send(new SDungeonGetList { Data = r });
            });
            On(new CDungeonCancel(), (c, m) =>
            {
                c.Player.Dungeons.Remove(m.ID);
                c.Send(new SDungeonCancel { Data = { ID = m.ID } });
            });
            On(new CTaskGetReward(), (c, m) =>
            {
                P.MsgTTaskMgr group;
                P.MsgTTaskLink link = null;
                bool ok = c.Player.Tasks.TryGetValue(m.IDTaskType, out group) && group.Items.TryGetValue(m.IDTaskLink, out link) && link.eState == 1;
                if (ok)
                {
                    // 任务链进到下一个任务；链尽则已领取
                    string[] tasks = Csv("TaskLinkCfg").First(l => l[0] == m.IDTaskLink.ToString())[3].Split('|');
                    Give(c, Awards(Csv("TaskCfg").First(t => t[0] == (int.Parse(tasks[0]) + link.ProgressTaskLink).ToString())[9]));   // 当前任务（链首 + 进度）的奖励
                    link.ProgressTaskLink++;
                    link.ProgressTask = 0;
                    link.eState = link.ProgressTaskLink < tasks.Length ? 0 : 2;
                    c.Send(new STaskGetTaskLink { Data = { eLinkType = m.IDTaskType, taskLink = link } });
                }
                c.Send(new STaskGetReward { Data = { bSuccess = ok, IDTaskType = m.IDTaskType, IDTaskLink = m.IDTaskLink } });
            });
        }

        /// <summary> 类型*ID*数量|... → 奖励 </summary>
        static IEnumerable<P.AwardItem> Awards(string items)
        {
            foreach (string it in items.Split('|'))
            {
                string[] a = it.Split('*');
                yield return new P.AwardItem { AwardType = (EnumRewardType)int.Parse(a[0]), CfgId = int.Parse(a[1]), AwardNum = int.Parse(a[2]) };
            }
        }

        /// <summary> 某功能类型的任务进度：到数即可领取 </summary>
        static void SetTaskProgress(Player p, int functionType, int progress)
        {
            foreach (string[] task in Csv("TaskCfg").Where(t => t[6] == functionType.ToString()))
                foreach (P.MsgTTaskMgr g in p.Tasks.Values)
                    foreach (P.MsgTTaskLink l in g.Items.Values.Where(l => l.eState == 0 && l.IDLink + l.ProgressTaskLink == int.Parse(task[0])))
                    {
                        l.ProgressTask = progress;
                        if (progress >= int.Parse(task[7])) l.eState = 1;
                    }
        }

        /// <summary> 章节进度：第一章与前一章全通的章节开放；开放章节里通关的关卡与当前关卡 </summary>
        static P.SChapterInfo ChapterInfo(Player p)
        {
            P.SChapterInfo r = new P.SChapterInfo();
            foreach (var byDiff in Csv("StageCfg").GroupBy(s => IsDiffStage(int.Parse(s[0]))))
            {
                bool open = true;
                foreach (var chapter in byDiff.GroupBy(s => int.Parse(s[1])).OrderBy(g => g.Key))
                {
                    P.ChapterInfo ci = new P.ChapterInfo { Id = chapter.Key, Open = open, Stage = -1 };
                    for (int lv = 0; lv < 5; lv++) ci.BonusRewarded[lv] = p.ChapterBonus.Contains((byDiff.Key ? "d" : "n") + chapter.Key + ":" + lv);
                    foreach (int id in chapter.Select(s => int.Parse(s[0])).OrderBy(i => i))
                    {
                        int stars;
                        bool cleared = p.StageStars.TryGetValue(id, out stars);
                        if (!open || (!cleared && ci.Stage != -1)) break;
                        if (!cleared) ci.Stage = id;
                        ci.Stages.Add(new P.ChapterStageInfo { Id = id, Rate = stars, FirstPass = cleared, Kill = p.StageWinsToday.ContainsKey(id) ? p.StageWinsToday[id] : 0 });
                    }
                    (byDiff.Key ? r.DifficultChapter : r.Info).Add(ci);
                    open = open && ci.Stage == -1;
                }
            }
            return r;
        }
    }
}
