// Stand-in for the game's servers: the game service (Service.aspx), answering each action in the JSON of the game's own ActionNNNN classes, and the picture store (/upload/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EVVONEX.Protocol;
using Newtonsoft.Json;

namespace Servers
{
    public class GameService : HttpServer
    {
        private const int RankingSize = 50;
        /// <summary>
        /// the album of UIRoleInfo holds five photos
        /// </summary>
        private const int MaxPhotos = 5;
        private const string UploadPath = "/upload/";

        private ServerState m_State;
        private PushServer m_Push;
        private RoomServer m_Room;
        private ServerSettings m_Settings;
        private RoomManager m_Manager;

        public GameService(ServerState state, PushServer push, RoomServer room, ServerSettings settings)
        {
            m_State = state;
            m_Push = push;
            m_Room = room;
            m_Settings = settings;
            m_Manager = new RoomManager(settings);
        }

        public RoomManager Manager { get { return m_Manager; } }

        protected override bool FormBody(string path)
        {
            return !path.StartsWith(UploadPath);
        }

        protected override void Handle(HttpListenerContext context, string path, Dictionary<string, string> args)
        {
            if (path.StartsWith(UploadPath))
            {
                Picture(context, path.Substring(UploadPath.Length));
                return;
            }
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
        /// POST /upload/name keeps the body as the picture name (Tools.UploadPicture), GET gives it back
        /// </summary>
        private void Picture(HttpListenerContext context, string name)
        {
            byte[] data = null;
            if (context.Request.HttpMethod == "POST")
            {
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                data = body.ToArray();
                if (name.Length == 0 || name.IndexOf('/') >= 0 || data.Length == 0)
                {
                    Reply(context, 400, "text/plain", "bad picture");
                    return;
                }
                lock (m_State.Lock)
                {
                    m_State.Pictures[name] = data;
                }
                Console.WriteLine("game upload {0} {1} bytes", name, data.Length);
                Reply(context, 200, "text/plain", "OK");
                return;
            }
            lock (m_State.Lock)
            {
                m_State.Pictures.TryGetValue(name, out data);
            }
            if (data == null)
            {
                Reply(context, 404, "text/plain", "not found");
            }
            else
            {
                Reply(context, 200, "image/jpeg", data);
            }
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
                    case 1008:
                        rsp = SetBaseInfo(account, Parse<Action1008.Action1008_RequestContent>(arg));
                        break;
                    case 1009:
                        rsp = SendGift(account, Parse<Action1009.Action1009_RequestContent>(arg));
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
                        rsp1015.ItemBuffs = new List<ItemBuff>();
                        if (account != null)
                        {
                            ItemBuff inUse = account.Items.Find(b => b.IsInUse && b.ItemType == (int)ItemType.Skin);
                            if (inUse == null || inUse.EndTime <= DateTime.Now)
                            {
                                m_State.UseSkin(account, null);
                            }
                            rsp1015.ItemBuffs = account.Items;
                        }
                        rsp = rsp1015;
                        break;
                    case 1016:
                        rsp = UseItem(account, Parse<Action1016.Action1016_RequestContent>(arg));
                        break;
                    case 1017:
                        rsp = BuyItem(account, Parse<Action1017.Action1017_RequestContent>(arg));
                        break;
                    case 1018:
                        rsp = Social(account, Parse<Action1018.Action1018_RequestContent>(arg).UserId);
                        break;
                    case 1019:
                        rsp = Follow(account, Parse<Action1019.Action1019_RequestContent>(arg));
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
                    case 1021:
                        rsp = SetPhoto(account, Parse<Action1021.Action1021_RequestContent>(arg));
                        break;
                    case 1022:
                        rsp = SetHeadImg(account, Parse<Action1022.Action1022_RequestContent>(arg));
                        break;
                    case 1024:
                        Action1024.Action1024_ResponseContent rsp1024 = new Action1024.Action1024_ResponseContent();
                        // nothing records who killed whom yet
                        rsp1024.EnemyList = new List<P_Enemy>();
                        rsp = rsp1024;
                        break;
                    // a team message's reply runs the sender's own push handler, which takes null as nothing to do
                    case 1203:
                        Invite(account, Parse<Action1203.Action1203_RequestContent>(arg));
                        return "null";
                    case 1204:
                        JoinOrLeave(account, Parse<Action1204.Action1204_RequestContent>(arg));
                        return "null";
                    case 1205:
                        SyncTeam(account, Parse<Action1205.Action1205_RequestContent>(arg));
                        return "null";
                    case 1206:
                        Account player = m_State.FindByUserId(Parse<Action1206.Action1206_RequestContent>(arg).userid);
                        if (player != null && player.Role != null)
                        {
                            Action1206.Action1206_ResponseContent rsp1206 = new Action1206.Action1206_ResponseContent();
                            rsp1206.userid = player.UserId;
                            rsp1206.sex = player.Role.Sex;
                            rsp1206.name = player.Role.RoleName;
                            rsp1206.icon = player.Role.HeadImg;
                            rsp1206.iconIndex = player.Role.HeadImgIndex;
                            rsp1206.matchScore = player.Role.MatchScore;
                            rsp = rsp1206;
                        }
                        break;
                    case 1207:
                        rsp = StartTeam(account, Parse<Action1207.Action1207_RequestContent>(arg));
                        break;
                    case 1208:
                        JoinResult(account, Parse<Action1208.Action1208_RequestContent>(arg));
                        return "null";
                    case 1209:
                        Disband(account, Parse<Action1209.Action1209_RequestContent>(arg));
                        return "null";
                    case 1210:
                        rsp = TeamSelection(account, Parse<Action1210.Action1210_RequestContent>(arg).type);
                        break;
                    case 1026:
                        rsp = Welfare(account, Parse<Action1026.Action1026_RequestContent>(arg));
                        break;
                    case 1101:
                        rsp = EnterRoom(account, Parse<Action1101.Action1101_RequestContent>(arg));
                        break;
                    case 1103:
                        rsp = RoomView(Parse<Action1103.Action1103_RequestContent>(arg).type);
                        break;
                    case 1104:
                        rsp = PlayerRoom(account, Parse<Action1104.Action1104_RequestContent>(arg).userid);
                        break;
                    case 2100:
                    case 2101:
                        rsp = m_Manager.Answer(actionId, arg);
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
            role.GeneralizeAddr = m_Settings.InviteUrl(account.UserId);
            account.Role = role;
            rsp.ret = true;
            rsp.RoleInfo = role;
            return rsp;
        }

        /// <summary>
        /// op_type 0 rename (a name no other role holds), 1 sex (1 male, 2 female), 2 signature
        /// </summary>
        private Action1008.Action1008_ResponseContent SetBaseInfo(Account account, Action1008.Action1008_RequestContent req)
        {
            Action1008.Action1008_ResponseContent rsp = new Action1008.Action1008_ResponseContent();
            if (account == null || account.Role == null)
            {
                rsp.err = "请先登录";
                return rsp;
            }
            UserRole role = account.Role;
            string name = req.name == null ? string.Empty : req.name.Trim();
            Account holder = m_State.FindRoleByName(name);
            string err = null;
            if (req.op_type == 0 && name.Length == 0)
            {
                err = "名字不能为空";
            }
            else if (req.op_type == 0 && holder != null && holder != account)
            {
                err = "该名字已被使用";
            }
            else if (req.op_type == 0)
            {
                role.RoleName = name;
            }
            else if (req.op_type == 1 && (req.sex == 1 || req.sex == 2))
            {
                role.Sex = req.sex;
            }
            else if (req.op_type == 2)
            {
                role.Describe = req.describe;
            }
            else
            {
                err = "修改失败";
            }
            rsp.ret = err == null;
            rsp.err = err;
            rsp.RoleInfo = role;
            return rsp;
        }

        /// <summary>
        /// ret 0 sent, 1 too few of the gift, 2 no such gift (not a flower the sender holds), 3 no such target;
        /// num is what the sender has left and Charm the target's charm
        /// </summary>
        private Action1009.Action1009_ResponseContent SendGift(Account account, Action1009.Action1009_RequestContent req)
        {
            Action1009.Action1009_ResponseContent rsp = new Action1009.Action1009_ResponseContent();
            rsp.GiftId = req.GiftId;
            rsp.toid = req.ToId;
            Account target = m_State.FindByUserId(req.ToId);
            ItemBuff gift = account == null ? null : account.Items.Find(b => b.ItemId == req.GiftId);
            if (account == null || account.Role == null || target == null || target.Role == null || target == account)
            {
                rsp.ret = 3;
            }
            else if (gift == null || gift.ItemType != (int)ItemType.Flower)
            {
                rsp.ret = 2;
            }
            else if (req.num <= 0 || gift.ItemCount < req.num)
            {
                rsp.ret = 1;
            }
            else
            {
                gift.ItemCount -= req.num;
                target.Role.Charm += req.num;
            }
            rsp.num = gift == null ? 0 : gift.ItemCount;
            rsp.Charm = target == null || target.Role == null ? 0 : target.Role.Charm;
            return rsp;
        }

        /// <summary>
        /// Count of a skin or prop the mall sells (way 2) at money each, in coins (moneytype 1) or diamonds (2); a skin lasts
        /// validTime hours a count (from its end when still held) unless canForever, a prop for good. Result 0 bought,
        /// 1 no such item on sale, 2 too few coins, 3 no role, 4 too few diamonds, 5 more than may be held (a skin held for
        /// good, over numMax of a prop)
        /// </summary>
        private Action1017.Action1017_ResponseContent BuyItem(Account account, Action1017.Action1017_RequestContent req)
        {
            Action1017.Action1017_ResponseContent rsp = new Action1017.Action1017_ResponseContent();
            rsp.ItemId = req.ItemId;
            UserRole role = account == null ? null : account.Role;
            DataProps prop = DataCache.GetPropsById(req.ItemId);
            bool skin = prop != null && prop.type == (int)ItemType.Skin;
            ItemBuff own = account == null ? null : account.Items.Find(b => b.ItemId == req.ItemId);
            bool held = own != null && (!skin || own.EndTime > DateTime.Now);
            long cost = prop == null ? 0 : (long)prop.money * req.Count;
            if (role == null)
            {
                rsp.Result = 3;
            }
            else if (prop == null || prop.way != 2 || (!skin && prop.type != (int)ItemType.Flower)
                || (prop.moneytype != 1 && prop.moneytype != 2) || req.Count <= 0)
            {
                rsp.Result = 1;
            }
            else if (held && (skin ? own.EndTime == DateTime.MaxValue : own.ItemCount + req.Count > prop.numMax))
            {
                rsp.Result = 5;
            }
            else if (prop.moneytype == 1 && role.Coin < cost)
            {
                rsp.Result = 2;
            }
            else if (prop.moneytype == 2 && role.Diamonds < cost)
            {
                rsp.Result = 4;
            }
            else
            {
                if (prop.moneytype == 1)
                {
                    role.Coin -= (int)cost;
                }
                else
                {
                    role.Diamonds -= (int)cost;
                }
                if (own == null)
                {
                    own = new ItemBuff();
                    own.UserId = account.UserId;
                    own.ItemId = prop.id;
                    own.ItemType = prop.type;
                    account.Items.Add(own);
                }
                own.ItemCount = skin ? 1 : own.ItemCount + req.Count;
                own.EndTime = !skin || prop.canForever ? DateTime.MaxValue : (held ? own.EndTime : DateTime.Now).AddHours(prop.validTime * req.Count);
                rsp.ItemBuff = own;
            }
            rsp.Coin = role == null ? 0 : role.Coin;
            rsp.Diamonds = role == null ? 0 : role.Diamonds;
            return rsp;
        }

        /// <summary>
        /// puts a skin held in use; Result 0 done, 1 no such skin held, 2 it has run out, -1 no role
        /// </summary>
        private Action1016.Action1016_ResponseContent UseItem(Account account, Action1016.Action1016_RequestContent req)
        {
            Action1016.Action1016_ResponseContent rsp = new Action1016.Action1016_ResponseContent();
            rsp.ItemId = req.ItemId;
            DataProps prop = DataCache.GetPropsById(req.ItemId);
            ItemBuff own = account == null ? null : account.Items.Find(b => b.ItemId == req.ItemId);
            if (account == null || account.Role == null)
            {
                rsp.Result = -1;
            }
            else if (prop == null || prop.type != (int)ItemType.Skin || own == null)
            {
                rsp.Result = 1;
            }
            else if (own.EndTime <= DateTime.Now)
            {
                rsp.Result = 2;
            }
            else
            {
                rsp.ItemBuff = m_State.UseSkin(account, own);
            }
            return rsp;
        }

        /// <summary>
        /// MyFans are the roles userId follows, FansMe the roles following userId (as UserSocial.SyncSocial reads them)
        /// </summary>
        private Action1018.Action1018_ResponseContent Social(Account account, int userId)
        {
            Action1018.Action1018_ResponseContent rsp = new Action1018.Action1018_ResponseContent();
            rsp.EnemyList = new List<P_Enemy>();
            Account target = m_State.FindByUserId(userId);
            if (account == null || target == null || target.Role == null)
            {
                return rsp;
            }
            rsp.FansList = new P_FansList();
            rsp.FansList.UserId = userId;
            rsp.FansList.MyFans = new List<P_FansInfo>();
            rsp.FansList.FansMe = new List<P_FansInfo>();
            for (int i = 0; i < target.Follows.Count; i++)
            {
                Account followed = m_State.FindByUserId(target.Follows[i]);
                if (followed != null && followed.Role != null)
                {
                    rsp.FansList.MyFans.Add(FansInfo(followed.Role));
                }
            }
            foreach (Account fan in m_State.Accounts)
            {
                if (fan.Role != null && fan.Follows.Contains(userId))
                {
                    rsp.FansList.FansMe.Add(FansInfo(fan.Role));
                }
            }
            foreach (KeyValuePair<int, int> killer in target.Enemies)
            {
                Account enemy = m_State.FindByUserId(killer.Key);
                if (enemy != null && enemy.Role != null)
                {
                    P_FansInfo info = FansInfo(enemy.Role);
                    P_Enemy item = new P_Enemy();
                    item.Id = info.FansId;
                    item.RoleName = info.RoleName;
                    item.Sex = info.Sex;
                    item.OnlineState = info.OnlineState;
                    item.Lvl = info.Lvl;
                    item.HeadImg = info.HeadImg;
                    item.HeadImgIndex = info.HeadImgIndex;
                    item.KillCount = killer.Value;
                    rsp.EnemyList.Add(item);
                }
            }
            return rsp;
        }

        private P_FansInfo FansInfo(UserRole role)
        {
            P_FansInfo info = new P_FansInfo();
            info.FansId = role.UserId;
            info.RoleName = role.RoleName;
            info.Sex = role.Sex;
            info.OnlineState = InGame(role.UserId) ? 2 : m_Push.IsOnline(role.UserId) ? 1 : 0;
            info.Lvl = role.LvNum;
            info.HeadImg = role.HeadImg;
            info.HeadImgIndex = role.HeadImgIndex;
            return info;
        }

        /// <summary>
        /// ActionType 0 follows every user of the list, 1 unfollows them; Result 0 done, 1 a user has no role, 2 failed
        /// </summary>
        private Action1019.Action1019_ResponseContent Follow(Account account, Action1019.Action1019_RequestContent req)
        {
            Action1019.Action1019_ResponseContent rsp = new Action1019.Action1019_ResponseContent();
            rsp.ActionType = req.ActionType;
            rsp.UserId = req.UserId;
            List<int> ids = req.UserId == null ? new List<int>() : req.UserId;
            if (account == null || account.Role == null || ids.Count == 0 || (req.ActionType != 0 && req.ActionType != 1))
            {
                rsp.Result = 2;
                return rsp;
            }
            for (int i = 0; req.ActionType == 0 && i < ids.Count; i++)
            {
                Account target = m_State.FindByUserId(ids[i]);
                if (target == null || target.Role == null)
                {
                    rsp.Result = 1;
                    return rsp;
                }
                if (target == account)
                {
                    rsp.Result = 2;
                    return rsp;
                }
            }
            for (int i = 0; i < ids.Count; i++)
            {
                account.Follows.Remove(ids[i]);
                if (req.ActionType == 0)
                {
                    account.Follows.Add(ids[i]);
                }
            }
            return rsp;
        }

        /// <summary>
        /// ActionType 0 adds a picture uploaded here, 1 deletes one; Result 0 done, 1 album full, 2 failed,
        /// 3 no such photo, 4 not a picture of this store
        /// </summary>
        private Action1021.Action1021_ResponseContent SetPhoto(Account account, Action1021.Action1021_RequestContent req)
        {
            Action1021.Action1021_ResponseContent rsp = new Action1021.Action1021_ResponseContent();
            rsp.ActionType = req.ActionType;
            string addr = req.ImgAddr == null ? string.Empty : req.ImgAddr;
            UserRole role = account == null ? null : account.Role;
            if (role == null || addr.Length == 0 || (req.ActionType != 0 && req.ActionType != 1))
            {
                rsp.Result = 2;
                return rsp;
            }
            if (role.Photos == null)
            {
                role.Photos = new List<Photo>();
            }
            Photo photo = role.Photos.Find(p => p.Addr == addr);
            int at = addr.LastIndexOf(UploadPath);
            if (req.ActionType == 1)
            {
                if (photo == null)
                {
                    rsp.Result = 3;
                    return rsp;
                }
                role.Photos.Remove(photo);
                if (role.HeadImgIndex < 0 && role.HeadImg == addr)
                {
                    role.HeadImgIndex = 0;
                    role.HeadImg = null;
                }
            }
            else if (photo != null)
            {
                rsp.Result = 2;
            }
            else if (role.Photos.Count >= MaxPhotos)
            {
                rsp.Result = 1;
            }
            else if (at < 0 || !m_State.Pictures.ContainsKey(addr.Substring(at + UploadPath.Length)))
            {
                rsp.Result = 4;
            }
            else
            {
                photo = new Photo();
                photo.Addr = addr;
                role.Photos.Add(photo);
            }
            return rsp;
        }

        /// <summary>
        /// ImgIndex 0..5 one of RoleHeadImgMgr's own heads, -1 the photo at ImgAddr; Result 0 done, 1 no role, 2 no such head
        /// </summary>
        private Action1022.Action1022_ResponseContent SetHeadImg(Account account, Action1022.Action1022_RequestContent req)
        {
            Action1022.Action1022_ResponseContent rsp = new Action1022.Action1022_ResponseContent();
            UserRole role = account == null ? null : account.Role;
            Photo photo = role == null || role.Photos == null ? null : role.Photos.Find(p => p.Addr == req.ImgAddr);
            if (role == null)
            {
                rsp.Result = 1;
            }
            else if (req.ImgIndex < -1 || req.ImgIndex >= RoleHeadImgMgr.LocalHeadImgCount || (req.ImgIndex == -1 && photo == null))
            {
                rsp.Result = 2;
            }
            else
            {
                role.HeadImgIndex = req.ImgIndex;
                role.HeadImg = req.ImgAddr;
            }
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
            if (account != null && account.Role != null)
            {
                account.Role.MatchScoreRanking = rsp.MatchScore_All.FindIndex(s => s.UserId == account.UserId) + 1;
            }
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
        /// the room server's address for a room of the type asked (1 endless, 2 timed, 3 props, 4 flag); the props room
        /// wants Global.PropRoomEnterLevel
        /// </summary>
        private Action1101.Action1101_ResponseContent EnterRoom(Account account, Action1101.Action1101_RequestContent req)
        {
            Action1101.Action1101_ResponseContent rsp = new Action1101.Action1101_ResponseContent();
            if (account != null && account.Role != null && req.type == 3 && account.Role.LvNum < Global.PropRoomEnterLevel)
            {
                rsp.Result = 1;
                rsp.lvLimit = Global.PropRoomEnterLevel;
                return rsp;
            }
            if (account != null)
            {
                m_Room.Expect(account.UserId, req.type);
            }
            rsp.Addr = string.Format("{0}:{1}", m_Settings.Host, m_Room.Port(req.type));
            return rsp;
        }

        /// <summary>
        /// type 0: the players in matches, type 1: the rooms with players, from the room server
        /// </summary>
        private Action1103.Action1103_ResponseContent RoomView(int type)
        {
            Action1103.Action1103_ResponseContent rsp = new Action1103.Action1103_ResponseContent();
            rsp.type = type;
            rsp.playerList = new List<WatchUser>();
            rsp.roomList = new List<P_RoomInfo>();
            Dictionary<int, P_RoomInfo> rooms = new Dictionary<int, P_RoomInfo>();
            foreach (RoomServer.Seat seat in m_Room.Seats())
            {
                P_RoomInfo room;
                if (!rooms.TryGetValue(seat.RoomType, out room))
                {
                    room = new P_RoomInfo();
                    room.Ip = m_Settings.Host;
                    room.Port = m_Room.Port(seat.RoomType);
                    room.RoomId = seat.RoomType;
                    room.ServerNo = seat.RoomType.ToString();
                    room.type = seat.RoomType;
                    room.RoomWatherMaxCount = 50;
                    rooms[seat.RoomType] = room;
                    rsp.roomList.Add(room);
                }
                if (seat.Watcher)
                {
                    room.RoomOnlineWather++;
                    continue;
                }
                room.RoomOnlineCount++;
                Account account = m_State.FindByUserId(seat.UserId);
                if (account == null || account.Role == null)
                {
                    continue;
                }
                WatchUser user = new WatchUser();
                user.userid = seat.UserId;
                user.sex = account.Role.Sex;
                user.name = account.Role.RoleName;
                user.icon = account.Role.HeadImg;
                user.iconIndex = account.Role.HeadImgIndex;
                user.matchScore = account.Role.MatchScore;
                user.LvNum = account.Role.LvNum;
                user.roomType = seat.RoomType;
                user.watchNum = seat.Watchers;
                rsp.playerList.Add(user);
            }
            return rsp;
        }

        /// <summary>
        /// type 0 the friends (followed and following back), 1 the other players online; each a role
        /// </summary>
        private Action1210.Action1210_ResponseContent TeamSelection(Account account, int type)
        {
            Action1210.Action1210_ResponseContent rsp = new Action1210.Action1210_ResponseContent();
            rsp.type = type;
            rsp.list = new List<SimpleUser>();
            if (account == null || account.Role == null)
            {
                return rsp;
            }
            List<int> ids = type == 0 ? account.Follows : m_Push.Online();
            for (int i = 0; i < ids.Count; i++)
            {
                Account other = m_State.FindByUserId(ids[i]);
                if (other == null || other == account || other.Role == null || (type == 0 && !other.Follows.Contains(account.UserId)))
                {
                    continue;
                }
                SimpleUser user = new SimpleUser();
                user.userid = other.UserId;
                user.sex = other.Role.Sex;
                user.name = other.Role.RoleName;
                user.icon = other.Role.HeadImg;
                user.iconIndex = other.Role.HeadImgIndex;
                user.matchScore = other.Role.MatchScore;
                user.LvNum = other.Role.LvNum;
                rsp.list.Add(user);
            }
            return rsp;
        }

        /// <summary>
        /// the room server's address when userId plays in a room (the asker, joining, is sent to that room), else the error
        /// </summary>
        private Action1104.Action1104_ResponseContent PlayerRoom(Account account, int userId)
        {
            Action1104.Action1104_ResponseContent rsp = new Action1104.Action1104_ResponseContent();
            rsp.userid = userId;
            foreach (RoomServer.Seat seat in m_Room.Seats())
            {
                if (seat.UserId == userId && !seat.Watcher)
                {
                    rsp.ret = true;
                    rsp.addr = string.Format("{0}:{1}", m_Settings.Host, m_Room.Port(seat.RoomType));
                    if (account != null)
                    {
                        m_Room.Expect(account.UserId, seat.RoomType);
                    }
                    return rsp;
                }
            }
            rsp.err = "该玩家不在游戏中";
            return rsp;
        }

        private bool InGame(int userId)
        {
            foreach (RoomServer.Seat seat in m_Room.Seats())
            {
                if (seat.UserId == userId && !seat.Watcher)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// the team of guid and teamid whose host is account, or null
        /// </summary>
        private Team HostedTeam(Account account, string guid, int teamid)
        {
            Team team;
            if (account == null || account.UserId != teamid || !m_State.Teams.TryGetValue(teamid, out team) || team.Guid != guid)
            {
                return null;
            }
            return team;
        }

        /// <summary>
        /// the host invites toid: its team is kept (a new guid starts a new team) and the invite pushed to toid
        /// </summary>
        private void Invite(Account account, Action1203.Action1203_RequestContent req)
        {
            Account target = m_State.FindByUserId(req.toid);
            if (account == null || account.UserId != req.teamid || string.IsNullOrEmpty(req.guid) || target == null || target.Role == null)
            {
                return;
            }
            Team team = HostedTeam(account, req.guid, req.teamid);
            if (team == null)
            {
                team = NewTeam(account, req.guid);
                m_State.Teams[req.teamid] = team;
            }
            if (!team.Invited.Contains(req.toid))
            {
                team.Invited.Add(req.toid);
            }
            m_Push.Push(req.toid, 1203, req);
        }

        /// <summary>
        /// an invited player joins, or a member leaves: pushed to the host, whose client decides; joining a team
        /// that is gone is answered at once
        /// </summary>
        private void JoinOrLeave(Account account, Action1204.Action1204_RequestContent req)
        {
            Team team;
            if (account == null || account.UserId != req.userid)
            {
                return;
            }
            if (!m_State.Teams.TryGetValue(req.teamid, out team) || team.Guid != req.guid)
            {
                if (req.join)
                {
                    Action1208.Action1208_RequestContent fail = new Action1208.Action1208_RequestContent();
                    fail.guid = req.guid;
                    fail.teamid = req.teamid;
                    fail.toid = req.userid;
                    fail.err = "队伍不存在";
                    m_Push.Push(req.userid, 1208, fail);
                }
                return;
            }
            if (req.join && !team.Invited.Remove(req.userid))
            {
                return;
            }
            m_Push.Push(team.TeamId, 1204, req);
        }

        /// <summary>
        /// the host's roster, kept and pushed to the other members
        /// </summary>
        private void SyncTeam(Account account, Action1205.Action1205_RequestContent req)
        {
            Team team = HostedTeam(account, req.guid, req.teamid);
            if (team == null || req.teamPlayers == null)
            {
                return;
            }
            for (int i = 0; i < team.Players.Length; i++)
            {
                team.Players[i] = i < req.teamPlayers.Length ? req.teamPlayers[i] : 0;
            }
            PushToMembers(team, 1205, req);
        }

        /// <summary>
        /// the host's answer to a join, pushed to the player who asked
        /// </summary>
        private void JoinResult(Account account, Action1208.Action1208_RequestContent req)
        {
            if (HostedTeam(account, req.guid, req.teamid) != null)
            {
                m_Push.Push(req.toid, 1208, req);
            }
        }

        private void Disband(Account account, Action1209.Action1209_RequestContent req)
        {
            Team team = HostedTeam(account, req.guid, req.teamid);
            if (team != null)
            {
                m_State.Teams.Remove(team.TeamId);
                PushToMembers(team, 1209, req);
            }
        }

        /// <summary>
        /// the room server's address and the team's id in it, answered to the host and pushed to the other members,
        /// who are all expected in the team room under the host's name; the lobby ends
        /// </summary>
        private Action1207.Action1207_ResponseContent StartTeam(Account account, Action1207.Action1207_RequestContent req)
        {
            Action1207.Action1207_ResponseContent rsp = new Action1207.Action1207_ResponseContent();
            rsp.guid = req.guid;
            rsp.teamid = req.teamid;
            Team team = HostedTeam(account, req.guid, req.teamid);
            if (team == null && account != null && account.UserId == req.teamid && !string.IsNullOrEmpty(req.guid))
            {
                // a host who invited nobody plays alone
                team = NewTeam(account, req.guid);
            }
            if (team == null)
            {
                rsp.err = "队伍不存在";
                return rsp;
            }
            m_State.Teams.Remove(team.TeamId);
            rsp.ret = true;
            rsp.teamPlayers = team.Players;
            rsp.roomAddr = string.Format("{0}:{1}", m_Settings.Host, m_Settings.RoomPort);
            rsp.roomTeamId = team.TeamId;
            string teamName = account.Role == null ? string.Empty : account.Role.RoleName + "的队伍";
            for (int i = 0; i < team.Players.Length; i++)
            {
                if (team.Players[i] > 0)
                {
                    m_Room.ExpectTeam(team.Players[i], team.TeamId, teamName);
                }
            }
            PushToMembers(team, 1207, rsp);
            return rsp;
        }

        private static Team NewTeam(Account host, string guid)
        {
            Team team = new Team();
            team.Guid = guid;
            team.TeamId = host.UserId;
            team.Players[0] = host.UserId;
            return team;
        }

        private void PushToMembers(Team team, int actionId, object content)
        {
            for (int i = 0; i < team.Players.Length; i++)
            {
                if (team.Players[i] > 0 && team.Players[i] != team.TeamId)
                {
                    m_Push.Push(team.Players[i], actionId, content);
                }
            }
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
