/*
 * Holds the signed-in player's client-side state, copied from server responses, and splits it into
 * smaller holders for skins, "XiaoHao" items, sign-in progress, mail and social lists.
 * PlayerInfo.SyncRoleInfo copies a full UserRole onto the properties and rebuilds the photo list.
 * RequestBuffs sends one item request, and its callback hands the same buff list to UserSkin and
 * UserXiaoHao, which each keep only their own item type. UserEmail polls for mail headers on a
 * timer, caches bodies by mail id and keeps both in step, while UserSocial stores one bit mask per
 * user so it can find mutual follows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;


/// <summary>
/// Static events are shared by every instance, so listeners subscribe once and are not tied to a
/// particular player object.
/// </summary>
public class PlayerInfo
{
    public static event Action onPlayerInfoUpdate;
    public static event Action onItemBuffsUpdate;

    /// <summary>
    /// Starts true so that the first SyncRoleInfo call, which moves Level up from 0, is not
    /// reported as a level change.
    /// </summary>
    private bool m_FirstSync = true;  //玩家第一次初始化

    /// <summary>
    /// All sub-holders are created here and their setters are private, so they exist for the
    /// object's lifetime and are never null. Photos is not created here; SyncRoleInfo creates it.
    /// </summary>
    public PlayerInfo()
    {
        Email = new UserEmail();
        Skin = new UserSkin();
        Social = new UserSocial();
        XiaoHao = new UserXiaoHao();
        Sign = new UserSign();
        Qifu = new UserQifu();
    }

    public int UserId { get; set; }
    public bool Valid { get; set; }

    public string RoleName { get; set; }
    public int Sex { get; set; }

    public string KTId { get; private set; }
    public int RoomId { get; private set; }
    public int Gold { get; set; }
    public int Diamond { get; set; }
    public int Level { get; private set; }
    public int Exp { get; private set; }

    public int Total_Length { get; private set; }
    public int Total_Kill { get; private set; }
    public int Total_Killed { get; private set; }
    public int Total_FristTimes { get; private set; }
    public int Total_PlayTimes { get; private set; }

    public int Length_History { get; set; }
    public int Kill_History { get; private set; }
    public string Location { get; private set; }

    public string GeneralizeAddr { get; set; }
    public int Referee { get; set; }
    public int GeneralizeTodayCount { get; set; }
    public int GeneralizeTotalCount { get; set; }

    public int HeadImgIndex { get; set; }  //头像序号
    public string HeadImg { get; set; }  //头像url
    public List<PhotoData> Photos { get; set; }   //生活照url

    public int MatchScore { get; set; }
    public int MatchRank { get; set; }

    public int Charm { get; set; }
    public string Describe { get; set; }
    public int TargetSign { get; set; }   //征婚标记 0关闭 1开启

    public int ShareAwardNum { get; set; }

    public UserEmail Email { get; private set; }
    public UserSkin Skin { get; private set; }
    public UserSocial Social { get; private set; }
    public UserXiaoHao XiaoHao { get; private set; }
    public UserSign Sign { get; private set; }
    public UserQifu Qifu { get; private set; }

    /// <summary>
    /// Overwrites only the two currency values and raises no event.
    /// </summary>
    public void SyncRes(int gold,int diamond)
    {
        Gold = gold;
        Diamond = diamond;
    }

    /// <summary>
    /// Replaces every mirrored field with the server copy. Level is compared with its old value so
    /// level changes are reported, and photos are rebuilt before the head image is checked against
    /// them.
    /// </summary>
    public void SyncRoleInfo(UserRole roleInfo)
    {
        // Captured before Level is overwritten so the change can be detected below.
        int lastLvl = Level;
        UserId = roleInfo.UserId;
        RoleName = roleInfo.RoleName;
        Sex = roleInfo.Sex;
        KTId = roleInfo.KTID;
        RoomId = roleInfo.RoomId;
        Gold = roleInfo.Coin;
        Diamond = roleInfo.Diamonds;
        Level = roleInfo.LvNum;
        // Example: the first sync sets Level from 0 to 5 and makes no call. A later sync from 5 to
        // 6 calls LevelUp(6). Any difference counts, so a lower level is reported as well.
        if (m_FirstSync)
        {
            m_FirstSync = false;
        }
        else if(Level != lastLvl)
        {
            TDController.LevelUp(Level);
        }
        Exp = roleInfo.Exp;
        Total_Length = roleInfo.Total_Length;
        Total_Kill = roleInfo.Total_Kill;
        Total_Killed = roleInfo.Total_Killed;
        Total_FristTimes = roleInfo.Total_FristTimes;
        Total_PlayTimes = roleInfo.Total_PlayTimes;
        Length_History = roleInfo.Length_History;
        Kill_History = roleInfo.Kill_History;
        Location = roleInfo.Location;
        GeneralizeAddr = roleInfo.GeneralizeAddr;
        Referee = roleInfo.Referee;
        GeneralizeTodayCount = roleInfo.GeneralizeTodayCount;
        GeneralizeTotalCount = roleInfo.GeneralizeTotalCount;

        HeadImgIndex = roleInfo.HeadImgIndex;
        HeadImg = roleInfo.HeadImg;
        // Photos is created lazily and then reused, so existing references to the list stay valid
        // across syncs.
        if (Photos == null)
        {
            Photos = new List<PhotoData>();
        }
        Photos.Clear();
        if (roleInfo.Photos != null && roleInfo.Photos.Count > 0)
        {
            for (int i = 0; i < roleInfo.Photos.Count; i++)
            {
                PhotoData photoData = new PhotoData();
                photoData.url = roleInfo.Photos[i].Addr;
                // State 1 marks photos that came from the server. PhotoOperate marks photos added
                // locally with 0.
                photoData.state = 1;
                Photos.Add(photoData);
            }
        }
        // If a head image is set but is no longer among the synced photos, the head image is reset
        // to index 0 with an empty url.
        if (!string.IsNullOrEmpty(HeadImg))
        {
            if (Photos.Find(s => s.url.Equals(HeadImg)) == null)
            {
                GameLogic.Instance.SetHeadImg(0, string.Empty);
            }
        }
        Charm = roleInfo.Charm;
        MatchScore = roleInfo.MatchScore;
        MatchRank = roleInfo.MatchScoreRanking;
        Describe = roleInfo.Describe;
        TargetSign = roleInfo.TargetSign;
        // Sign-in progress lives in the UserSign holder, not on PlayerInfo itself. The server's
        // SignLock value becomes signToday.
        Sign.signCompleted = roleInfo.Sign;
        Sign.signToday = roleInfo.SignLock;
        ShareAwardNum = roleInfo.ShareAwardNum;
    }

    /// <summary>
    /// Lighter sync that touches only gold, diamonds and match score. A null packet is ignored.
    /// </summary>
    public void SyncSimpleInfo(EVVONEX.Protocol.UserSimpleProperty info)
    {
        if (info == null)
        {
            return;
        }
        Gold = info.Coin;
        Diamond = info.Diamonds;
        MatchScore = info.MatchScore;
    }

    /// <summary>
    /// Action 0 adds the url if it is missing. Action 1 removes it if it is present. Other values
    /// change nothing in the list. Photos must already exist, which means SyncRoleInfo has run at
    /// least once.
    /// </summary>
    public void PhotoOperate(int action, string url)
    {
        // Matching uses an ordinal-style string comparison, so the same url is never added twice.
        PhotoData pt = Photos.Find(s => string.Compare(s.url, url) == 0);
        if (action == 0 && pt == null)
        {
            PhotoData photoData = new PhotoData();
            photoData.url = url;
            photoData.state = 0;
            Photos.Add(photoData);
        }
        if (action == 1 && pt != null)
        {
            Photos.Remove(pt);
        }
        // This runs for every action. Whenever the affected url is the current head image, the
        // head image is reset.
        if (url.Equals(HeadImg))
        {
            GameLogic.Instance.SetHeadImg(0, string.Empty);
        }
    }

    /// <summary>
    /// Sends request 1015 to the server without parameters. The reply is handled asynchronously by
    /// OnItemBuffsCallback.
    /// </summary>
    public void RequestBuffs()
    {

        Action1015 action = new Action1015();
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, OnItemBuffsCallback);

        
    }

    /// <summary>
    /// The same ItemBuffs list goes to both holders. Each one keeps only its own item type, so the
    /// order of the two calls does not matter. onItemBuffsUpdate fires only after both have been
    /// refreshed.
    /// </summary>
    private void OnItemBuffsCallback(ActionResult actionResult)
    {
        CLogger.Log("[OnItemBuffsCallback]");

        Action1015.Action1015_ResponseContent responseContent = actionResult.GetValue<Action1015.Action1015_ResponseContent>();


        Skin.SyncSkins(responseContent.ItemBuffs);
        XiaoHao.SyncItems(responseContent.ItemBuffs);

        if (onItemBuffsUpdate != null)
        {
            onItemBuffsUpdate();
        }
    }

    /// <summary>
    /// Returns 0 before the first SyncRoleInfo, when Photos is still null.
    /// </summary>
    public int GetPictureCount()
    {
        if(Photos ==null)
        {
            return 0;
        }
        return Photos.Count;
    }

    /// <summary>
    /// Marks the player invalid and stops the mail polling timer. Other cached fields keep their
    /// values until the next sync.
    /// </summary>
    public void Logout()
    {
        Valid = false;
        UserId = 0;
        Email.UnregistUpdateHandler();
    }
}



/// <summary>
/// One owned item entry. It is used for skins, Flower items and mail attachments. For mail
/// attachments only EId and Num are filled.
/// </summary>
public class BagItem
{
    //E表配置id
    public int EId { get; set; }
    public int Num { get; set; }
    public ItemType ItemType { get; set; }

    /// <summary>
    /// Taken from the server EndTime. UserSkin.CheckValiable compares it with DateTime.Now to
    /// expire the active skin.
    /// </summary>
    public DateTime DeadTime { get; set; }
}

public class UserSign
{
    /// <summary>
    /// Each row pairs a SignRewardType, cast to int, with an amount. There are seven rows, read as
    /// [row, 0] for the type and [row, 1] for the amount.
    /// </summary>
    public static int[,] SignRewards = 
    {
        {(int)SignRewardType.Coin , 10},
        {(int)SignRewardType.Diamond , 3},

        {(int)SignRewardType.Coin , 15},
        {(int)SignRewardType.Diamond , 5},

        {(int)SignRewardType.Coin , 20},
        {(int)SignRewardType.Diamond , 8},

        {(int)SignRewardType.Diamond , 100},
    };

    /// <summary>
    /// Both values are written by PlayerInfo.SyncRoleInfo. No server call is made from this class.
    /// </summary>
    public int signCompleted { get; set; }  //玩家已签到天数
    public bool signToday { get; set; }  //玩家当天是否已签到

    public UserSign()
    {

    }
}

public class UserQifu
{
    /// <summary>
    /// Cap on todayCount. todayCount and lastTime are public fields with no logic here.
    /// </summary>
    public const int DaliyCountMax = 3;

    public int todayCount;
    public DateTime lastTime;
}

/// <summary>
/// Tracks owned skins and which one is active. Two ids are kept: the item id (EId) and the skin id
/// taken from the item config's skinEquiped field.
/// </summary>
public class UserSkin
{
    /// <summary>
    /// Item id used whenever no owned skin is marked in use or the active one has expired.
    /// </summary>
    private const int DEFAULT_SKIN_ITEM = 10002;
    /// <summary>
    /// Skin id used when the item config for the active item cannot be found.
    /// </summary>
    private const int DEFAULT_SKIN_ID = 3;

    public UserSkin()
    {
       
    }

    public int CurrentActivedSkinItemId { get; private set; }
    public int CurrentActivedSkinId { get; private set; }  //当前玩家使用的皮肤

    /// <summary>
    /// Rebuilt in full by SyncSkins and patched one entry at a time by SyncSkin.
    /// </summary>
    private List<BagItem> skinItemList = new List<BagItem>();

    /// <summary>
    /// Linear search by EId. The list is small and ordered as the server sent it.
    /// </summary>
    public bool HasOwn(int eid)
    {
        for (int i = 0; i < skinItemList.Count; i++)
        {
            if (eid == skinItemList[i].EId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares against the item id, not the skin id.
    /// </summary>
    public bool ActiveSelf(int eid)
    {
        return CurrentActivedSkinItemId == eid;
    }

    public BagItem GetItem(int eid)
    {
        for (int i = 0; i < skinItemList.Count; i++)
        {
            if (eid == skinItemList[i].EId)
            {
                return skinItemList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only reverts a non-default skin whose item is still in the list and whose DeadTime has
    /// passed. If the active item is missing from the list, nothing changes. On revert, the skin id
    /// comes from the default item's config, or DEFAULT_SKIN_ID if that config is missing.
    /// </summary>
    public void CheckValiable()
    {
        if (CurrentActivedSkinItemId != DEFAULT_SKIN_ITEM)
        {
            BagItem item = skinItemList.Find(s => s.EId.Equals(CurrentActivedSkinItemId));
            if (item != null && item.DeadTime <= DateTime.Now)
            {
                CurrentActivedSkinItemId = DEFAULT_SKIN_ITEM;
                DataProps loaclSkin = DataCache.GetPropsById(CurrentActivedSkinItemId);
                if (loaclSkin != null)
                {
                    CurrentActivedSkinId = loaclSkin.skinEquiped;
                }
                else
                {
                    CurrentActivedSkinId = DEFAULT_SKIN_ID;
                    CLogger.LogError(string.Format("Id={0} 的皮肤不存在", CurrentActivedSkinItemId));
                }
            }
        }
    }

    //同步服务器皮肤配置(物品配置id)
    public void SyncSkins(List<ItemBuff> buffs)
    {
        // The active item is reset to the default before scanning. If no buff has IsInUse, the
        // default stays active. If several do, the last one in the list wins.
        skinItemList.Clear();
        CurrentActivedSkinItemId = DEFAULT_SKIN_ITEM;       
  
        if (buffs != null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                // Only Skin-type buffs are kept, so the same mixed list can also be handed to
                // UserXiaoHao.
                if (buffs[i].ItemType == (int)ItemType.Skin)
                {
                    BagItem skinNode = new BagItem();
                    skinNode.EId = buffs[i].ItemId;
                    skinNode.DeadTime = buffs[i].EndTime;
                    skinNode.ItemType = ItemType.Skin;
                    skinNode.Num = buffs[i].ItemCount;
                    skinItemList.Add(skinNode);
                    if (buffs[i].IsInUse)
                    {
                        CurrentActivedSkinItemId = buffs[i].ItemId;
                    }
                }
            }
        }

        {
            // The skin id is always resolved again from config after the scan, even when the
            // default item is still active.
            DataProps loaclSkin = DataCache.GetPropsById(CurrentActivedSkinItemId);
            if (loaclSkin != null)
            {
                CurrentActivedSkinId = loaclSkin.skinEquiped;
            }
            else
            {
                CurrentActivedSkinId = DEFAULT_SKIN_ID;
                CLogger.LogError(string.Format("Id={0} 的皮肤不存在", CurrentActivedSkinItemId));
            }
        }

        CLogger.Log("SyncSkins Complete Count = " + skinItemList.Count);
    }

    /// <summary>
    /// Applies a single skin change. With isAdd the entry is created or refreshed first. Without
    /// isAdd, an unknown item falls into the error branch, which sets the active item id to 0 and
    /// the skin to DEFAULT_SKIN_ID. Non-skin or null buffs are ignored.
    /// </summary>
    public void SyncSkin(ItemBuff buff, bool isAdd = false)
    {
        if (buff != null && buff.ItemType == (int)ItemType.Skin)
        {
            BagItem oldBf = skinItemList.Find(s => s.EId.Equals(buff.ItemId));
            if (isAdd)
            {
                if (oldBf == null)
                {
                    oldBf = new BagItem();
                    oldBf.EId = buff.ItemId;
                    oldBf.ItemType = ItemType.Skin;
                    skinItemList.Add(oldBf);
                }
                oldBf.DeadTime = buff.EndTime;
                oldBf.Num = buff.ItemCount;
            }
            if (oldBf != null)
            {
                DataProps loaclSkin = DataCache.GetPropsById(buff.ItemId);
                // A config that is missing or is not of Skin type resets the active skin even when
                // the buff is not marked in use.
                if (loaclSkin == null || loaclSkin.type != (int)ItemType.Skin)
                {
                    CurrentActivedSkinItemId = 0;
                    CurrentActivedSkinId = DEFAULT_SKIN_ID;
                    CLogger.LogError(string.Format("Id={0} 的皮肤不存在", buff.ItemId));
                }
                else if (buff.IsInUse)
                {
                    CurrentActivedSkinItemId = buff.ItemId;
                    CurrentActivedSkinId = loaclSkin.skinEquiped;
                }
                oldBf.Num = buff.ItemCount;
                oldBf.DeadTime = buff.EndTime;
            }
            else
            {
                CurrentActivedSkinItemId = 0;
                CurrentActivedSkinId = DEFAULT_SKIN_ID;
                CLogger.LogError("皮肤数据同步错误");
            }
        }
    }
}

/// <summary>
/// Holds items of type Flower, keyed by EId. GetNumber returns 0 for ids that are not held.
/// </summary>
public class UserXiaoHao
{
    private List<BagItem> xhlist = new List<BagItem>();

    public UserXiaoHao()
    {
    }

    /// <summary>
    /// Replaces the whole list with the Flower-type entries from the buff list. A null list leaves
    /// it empty.
    /// </summary>
    public void SyncItems(List<ItemBuff> buffs)
    {
        xhlist.Clear();
        if(buffs !=null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].ItemType == (int)ItemType.Flower)
                {
                    BagItem item = new BagItem();
                    item.EId = buffs[i].ItemId;
                    item.DeadTime = buffs[i].EndTime;
                    item.ItemType = ItemType.Flower;
                    item.Num = buffs[i].ItemCount;
                    xhlist.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Null and non-Flower buffs are ignored. Everything else goes to the five-argument overload.
    /// </summary>
    public void SyncItem(ItemBuff buff, bool @add)
    {
        if (buff != null && buff.ItemType == (int)ItemType.Flower)
        {
            SyncItem(buff.ItemId, buff.ItemCount, buff.ItemType, buff.EndTime, @add);
        }
    }

    /// <summary>
    /// Updates the count of an existing entry only. An unknown id is ignored, not added.
    /// </summary>
    public void SyncItem(int id, int num)
    {
        BagItem oldBf = xhlist.Find(s => s.EId == id);
        if (oldBf != null)
        {
            oldBf.Num = num;
        }
    }

    /// <summary>
    /// For an existing entry only Num changes, and its type and DeadTime stay as they were. A new
    /// entry takes all given fields.
    /// </summary>
    public void SyncItem(int id, int num, int type, DateTime endTime, bool @add)
    {
        BagItem oldBf = xhlist.Find(s => s.EId == id);
        if (oldBf != null)
        {
            oldBf.Num = num;
        }
        else
        {
            oldBf = new BagItem();
            oldBf.EId = id;
            oldBf.Num = num;
            oldBf.ItemType = (ItemType)type;
            oldBf.DeadTime = endTime;
            xhlist.Add(oldBf);
        }
    }

    public int GetNumber(int id)
    {
        BagItem item = xhlist.Find(s=>s.EId == id);
        if(item != null)
        {
            return item.Num;
        }
        return 0;
    }
}

/// <summary>
/// Mail headers come from a list request, and a body is fetched per mail on first open and cached
/// by id. Read and collect results arrive through callbacks that update the local state and raise
/// the static events.
/// </summary>
public class UserEmail
{
    public static event Action onNewEmail;
    public static event Action<string> onEmailOpenComplete;
    public static event Action<string, bool> onEmailGainComplete;

    /// <summary>
    /// Timer key. The same key is used to add and remove the listener, so only one polling timer
    /// exists per key.
    /// </summary>
    private const string EMAIL_UPDATE_TIMER = "email_update_timer";
    private const int EMAIL_UPDATE_INTERVAL = 180; //轮询时间间隔(sec)
    private const int TITLEMAXLENGTH = 30;  //邮件标题最大长度
    private const int MAXLENGTH = 500;  //邮件内容最大长度

    public class EmailHead
    {
        public string id;  //Id
        public string title;  //邮件标题
        public string senderName;  //发信人
        public DateTime dateTime;  //发信日期
        public DateTime deadTime;   //邮件截止日期
        public int type;  //类型
        public bool isReaded;  //是否已读
        public bool isGained;   //是否已领取

        public EmailHead(string _id, string _title, string _senderName, DateTime _dateTime, int _type, bool _isReaded, bool _isGained)
        {
            this.id = _id;
            this.title = _title;
            this.senderName = _senderName;
            this.dateTime = _dateTime;
            this.type = _type;
            this.isReaded = _isReaded;
            this.isGained = _isGained;
        }
    }

    public class Content
    {
        public string id;   //Id
        public string content;  //邮件内容
        public bool isSystem;  //是否系统邮件
        public int gold;
        public int diamond;
        public List<BagItem> items = new List<BagItem>();

        /// <summary>
        /// True when the mail carries any gold, diamonds or item attachment.
        /// </summary>
        public bool CanGain { get { return gold > 0 || diamond > 0 || items.Count > 0; } }
    }

    /// <summary>
    /// emailList mirrors the latest header list from the server. contents caches bodies only for
    /// mails that have been opened, keyed by mail id.
    /// </summary>
    private List<EmailHead> emailList = new List<EmailHead>();  //头部列表
    private Dictionary<string, Content> contents = new Dictionary<string, Content>();  //邮件内容

    public UserEmail()
    {
    }

    public void RegistUpdateHandler()
    {
        // Every EMAIL_UPDATE_INTERVAL seconds the timer calls RequestEmails. It runs until
        // UnregistUpdateHandler is called, as PlayerInfo.Logout does.
        SingletonMonoAllScene<TimerHandler>.Instance.AddListener(this, EMAIL_UPDATE_TIMER, EMAIL_UPDATE_INTERVAL, EmailUpdateTimerCallback);
    }

    public void UnregistUpdateHandler()
    {
        SingletonMonoAllScene<TimerHandler>.Instance.RemoveListener(EMAIL_UPDATE_TIMER);
    }

    private void EmailUpdateTimerCallback()
    {
        RequestEmails();
    }

    /// <summary>
    /// True if any mail is unread, or is read with a cached body that still has attachments not yet
    /// collected. A read mail whose body was never cached does not count.
    /// </summary>
    public bool CheckHasNew()
    {
        bool ret = false;
        for (int i = 0; i < emailList.Count; i++)
        {
            Content content = null;
            // When the mail is unread the first test short-circuits, so content may stay null. The
            // inner check also short-circuits on unread mails before content is used.
            if(!emailList[i].isReaded || contents.TryGetValue(emailList[i].id, out content))
            {
                if (!emailList[i].isReaded || (!emailList[i].isGained && content.CanGain))
                {
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    public void RequestEmails()
    {
        CLogger.Log("[RequestEmails]");

        Action1011 action = new Action1011();
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, OnEmailCallback);
    }

    //更新邮件头部, 清除过期邮件
    private void OnEmailCallback(ActionResult actionResult)
    {
        CLogger.Log("[OnEmailCallback]");

        Action1011.Action1011_ResponseContent responseContent = actionResult.GetValue<Action1011.Action1011_ResponseContent>();
        SyncEmails(responseContent.MailList);
    }

    /// <summary>
    /// Rebuilds the header list from the server list and drops cached bodies whose mail id is no
    /// longer present. onNewEmail fires whenever the list is not empty, not only when it contains
    /// unseen ids.
    /// </summary>
    private void SyncEmails(List<P_Mail> list)
    {
        CLogger.Log("SyncEmails Count = " + (list == null ? 0 : list.Count));
        bool hasMail = false;
        if (list == null ||list.Count == 0)
        {
            //清理本地缓存
            emailList.Clear();
            contents.Clear();
        }
        else
        {
            hasMail = true;
        }
        emailList.Clear();
        for (int i = 0; list != null && i < list.Count; i++)
        {
            EmailHead head = new EmailHead(list[i].MailId,
                                            list[i].MailTitle,
                                            list[i].From,
                                            list[i].CreateTime,
                                            list[i].MailType,
                                            list[i].IsReaded,
                                            list[i].IsReceived);
            this.emailList.Add(head);
        }
        // Keys are collected first and removed afterwards because the dictionary cannot be changed
        // while foreach enumerates it.
        List<string> deleteList = new List<string>();
        foreach (var item in contents)
        {
            if (emailList.Find(s => s.id.Equals(item.Key)) == null)
            {
                deleteList.Add(item.Key);
            }
        }
        for (int i = 0; i < deleteList.Count; i++)
        {
            contents.Remove(deleteList[i]);
        }
        if (hasMail && onNewEmail != null)
        {
            onNewEmail();
        }
    }

    //type 0阅读 1获取
    public void OperateEmail(string id, int type)
    {
        // Reading uses the cached body when there is one, marking the mail read locally and
        // raising the open event without a server call. Any other type is always sent to the
        // server.
        if (type == 0)
        {
            //如果缓存中有内容，则直接推进数据。否则请求服务器
            if (GetEmailContent(id) != null)
            {
                IOpenEmail(id);
                OnEmailOpenComplete(id);
            }
            else
            {
                Action1012 action = new Action1012();
                action.RequestContent.ActionType = type;
                action.RequestContent.MailId = id;
                ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, OnEmailOperateCallback);
            }
        }
        else
        {
            Action1012 action = new Action1012();
            action.RequestContent.ActionType = type;
            action.RequestContent.MailId = id;
            ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, OnEmailOperateCallback);
        }

    }

    /// <summary>
    /// The reply's ActionType decides the path. Type 0 marks the mail read, caches its body and
    /// raises the open event. Any other type treats Result 0 as success.
    /// </summary>
    private void OnEmailOperateCallback(ActionResult actionResult)
    {
        Action1012.Action1012_ResponseContent responseContent = actionResult.GetValue<Action1012.Action1012_ResponseContent>();
        if (responseContent.ActionType == 0)
        {
            IOpenEmail(responseContent.MailId);
            SyncSingleEmail(responseContent.MailContent);

            OnEmailOpenComplete(responseContent.MailId);
        }
        else
        {
            bool succeed = responseContent.Result == 0;
            // The gain event is raised before the mail is removed, so listeners still find its
            // header and body while they handle it.
            OnEmailGainComplete(responseContent.MailId, succeed);
            if (succeed)
            {
                IGainEmail(responseContent.MailId);
            }
            if(succeed)
            {
                // After a successful collect, both the item buffs and the player's own target info
                // are requested again, since attachments may have changed them.
                PlayerSelf.Instance.m_PlayerInfo.RequestBuffs();
                GameLogic.Instance.RequestTargetInfo(PlayerSelf.Instance.m_PlayerInfo.UserId);
            }
        }
    }

    //缓存邮件内容
    private void SyncSingleEmail(P_MailContent _content)
    {
        Content content = null;
        if(!contents.TryGetValue(_content.MailId, out content))
        {
            content = new Content();
            contents.Add(_content.MailId, content);
        }
        content.content = _content.MailContent;
        content.gold = _content.Coin;
        content.diamond = _content.Diamond;
        content.items.Clear();
        if(_content.Rewards != null)
        {
            // Each reward entry maps an item id (Key) to a count (Value). ItemType and DeadTime
            // are left at their defaults.
            foreach (var item in _content.Rewards)
            {
                BagItem bag = new BagItem();
                bag.EId = item.Key;
                bag.Num = item.Value;
                content.items.Add(bag);
            }
        }
    }

    //获取邮件头部列表
    public List<EmailHead> GetList()
    {
        // Returns the live list, not a copy. Callers see later syncs and removals.
        return emailList;
    }

    //获取某封邮件头部
    public EmailHead GetEmailHead(string id)
    {
        EmailHead head = emailList.Find(s => s.id.Equals(id));
        if (head == null)
        {
            return null;
        }
        return head;
    }

    //获取某封邮件内容
    public Content GetEmailContent(string id)
    {
        Content ret;
        if(contents.TryGetValue(id, out ret))
        {
            return ret;
        }
        return null;
    }

    //获取某封邮件是否已读，是否已获取
    public void GetEmailState(string id, out bool readed, out bool gained)
    {
        readed = false;
        gained = false;
        EmailHead head = emailList.Find(s => s.id.Equals(id));
        if (head != null)
        {
            readed = head.isReaded;
            gained = head.isGained;
        }
    }

    //判断邮件是否无附件(防空指针)
    public bool IsEmpty(string id)
    {
        bool ret = false;
        Content content;
        if(contents.TryGetValue(id, out content))
        {
            ret = content.gold <= 0 && content.diamond <= 0 && (content.items == null || !(content.items.Count > 0));
        }
        return ret;
    }

    //清除已领取或无附件的邮件
    public void ClearEmpty()
    {
        // FindAll builds a separate list first, so removing entries from emailList inside the loop
        // does not disturb the iteration.
        List<EmailHead> emptyList = emailList.FindAll(s => s.isGained || IsEmpty(s.id));
        for (int i = 0; i < emptyList.Count; i++)
        {
            IGainEmail(emptyList[i].id);
        }
    }

    //打开邮件成功
    private void OnEmailOpenComplete(string id)
    {
        if(onEmailOpenComplete != null)
        {
            onEmailOpenComplete(id);
        }
    }

    //获取邮件附件成功
    private void OnEmailGainComplete(string id, bool ret)
    {
        if(onEmailGainComplete != null)
        {
            onEmailGainComplete(id, ret);
        }
    }

    //设置邮件已阅读
    private void IOpenEmail(string id)
    {
        EmailHead head = emailList.Find(s => s.id.Equals(id));
        if (head != null)
        {
            head.isReaded = true;
        }
    }

    //设置邮件已领取(删除邮件)
    private void IGainEmail(string id)
    {
        EmailHead head = emailList.Find(s => s.id.Equals(id));
        if (head != null)
        {
            emailList.Remove(head);
        }
        if (contents.ContainsKey(id))
        {
            contents.Remove(id);
        }
    }
}

public class UserSocial
{
    public List<SocialRoleData> myFriends = new List<SocialRoleData>();
    public List<SocialRoleData> myFans = new List<SocialRoleData>();
    public List<SocialRoleData> myFocus = new List<SocialRoleData>();
    public List<SocialRoleData> myEnemies = new List<SocialRoleData>();

    /// <summary>
    /// Each user id maps to a bit mask of its relations, so one id can be focus, fan and enemy at
    /// once.
    /// </summary>
    private Dictionary<int, uint > mySocialMap = new Dictionary<int, uint>();
    /// <summary>
    /// Clears every list and the map, then rebuilds them. MyFans must be processed before FansMe
    /// because friends are found by checking the focus bit while fans are added.
    /// </summary>
    public void SyncSocial(P_FansList fansList, List<P_Enemy> enemyList)
    {
        myFriends.Clear();
        myFans.Clear();
        myFocus.Clear();
        mySocialMap.Clear();
        myEnemies.Clear();

        if (fansList ==null && enemyList == null)
        {
            return;
        }

        if (fansList != null && fansList.MyFans != null)
        {
            for (int i = 0; i < fansList.MyFans.Count; i++)
            {
                P_FansInfo fansInfo = fansList.MyFans[i];
                SocialRoleData data = new SocialRoleData();
                data.UserId = fansInfo.FansId;
                data.Name = fansInfo.RoleName;
                data.Level = fansInfo.Lvl;
                data.IsMale = fansInfo.Sex == 1;
                data.OnlineState = fansInfo.OnlineState;
                data.HeadImg = fansInfo.HeadImg;
                data.HeadImgIndex = fansInfo.HeadImgIndex;
                myFocus.Add(data);
                AddToSocialMap(fansInfo.FansId, 1);
            }
        }

        if (fansList != null && fansList.FansMe != null)
        {
            for (int i = 0; i < fansList.FansMe.Count; i++)
            {
                P_FansInfo fansInfo = fansList.FansMe[i];
                SocialRoleData data = new SocialRoleData();
                data.UserId = fansInfo.FansId;
                data.Name = fansInfo.RoleName;
                data.Level = fansInfo.Lvl;
                data.IsMale = fansInfo.Sex == 1;
                data.OnlineState = fansInfo.OnlineState;
                data.HeadImg = fansInfo.HeadImg;
                data.HeadImgIndex = fansInfo.HeadImgIndex;
                myFans.Add(data);
                uint social = AddToSocialMap(fansInfo.FansId, 2);
                if (IsFriend(social))
                {
                    // The same SocialRoleData object is stored in both myFans and myFriends.
                    myFriends.Add(data);
                }
            }
        }

        if (enemyList != null)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                P_Enemy enemy = enemyList[i];
                SocialRoleData data = new SocialRoleData();
                data.UserId = enemy.Id;
                data.Name = enemy.RoleName;
                data.Level = enemy.Lvl;
                data.IsMale = enemy.Sex == 1;
                data.OnlineState = enemy.OnlineState;
                data.HeadImg = enemy.HeadImg;
                data.HeadImgIndex = enemy.HeadImgIndex;
                // KillMe is filled only for enemies. Other entries leave it at 0.
                data.KillMe = enemy.KillCount;
                myEnemies.Add(data);
                AddToSocialMap(enemy.Id, 3);
            }
        }
    }

    /// <summary>
    /// Returns the mask from before a new user was added, so a first entry returns 0. For an
    /// existing user it returns the merged mask. Example: user 7 is added with state 1, stored as
    /// 2. Adding state 2 returns 2|4 = 6, which IsFriend accepts.
    /// </summary>
    private uint AddToSocialMap(int userId, int state)
    {
        uint ret = 0;
        if (!mySocialMap.TryGetValue(userId, out ret))
        {
            mySocialMap.Add(userId, (uint)(1 << state));
        }
        else
        {
            ret |= (uint)(1 << state);
            mySocialMap[userId] = ret;
        }
        return ret;
    }

    private void RemoveFromSocialMap(int userId, int state)
    {
        if (mySocialMap.ContainsKey(userId))
        {
            // Clears only the given bit. The key stays in the map even when its mask becomes 0.
            mySocialMap[userId] &= ~((uint)(1 << state));
        }
    }

    private bool IsFriend(uint social)
    {
        bool isMyFocus = (social & (uint)(1 << 1)) !=0;
        bool isFansToME = (social & (uint)(1 << 2)) != 0;
        return isMyFocus && isFansToME;
    }

    /// <summary>
    /// Removes each id from myFocus and myFriends and clears its focus bit. The user stays in
    /// myFans if they still follow me.
    /// </summary>
    public void CancelGuanZhu(List<int> list)
    {
        if (list != null)
        {
            int i = 0;
            while (i < list.Count)
            {
                SocialRoleData item = myFocus.Find(s => s.UserId == list[i]);
                if (item != null)
                {
                    myFocus.Remove(item);
                }
                item = myFriends.Find(s => s.UserId == list[i]);
                if (item != null)
                {
                    myFriends.Remove(item);
                }
                RemoveFromSocialMap(list[i], 1);
                i++;
            }
        }
    }

    public bool HasGuanzhu(int targetId)
    {
        bool ret = false;
        if (mySocialMap.ContainsKey(targetId))
        {
            uint social = mySocialMap[targetId];
            // The value 2 is bit 1, the focus bit set from MyFans and cleared by CancelGuanZhu.
            if ((social & 2) > 0)
            {
                ret = true;
            }
        }
        return ret;
    }
}


/// <summary>
/// 好友粉丝名单的结构
/// 只包含基本信息
/// </summary>
public class SocialRoleData
{
    public SocialRoleData()
    {
        
    }
    public int UserId { get; set; }            ///用户Id

    public string Name { get; set; }           //昵称

    public bool IsMale { get; set; }   //玩家性别

    public int OnlineState { get; set; }       ///在线状态  1不在线 非1在线

    public int Level { get; set; }     //玩家等级

    public int HeadImgIndex { get; set; }      //头像

    public string HeadImg { get; set; }
    
    public int KillMe { get; set; }
}


public class PhotoData
{
    /// <summary>
    /// state is 1 for photos synced from the server and 0 for those added through PhotoOperate.
    /// </summary>
    public string url;
    public int state;
}
