// Stand-in for the game's servers: the game service (Service.aspx), answering each action in the JSON of the game's own ActionNNNN classes.
using System;
using System.Collections.Generic;
using System.Net;
using EVVONEX.Protocol;
using Newtonsoft.Json;

namespace Servers
{
    public class GameService : HttpServer
    {
        private const int RankingSize = 50;

        private ServerState m_State;
        private PushServer m_Push;

        public GameService(ServerState state, PushServer push)
        {
            m_State = state;
            m_Push = push;
        }

        protected override void Handle(HttpListenerContext context, string path, Dictionary<string, string> args)
        {
            if (path != "/Service.aspx")
            {
                Reply(context, 404, "text/plain", "not found");
                return;
            }
            int actionId;
            int uid;
            int.TryParse(Arg(args, "ActionId"), out actionId);
            int.TryParse(Arg(args, "Uid"), out uid);
            string json = Answer(actionId, uid, Arg(args, "Sid"), Arg(args, "arg"));
            Console.WriteLine("game {0} uid={1} -> {2}", actionId, uid, json.Length > 160 ? json.Substring(0, 160) + "..." : json);
            Reply(context, 200, "application/json", json);
        }

        /// <summary>
        /// writes "actionId json" to the push connection of uid; false when it has none
        /// </summary>
        public bool Push(int uid, int actionId, object content)
        {
            return m_Push.Push(uid, actionId, content);
        }

        /// <summary>
        /// the reply body to an action; an action not answered here gets "{}"
        /// </summary>
        public string Answer(int actionId, int uid, string sid, string arg)
        {
            lock (m_State.Lock)
            {
                Account account = m_State.FindSession(uid, sid);
                if (account != null)
                {
                    m_State.NewDay(account);
                }
                object rsp = null;
                switch (actionId)
                {
                    case 1004:
                        rsp = Login(Parse<Action1004.Action1004_RequestContent>(arg));
                        break;
                    case 1005:
                        rsp = CreateRole(account, Parse<Action1005.Action1005_RequestContent>(arg));
                        break;
                    case 1006:
                        Action1006.Action1006_ResponseContent rsp1006 = new Action1006.Action1006_ResponseContent();
                        rsp1006.userRole = account == null ? null : account.Role;
                        rsp = rsp1006;
                        break;
                    case 1007:
                        rsp = Rankings(account);
                        break;
                    case 1011:
                        Action1011.Action1011_ResponseContent rsp1011 = new Action1011.Action1011_ResponseContent();
                        rsp1011.MailList = new List<P_Mail>();
                        for (int i = 0; account != null && i < account.Mails.Count; i++)
                        {
                            rsp1011.MailList.Add(account.Mails[i].Title);
                        }
                        rsp = rsp1011;
                        break;
                    case 1012:
                        rsp = OperateMail(account, Parse<Action1012.Action1012_RequestContent>(arg));
                        break;
                    case 1013:
                        Action1013.Action1013_ResponseContent rsp1013 = new Action1013.Action1013_ResponseContent();
                        rsp1013.Notices = m_State.Seed.Notices;
                        rsp = rsp1013;
                        break;
                    case 1014:
                        Action1014.Action1014_ResponseContent rsp1014 = new Action1014.Action1014_ResponseContent();
                        Account target = m_State.FindByUserId(Parse<Action1014.Action1014_RequestContent>(arg).UserId);
                        if (account != null && target != null)
                        {
                            m_State.NewDay(target);
                            rsp1014.RoleInfo = target.Role;
                        }
                        rsp = rsp1014;
                        break;
                    case 1015:
                        Action1015.Action1015_ResponseContent rsp1015 = new Action1015.Action1015_ResponseContent();
                        rsp1015.ItemBuffs = account == null ? new List<ItemBuff>() : account.Items;
                        rsp = rsp1015;
                        break;
                    case 1020:
                        Action1020.Action1020_ResponseContent rsp1020 = new Action1020.Action1020_ResponseContent();
                        if (account != null && account.Role != null)
                        {
                            account.Role.Location = Parse<Action1020.Action1020_RequestContent>(arg).Location;
                        }
                        else
                        {
                            rsp1020.Result = 1;
                        }
                        rsp = rsp1020;
                        break;
                    case 1026:
                        rsp = Welfare(account, Parse<Action1026.Action1026_RequestContent>(arg));
                        break;
                }
                return rsp == null ? "{}" : JsonConvert.SerializeObject(rsp);
            }
        }

        private static T Parse<T>(string arg) where T : new()
        {
            T request = string.IsNullOrEmpty(arg) ? default(T) : JsonConvert.DeserializeObject<T>(arg);
            return request == null ? new T() : request;
        }

        /// <summary>
        /// pid is the PassportId and token the one the account server gave at the last login
        /// </summary>
        private Action1004.Action1004_ResponseContent Login(Action1004.Action1004_RequestContent req)
        {
            Action1004.Action1004_ResponseContent rsp = new Action1004.Action1004_ResponseContent();
            Account account = m_State.FindByPassport(req.pid);
            if (account == null || string.IsNullOrEmpty(account.Token) || account.Token != req.token)
            {
                return rsp;
            }
            m_State.NewDay(account);
            account.Sid = Guid.NewGuid().ToString("N");
            rsp.ret = true;
            rsp.sid = account.Sid;
            rsp.uid = account.UserId;
            rsp.RoleInfo = account.Role != null ? account.Role : new UserRole();
            rsp.IP = "127.0.0.1";
            return rsp;
        }

        private Action1005.Action1005_ResponseContent CreateRole(Account account, Action1005.Action1005_RequestContent req)
        {
            Action1005.Action1005_ResponseContent rsp = new Action1005.Action1005_ResponseContent();
            if (account == null)
            {
                return rsp;
            }
            rsp.sid = account.Sid;
            rsp.uid = account.UserId;
            rsp.RoleInfo = account.Role;
            string name = req.name == null ? string.Empty : req.name.Trim();
            if (account.Role != null || name.Length == 0 || m_State.FindRoleByName(name) != null)
            {
                return rsp;
            }
            UserRole role = new UserRole();
            role.UserId = account.UserId;
            role.RoleName = name;
            role.Sex = req.sex;
            role.KTID = req.KTID;
            role.LvNum = 1;
            role.Coin = m_State.Seed.StartCoin;
            role.Diamonds = m_State.Seed.StartDiamonds;
            account.Role = role;
            rsp.ret = true;
            rsp.RoleInfo = role;
            return rsp;
        }

        private Action1007.Action1007_ResponseContent Rankings(Account account)
        {
            Action1007.Action1007_ResponseContent rsp = new Action1007.Action1007_ResponseContent();
            List<UserRole> roles = new List<UserRole>();
            foreach (Account a in m_State.Accounts)
            {
                if (a.Role != null)
                {
                    m_State.NewDay(a);
                    roles.Add(a.Role);
                }
            }
            rsp.ScoreRanking_Day = Ranking(roles, delegate (UserRole r) { return r.Score_Day; });
            rsp.ScoreRanking_Week = Ranking(roles, delegate (UserRole r) { return r.Score_Week; });
            rsp.ScoreRanking_All = Ranking(roles, delegate (UserRole r) { return r.Length_History; });
            rsp.KillRanking_Day = Ranking(roles, delegate (UserRole r) { return r.Kill_Day; });
            rsp.KillRanking_Week = Ranking(roles, delegate (UserRole r) { return r.Kill_Week; });
            rsp.KillRanking_All = Ranking(roles, delegate (UserRole r) { return r.Total_Kill; });
            // a role keeps no daily or weekly champion count
            rsp.ChampionRanking_Day = Ranking(roles, delegate (UserRole r) { return r.Total_FristTimes; });
            rsp.ChampionRanking_Week = rsp.ChampionRanking_Day;
            rsp.ChampionRanking_All = rsp.ChampionRanking_Day;
            rsp.QzScoreRanking_Day = Ranking(roles, delegate (UserRole r) { return r.QzScore; });
            rsp.QzScoreRanking_Week = rsp.QzScoreRanking_Day;
            rsp.QzScoreRanking_All = rsp.QzScoreRanking_Day;
            rsp.Charm_All = Ranking(roles, delegate (UserRole r) { return r.Charm; });
            rsp.Charm_Day = rsp.Charm_All;
            rsp.Charm_Week = rsp.Charm_All;
            rsp.MatchScore_All = Ranking(roles, delegate (UserRole r) { return r.MatchScore; });
            rsp.MatchScore_Day = rsp.MatchScore_All;
            rsp.MatchScore_Week = rsp.MatchScore_All;
            rsp.RoleInfo = account == null ? null : account.Role;
            return rsp;
        }

        /// <summary>
        /// the first RankingSize roles by value, highest first
        /// </summary>
        private List<P_UserScore> Ranking(List<UserRole> roles, Func<UserRole, int> value)
        {
            List<UserRole> sorted = new List<UserRole>(roles);
            sorted.Sort(delegate (UserRole x, UserRole y)
            {
                int order = value(y).CompareTo(value(x));
                return order != 0 ? order : x.UserId.CompareTo(y.UserId);
            });
            List<P_UserScore> list = new List<P_UserScore>();
            for (int i = 0; i < sorted.Count && i < RankingSize; i++)
            {
                UserRole role = sorted[i];
                P_UserScore score = new P_UserScore();
                score.Name = role.RoleName;
                score.UserId = role.UserId;
                score.Sex = role.Sex;
                score.OnlineState = m_Push.IsOnline(role.UserId) ? 1 : 0;
                score.Score_Val = value(role);
                score.Score_Day = role.Score_Day;
                score.Score_Week = role.Score_Week;
                score.Score_History = role.Length_History;
                score.KillCounter_Day = role.Kill_Day;
                score.KillCounter_Week = role.Kill_Week;
                score.KillCounter = role.Total_Kill;
                score.KilledCounter = role.Total_Killed;
                score.ChampionTimes = role.Total_FristTimes;
                score.QzScore = role.QzScore;
                score.KTID = role.KTID;
                score.HeadImg = role.HeadImg;
                score.HeadImgIndex = role.HeadImgIndex;
                list.Add(score);
            }
            return list;
        }

        /// <summary>
        /// ActionType 0 reads a mail, 1 takes what it holds and removes it; Result 0 is done
        /// </summary>
        private Action1012.Action1012_ResponseContent OperateMail(Account account, Action1012.Action1012_RequestContent req)
        {
            Action1012.Action1012_ResponseContent rsp = new Action1012.Action1012_ResponseContent();
            rsp.ActionType = req.ActionType;
            rsp.MailId = req.MailId;
            Mail mail = account == null ? null : account.Mails.Find(m => m.Title.MailId == req.MailId);
            if (mail == null || (req.ActionType != 0 && account.Role == null))
            {
                rsp.Result = 1;
                return rsp;
            }
            mail.Title.IsReaded = true;
            if (req.ActionType != 0)
            {
                account.Role.Coin += mail.Content.Coin;
                account.Role.Diamonds += mail.Content.Diamond;
                for (int i = 0; i < mail.Items.Count; i++)
                {
                    m_State.AddItem(account, mail.Items[i]);
                }
                mail.Title.IsReceived = true;
                account.Mails.Remove(mail);
            }
            rsp.MailTitle = mail.Title;
            rsp.MailContent = mail.Content;
            return rsp;
        }

        /// <summary>
        /// type 0 sign-in, 1 prayer, 2 a target done (target is its bit), 3 the share award
        /// </summary>
        private Action1026.Action1026_ResponseContent Welfare(Account account, Action1026.Action1026_RequestContent req)
        {
            Action1026.Action1026_ResponseContent rsp = new Action1026.Action1026_ResponseContent();
            rsp.type = req.type;
            if (account == null || account.Role == null)
            {
                rsp.err = "请先登录";
                return rsp;
            }
            UserRole role = account.Role;
            int coin = 0;
            int diamond = 0;
            string err = null;
            if (req.type == 0)
            {
                if (role.SignLock)
                {
                    err = "今日已签到，明日再来吧";
                }
                else
                {
                    int day = role.Sign % UserSign.SignRewards.GetLength(0);
                    if (UserSign.SignRewards[day, 0] == (int)SignRewardType.Coin)
                    {
                        coin = UserSign.SignRewards[day, 1];
                    }
                    else
                    {
                        diamond = UserSign.SignRewards[day, 1];
                    }
                    role.Sign++;
                    role.SignLock = true;
                }
            }
            else if (req.type == 1)
            {
                List<SeedReward> rewards = m_State.Seed.QifuRewards;
                if (role.LotterySign >= UserQifu.DaliyCountMax)
                {
                    err = "今日祈福次数已用完";
                }
                else if ((DateTime.Now - role.LotterySignTime).TotalHours < 1)
                {
                    err = "祈福冷却中";
                }
                else
                {
                    if (rewards.Count > 0)
                    {
                        coin = rewards[role.LotterySign % rewards.Count].Coin;
                        diamond = rewards[role.LotterySign % rewards.Count].Diamond;
                    }
                    role.LotterySign++;
                    role.LotterySignTime = DateTime.Now;
                }
            }
            else if (req.type == 2)
            {
                int index = TargetIndex(req.target);
                if (index < 0)
                {
                    err = "目标不存在";
                }
                else if ((role.TargetSign & req.target) != 0)
                {
                    err = "目标已完成";
                }
                else
                {
                    role.TargetSign |= req.target;
                    diamond = Number(TargetMgr.TargetArray[index, 1]);
                }
            }
            else if (req.type == 3)
            {
                coin = m_State.Seed.ShareReward.Coin;
                diamond = m_State.Seed.ShareReward.Diamond;
                role.ShareAwardNum++;
            }
            else
            {
                err = "未知的类型";
            }
            role.Coin += coin;
            role.Diamonds += diamond;
            rsp.ret = err == null;
            rsp.err = err;
            rsp.addcoin = coin;
            rsp.adddiamond = diamond;
            rsp.coin = role.Coin;
            rsp.diamond = role.Diamonds;
            rsp.index = role.Sign;
            rsp.Sign = role.Sign;
            rsp.SignLock = role.SignLock;
            rsp.LotterySign = role.LotterySign;
            rsp.LotterySignTime = role.LotterySignTime;
            rsp.TargetSign = role.TargetSign;
            rsp.ShareAwardNum = role.ShareAwardNum;
            return rsp;
        }

        /// <summary>
        /// the row of TargetMgr.TargetArray for a target bit (TARGET1 = 2), or -1
        /// </summary>
        private static int TargetIndex(int target)
        {
            for (int i = 0; i < TargetMgr.TargetArray.GetLength(0); i++)
            {
                if (target == 2 << i)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// the number in a reward text such as "奖励2钻石"
        /// </summary>
        private static int Number(string text)
        {
            int value = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] >= '0' && text[i] <= '9')
                {
                    value = value * 10 + (text[i] - '0');
                }
            }
            return value;
        }
    }
}
