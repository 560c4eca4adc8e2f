/*
 * Connects the client to the game server over HTTP and turns the server's replies into player
 * state, UI changes and static events. Each outgoing call builds an ActionNNNN object and fills
 * its RequestContent. It then hands the object to ProtocolManager.HttpPackageRequest, with a
 * callback that reads the typed response content, writes it into PlayerSelf.Instance.m_PlayerInfo,
 * shows tips through UIManager and raises one of the static events so screens can refresh. The S2C
 * handlers take content for notices, sign-in, lottery and target rewards, and the team battle
 * flow, where TuanZhanMgr holds the team state and host and members trade messages 1203 to 1209.
 * Login runs as a chain: Login, the account callback, GameServerLogin, then its reply; CreateRole
 * and SyncBaseInfoByEnter finish setting up a new role. The single instance is published in Awake,
 * so Instance is null until this component has awoken.
 */
using System;
using System.Collections.Generic;
using EVVONEX.Protocol;
using EVVONEX.Protocol.Client;
using UIFramework;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Scene component used as a singleton hub; everything it does on a reply goes through PlayerSelf,
/// TuanZhanMgr and UIManager singletons, so those must exist before any request here completes.
/// </summary>
public class GameLogic : MonoBehaviour
{
    #region event
    /// <summary>
    /// BOSON1023，修改性别时触发
    /// </summary>
    public static event Action<int, int> onSexChanged;
    /// <summary>
    /// BOSON1026， 基础信息更新时触发
    /// </summary>
    public static event Action onPlayerInfoUpdate;
    /// <summary>
    /// BOSON1014，查看其他玩家信息更新时触发
    /// </summary>
    public static event Action<UserRole> onOtherInfoCallback;
    /// <summary>
    /// BOSON1021，照片操作时
    /// </summary>
    public static event Action<bool, int> onPhotoOperate;
    /// <summary>
    /// BOSON1018，社交更新时触发
    /// </summary>
    public static event Action<int, P_FansList> onSocialUpdate;
    /// <summary>
    /// BOSON1202，玩家死亡时触发
    /// </summary>
    public static event Action onPlayerDead;

    /// <summary>
    /// Raised only through OnGameOver; nothing in this class calls that method itself.
    /// </summary>
    public static event Action onGameOver;
    /// <summary>
    /// BOSON1019，社交系统操作完成时触发
    /// </summary>
    public static event Action<int, int> onSocialActionComplete;
    /// <summary>
    /// BOSON1024,获取敌人列表完成时触发
    /// </summary>
    public static event Action<List<P_Enemy>> onEnemyListUpdate;
    /// <summary>
    /// BOSON1017，购买道具时触发
    /// </summary>
    public static event Action<int, int> onItemBuyHandler;
    /// <summary>
    /// BOSON1016，使用道具时触发
    /// </summary>
    public static event Action<int, int> onItemUseHandler;
    /// <summary>
    /// BOSON1009
    /// </summary>
    public static event Action<int, int, int> onGiftSendHandler;
    /// <summary>
    /// BOSON1008
    /// </summary>
    public static event Action onBaseInfoEdit;
    /// <summary>
    /// BOSON1200
    /// </summary>
    public static event Action onTuanZhanPlayerChanged;
    /// <summary>
    /// BOSON1026
    /// </summary>
    public static event Action onSignChanged;
    /// <summary>
    /// BOSON1026
    /// </summary>
    public static event Action onMoneyChanged;
    /// <summary>
    /// BOSON1026
    /// </summary>
    public static event Action onQifuChanged;
    /// <summary>
    /// BOSON1026,2
    /// </summary>
    public static event Action onTargetChanged;
    #endregion

    /// <summary>
    /// Account service client, used only by AccountRegist and Login; nothing in this class assigns
    /// it, so it has to be set before either is called.
    /// </summary>
    public BaseHttp httpHolder;
    /// <summary>
    /// Written in Awake; if several GameLogic components awake, the last one to run Awake is the
    /// one returned.
    /// </summary>
    private static GameLogic instance;
    public static GameLogic Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Account token from the last successful login reply, overwritten in OnLoginCallback and then
    /// passed on to GameServerLogin.
    /// </summary>
    private string token = string.Empty;
    /// <summary>
    /// Read only when building the login analytics event in OnLoginCallback; this class never
    /// writes it.
    /// </summary>
    public string lastPlatformName = string.Empty;

    private void Awake()
    {
        // Published here rather than in Start, so other components can reach Instance from their
        // own Start, but not from an Awake that runs first.
        instance = this;
    }

    #region svr response handle
    /// <summary>
    /// Handles pushed 1025 content, choosing the action by type: 1 mail, 2 tip text, 3 floating
    /// notice, 5 property sync. Type 4 and any other value leave state and UI untouched.
    /// </summary>
    public void S2C1025Handle(Action1025.Action1025_ResponseContent content)
    {
        if (content == null)
            return;

        if (content.type == 1)//邮件通知
        {
            // The payload carries no mail data, so the whole mailbox is fetched again from the
            // server.
            PlayerSelf.Instance.m_PlayerInfo.Email.RequestEmails();

        }
        else if (content.type == 2)//提示
        {
            // The tip text comes straight from the server's tips field.
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
            {
                m_Data = content.tips,
            });
        }
        else if (content.type == 3)//飘窗
        {
            WorldTip.Instance.Display(content.notify);
        }
        else if (content.type == 4)//跑马灯
        {
        }
        else if (content.type == 5)//属性同步
        {
            // Only the fields in content.property are passed to SyncSimpleInfo; the rest of the
            // player info is kept.
            PlayerSelf.Instance.m_PlayerInfo.SyncSimpleInfo(content.property);
        }
    }

    /// <summary>
    /// Handles the reply to the 1026 requests built by Sign (type 0), Qifu (type 1), CompleteTarget
    /// (type 2) and ShardAward (type 3). The waiting block is hidden first so it closes on both
    /// success and failure.
    /// </summary>
    public void S2C1026Handle(Action1026.Action1026_ResponseContent content)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
        // On failure the server's err text is shown and no player state is touched.
        if (!content.ret)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
            {
                m_Data = content.err,
            });
        }
        else
        {
            if (content.type == 0)//签到
            {
                // The server's Sign and SignLock values replace the local ones outright; the
                // client does not compute whether the player has signed today.
                PlayerSelf.Instance.m_PlayerInfo.Sign.signCompleted = content.Sign;
                PlayerSelf.Instance.m_PlayerInfo.Sign.signToday = content.SignLock;
                // Gold and Diamond are set to the server's totals, not increased by addcoin and
                // adddiamond; the add fields are used only for the message below.
                PlayerSelf.Instance.m_PlayerInfo.Gold = content.coin;
                PlayerSelf.Instance.m_PlayerInfo.Diamond = content.diamond;
                if (onSignChanged != null)
                    onSignChanged();
                if (onMoneyChanged != null)
                    onMoneyChanged();
                // Each reward is appended only when it is positive. For example, addcoin 100 and
                // adddiamond 0 give the prefix followed by "100金币"; with both 0 the tip is the
                // bare prefix.
                string streffect = "签到成功，领取了";
                if (content.addcoin > 0)
                {
                    streffect += string.Format("{0}{1}", content.addcoin, "金币");
                }
                if (content.adddiamond > 0)
                {
                    streffect += string.Format("{0}{1}", content.adddiamond, "钻石");
                }
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = streffect,
                });
            }
            else if (content.type == 1)//抽奖
            {
                PlayerSelf.Instance.m_PlayerInfo.Gold = content.coin;
                PlayerSelf.Instance.m_PlayerInfo.Diamond = content.diamond;
                // Lottery count and last lottery time come from the server, so a reply that
                // arrives late can still move them backwards.
                PlayerSelf.Instance.m_PlayerInfo.Qifu.todayCount = content.LotterySign;
                PlayerSelf.Instance.m_PlayerInfo.Qifu.lastTime = content.LotterySignTime;
                if (onQifuChanged != null)
                    onQifuChanged();
                if (onMoneyChanged != null)
                    onMoneyChanged();
                string streffect = "你获得了";
                if (content.addcoin > 0)
                {
                    streffect += string.Format("{0}{1}", content.addcoin, "金币");
                }
                if (content.adddiamond > 0)
                {
                    streffect += string.Format("{0}{1}", content.adddiamond, "钻石");
                }
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = streffect,
                });
            }
            else if (content.type == 2)//目标
            {
                // Target rewards update money and the TargetSign value with no tip; the UI is
                // expected to react to onTargetChanged.
                PlayerSelf.Instance.m_PlayerInfo.Gold = content.coin;
                PlayerSelf.Instance.m_PlayerInfo.Diamond = content.diamond;
                PlayerSelf.Instance.m_PlayerInfo.TargetSign = content.TargetSign;
                if (onTargetChanged != null)
                    onTargetChanged();
                if (onMoneyChanged != null)
                    onMoneyChanged();
            }
            else if(content.type == 3)
            {
                PlayerSelf.Instance.m_PlayerInfo.Gold = content.coin;
                PlayerSelf.Instance.m_PlayerInfo.Diamond = content.diamond;
                // Share reward: money and ShareAwardNum are updated and only onMoneyChanged is
                // raised; no tip and no dedicated event.
                PlayerSelf.Instance.m_PlayerInfo.ShareAwardNum = content.ShareAwardNum;
                if(onMoneyChanged != null)
                {
                    onMoneyChanged();
                }
            }
        }
    }

    /// <summary>
    /// 团队邀请通知
    /// </summary>
    /// <param name="content"></param>
    public void S2C1203Handle(Action1203.Action1203_RequestContent content)
    {
        if (content == null)
        {
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.Log("当前玩家还未初始化，却收到了团队战邀请");
            return;
        }
        if (content.toid != PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            Debug.Log(string.Format("邀请的玩家{0} 与 接收到消息的玩家 {1} 不一致", content.toid, PlayerSelf.Instance.m_PlayerInfo.UserId));
            return;
        }
        //写状态
        if (TuanZhanMgr.Instance.BeInvite(content.guid, content.teamid))
        {
            // Close callback of the invite panel: only a non-null result with m_Data true accepts.
            // Null data or false both fall through to RefuseInviteOp.
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIInvite, (data) =>
            {
                if (data != null)
                {
                    // The panel has to put a bool in m_Data; any other non-null type throws
                    // InvalidCastException here.
                    bool yes = (bool)data.m_Data;
                    if (yes)
                    {
                        // AcceptInviteToServer reads TeamGuid and TeamId from TuanZhanMgr, so the
                        // 1204 join request carries whatever the manager holds after
                        // AcceptInviteOp has run.
                        TuanZhanMgr.Instance.AcceptInviteOp();
                        AcceptInviteToServer();
                        return;
                    }
                }
                TuanZhanMgr.Instance.RefuseInviteOp();
            }, new UIFramework.ShowUIData() { m_Data = content.teamid});
        }
    }


    /// <summary>
    /// Host side of a member's 1204 join or leave request, sent by that member's
    /// AcceptInviteToServer or ExitToServer. TuanZhanMgr returns 0 on success and an error code
    /// otherwise.
    /// </summary>
    public void S2C1204Handle(Action1204.Action1204_ResponseContent content)
    {
        if (content == null)
        {
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.Log("当前玩家还未初始化，但却是主机");
            return;
        }
        if (content.join)
        {
            // Successful join, in order: answer the joiner with 1208, broadcast the full roster
            // with 1205, then refresh local UI, so the server hears the result before the new
            // roster.
            int ret = TuanZhanMgr.Instance.Join(content.guid, content.teamid, content.userid);
            if (ret == 0)
            {
                JoinResultToServer(content.userid, ret);
                SyncTeamPlayerToServer();
                TeamPlayerChangeNotify();
            }
            else
            {
                Debug.Log(string.Format("团队成员加入出错 ErrorCode = {0}", ret));
                // The joiner is still answered on failure so it is not left waiting;
                // JoinResultToServer turns any nonzero code into ret false.
                JoinResultToServer(content.userid, ret);
            }
        }
        else
        {
            // A leave needs no reply to the leaver; only the roster broadcast and the local
            // refresh follow a successful Exit.
            int ret = TuanZhanMgr.Instance.Exit(content.guid, content.teamid, content.userid);
            if (ret == 0)
            {
                SyncTeamPlayerToServer();
                TeamPlayerChangeNotify();
            }
            else
            {
                Debug.Log(string.Format("团队成员离开出错 ErrorCode = {0}", ret));
            }
        }
    }


    /// <summary>
    /// Member side of the host's 1205 roster broadcast. The local UserId is passed so TuanZhanMgr
    /// can check this player against the roster it receives.
    /// </summary>
    public void S2C1205Handle(Action1205.Action1205_RequestContent content)
    {
        if (content == null)
        {
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.Log("当前玩家还未初始化，却收到了团队成员同步");
            return;
        }
        int ret = TuanZhanMgr.Instance.SyncPlayers(content.guid, content.teamid, content.teamPlayers, PlayerSelf.Instance.m_PlayerInfo.UserId);
        if (ret == 0)
        {
            TeamPlayerChangeNotify();
        }
        else
        {
            Debug.Log(string.Format("团队成员同步出错 ErrorCode = {0}", ret));
        }
    }

    /// <summary>
    /// Handles the 1207 start result for the host's StartTuanZhan request. The waiting block shown
    /// by StartTuanZhan is hidden before any check, so every return path clears it.
    /// </summary>
    public void S2C1207Handle(Action1207.Action1207_ResponseContent content)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
        if (content == null)
        {
            return;
        }
        if (!content.ret)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = content.err,
            });
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.Log("当前玩家还未初始化，却收到了团队进入游戏的通知");
            return;
        }
        // A start result is ignored unless the team is still in the InRoom state, so a late or
        // repeated message cannot restart a battle.
        if (TuanZhanMgr.Instance.State != TzState.InRoom)
        {
            Debug.Log("当前不是在房间状态");
            return;
        }
        // The room address and battle team id are copied out before EndRoom, and are used only if
        // EndRoom returns 0.
        string roomAddr = content.roomAddr;
        int roomTeamId = content.roomTeamId;
        int ret = TuanZhanMgr.Instance.EndRoom(content.guid, content.teamid);
        if (ret == 0)
        {
            // Connecting to the battle room comes before hiding the team panel. The panel's close
            // callback then finds the state is no longer InRoom and does not disband or leave.
            EnterTuanZhanRoom(roomAddr, roomTeamId);
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UITuanDui);
        }
        else
        {
            Debug.Log(string.Format("进入游戏出错 ErrorCode = {0}", ret));
        }
    }

    /// <summary>
    /// 团队加入结果
    /// </summary>
    /// <param name="content"></param>
    public void S2C1208Handle(Action1208.Action1208_RequestContent content)
    {
        if (content == null)
        {
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.Log("当前玩家还未初始化，却收到了加入团队通知");
            return;
        }
        if (content.toid != PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            Debug.Log(string.Format("加入的玩家{0} 与 接收到消息的玩家 {1} 不一致", content.toid, PlayerSelf.Instance.m_PlayerInfo.UserId));
            return;
        }
        // TuanZhanMgr is told the outcome before the branch, so it records failures as well as
        // successes.
        TuanZhanMgr.Instance.JoinResult(content.ret);
        if (content.ret)
        {
            //退出(闲置、排队)状态
            if (SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UIOnline) != null)
            {
                SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIOnline);
                if (ClientScene.ready)
                {
                    RoomClientHandle.Instance.ExitRoom();
                }
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            }
            //弹出队伍面板
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITuanDui, (data) =>
            {
                if (TuanZhanMgr.Instance.State != TzState.InRoom)
                {
                    return;
                }
                if (TuanZhanMgr.Instance.IsHost)
                {
                    // The request is sent before the local disband so that it is built from the
                    // manager's team guid, id and roster as they are before HostDisband runs.
                    DisbandToServer();
                    TuanZhanMgr.Instance.HostDisband();
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = "您的队伍解散了",
                    });
                }
                else
                {
                    // Same order as for the host: the 1204 leave request is built from the team
                    // data before ExitOp changes it locally.
                    ExitToServer();
                    TuanZhanMgr.Instance.ExitOp();
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = "您已离开队伍",
                    });
                }
            });
        }
        else
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = content.err,
            });
        }
    }

    /// <summary>
    /// 团队解散通知
    /// </summary>
    /// <param name="content"></param>
    public void S2C1209Handle(Action1209.Action1209_RequestContent content)
    {
        if (content == null)
        {
            return;
        }
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.LogError("当前玩家还未初始化，却收到了加入团队通知");
            return;
        }
        if (TuanZhanMgr.Instance.IsHost)
        {
            Debug.LogError("主机由于是逻辑决定者，所以不能处理该消息，不然期间会导致状态被错改");
            return;
        }
        int ret = TuanZhanMgr.Instance.PlayerDisband(content.guid, content.teamid);
        if (ret == 0)
        {
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UITuanDui);
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "您的队伍解散了",
            });
        }
        else
        {
            Debug.Log(string.Format("团队房间被解散出错 ErrorCode = {0}", ret));
        }
    }
    #endregion
        

    #region 托管服务器
    /// <summary>
    /// 创建团战房间
    /// </summary>
    public void CreateTuanZhanRoom()
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            Debug.LogError("当前玩家还未初始化，却准备创建团战房间");
            return;
        }
        int ret = TuanZhanMgr.Instance.StartRoom();
        if (ret == 0)
        {
            //弹出队伍面板
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITuanDui, (data) =>
            {
                if (TuanZhanMgr.Instance.State != TzState.InRoom)
                {
                    return;
                }
                if (TuanZhanMgr.Instance.IsHost)
                {
                    DisbandToServer();
                    TuanZhanMgr.Instance.HostDisband();
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = "您的队伍解散了",
                    });
                }
                else
                {
                    ExitToServer();
                    TuanZhanMgr.Instance.ExitOp();
                }
            });
        }
        else
        {
            Debug.Log(string.Format("创建团战房间出错 ErrorCode = {0}", ret));
        }
    }

    /// <summary>
    /// 队长开始战斗
    /// </summary>
    public void StartTuanZhan()
    {
        if (!TuanZhanMgr.Instance.IsHost)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "你不是房主，无法开始游戏",
            });
            return;
        }
        if (TuanZhanMgr.Instance.State != TzState.InRoom)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "当前不是团战组队状态",
            });
            return;
        }
        //等待服务器响应
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock);
        StartTzToServer();
    }
    /// <summary>
    /// 邀请某人
    /// </summary>
    /// <param name="userId"></param>
    public void InviteSomebody(int userId)
    {
        if (!TuanZhanMgr.Instance.IsHost)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "你不是房主，无法邀请",
            });
            return;
        }
        if (TuanZhanMgr.Instance.State != TzState.InRoom)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "当前不是团战组队状态",
            });
            return;
        }
        if (userId == PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "无法邀请自己",
            });
            return;
        }
        int ret = TuanZhanMgr.Instance.InviteOp(userId);
        if (ret == 0)
        {
            InviteToServer(userId);
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "邀请成功，请等待回应",
            });
        }
        else if (ret == 1)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "该玩家已加入你的队伍",
            });
        }
        else if (ret == 2)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "你的队伍已满",
            });
        }
    }

    /// <summary>
    /// Invites several users at once with the same host and InRoom checks. A null or empty list
    /// returns quietly, with no tip.
    /// </summary>
    public void InviteAll(List<int> list)
    {
        if (!TuanZhanMgr.Instance.IsHost)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "你不是房主，无法邀请",
            });
            return;
        }
        if (TuanZhanMgr.Instance.State != TzState.InRoom)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
            {
                m_Data = "当前不是团战组队状态",
            });
            return;
        }

        if (list == null || list.Count == 0)
        {
            return;
        }
        // Only ids for which InviteOp returns 0 are sent. For [5, 6] where 6 is already in the
        // team, only 5 gets a 1203, yet the single success tip below is still shown.
        for (int i = 0; i < list.Count; i++)
        {
            if (TuanZhanMgr.Instance.InviteOp(list[i]) == 0)
            {
                InviteToServer(list[i]);
            }
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
        {
            m_Data = "邀请成功，请等待回应",
        });
    }
    #endregion

    #region send message
    /// <summary>
    /// Every request in this region is sent with a null callback. Results come back as separate
    /// pushed messages handled by the S2C methods, and team guid and id are always read from
    /// TuanZhanMgr.
    /// </summary>
    private void InviteToServer(int userId)
    {
        Action1203 action = new Action1203();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.toid = userId;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    /// <summary>
    /// Carries the current roster with the start request; the reply arrives as 1207 content in
    /// S2C1207Handle.
    /// </summary>
    private void StartTzToServer()
    {
        Action1207 action = new Action1207();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.teamPlayers = TuanZhanMgr.Instance.TeamPlayers;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    private void DisbandToServer()
    {
        Action1209 action = new Action1209();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.teamPlayers = TuanZhanMgr.Instance.TeamPlayers;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    /// <summary>
    /// Join and leave use the same 1204 action and differ only in join; the host receives them in
    /// S2C1204Handle.
    /// </summary>
    private void AcceptInviteToServer()
    {
        Action1204 action = new Action1204();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.join = true;
        action.RequestContent.userid = PlayerSelf.Instance.m_PlayerInfo.UserId;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    private void ExitToServer()
    {
        Action1204 action = new Action1204();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.join = false;
        action.RequestContent.userid = PlayerSelf.Instance.m_PlayerInfo.UserId; ;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    /// <summary>
    /// Turns TuanZhanMgr's integer result into the 1208 fields. For example, 0 gives ret true and
    /// an empty err, while 3, or any other nonzero code, gives ret false and the same fixed error
    /// text.
    /// </summary>
    private void JoinResultToServer(int toId, int ret)
    {
        Action1208 action = new Action1208();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.toid = toId;
        action.RequestContent.ret = ret == 0;
        action.RequestContent.err = ret == 0 ? string.Empty : "队伍不存在";

        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    /// <summary>
    /// Broadcasts the full roster; members apply it in S2C1205Handle.
    /// </summary>
    private void SyncTeamPlayerToServer()
    {
        Action1205 action = new Action1205();
        action.RequestContent.guid = TuanZhanMgr.Instance.TeamGuid;
        action.RequestContent.teamid = TuanZhanMgr.Instance.TeamId;
        action.RequestContent.teamPlayers = TuanZhanMgr.Instance.TeamPlayers;

        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }
    #endregion

    #region notify events
    /// <summary>
    /// Single place that raises onTuanZhanPlayerChanged, used after successful joins, leaves and
    /// roster syncs.
    /// </summary>
    private void TeamPlayerChangeNotify()
    {
        if (onTuanZhanPlayerChanged != null)
        {
            onTuanZhanPlayerChanged();
        }
    }
    #endregion

    #region old
    /// <summary>
    /// Address used by the login, room and team calls. A formal build uses Global.PlayServer and
    /// any other build uses Global.IosTestPlayServer. The profile and shop calls further down use
    /// Global.GetServerAddress instead.
    /// </summary>
    private string GetServerAddress()
    {
        string addr = string.Empty;
        if (GameVersion.IsFormalVersion())
        {
            addr = Global.PlayServer;
        }
        else
        {
            addr = Global.IosTestPlayServer;
        }
        return addr;
    }

    /// <summary>
    /// 游戏服务器登陆
    /// </summary>
    public void GameServerLogin(string name, string token)
    {
        CLogger.Log("GameServerLogin", false);
        Action1004 action = new Action1004();
        action.RequestContent.pid = name;
        action.RequestContent.token = token;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, OnGameServerLogin);
    }
    /// <summary>
    /// Does nothing when ret is false: no tip and no UI change. On success it sets up location,
    /// session and role state in that order.
    /// </summary>
    private void OnGameServerLogin(ActionResult actionResult)
    {
        Action1004.Action1004_ResponseContent act = actionResult.GetValue<Action1004.Action1004_ResponseContent>();
        CLogger.Log("登录游戏服务器：" + act.ret, false);
        if (act.ret)
        {
            #region 本地位置信息
            // Dictionary.TryGetValue writes null into each out field whose key is missing, so
            // earlier values are cleared. If country and region are both missing, Locate becomes
            // ";", which is not empty, so UploadLocation sends it as it is.
            Dictionary<string, string> res = Tools.getRegionWithIP(act.IP);
            res.TryGetValue("country", out PlayerSelf.Instance.lastCountry);
            res.TryGetValue("area", out PlayerSelf.Instance.lastArea);
            res.TryGetValue("region", out PlayerSelf.Instance.lastRegion);
            res.TryGetValue("city", out PlayerSelf.Instance.lastCity);
            res.TryGetValue("county", out PlayerSelf.Instance.lastCounty);
            PlayerSelf.Instance.Locate = string.Format("{0};{1}", PlayerSelf.Instance.lastCountry, PlayerSelf.Instance.lastRegion);
            CLogger.Log(string.Format("country = {0} area = {1} region = {2} city = {3} county = {4}", PlayerSelf.Instance.lastCountry,
                PlayerSelf.Instance.lastArea, PlayerSelf.Instance.lastRegion, PlayerSelf.Instance.lastCity, PlayerSelf.Instance.lastCounty), false);
            #endregion
            // The uid and sid from this reply go into NetWriter before the heartbeat is rebuilt,
            // so the new heartbeat is created after the new ids are in place.
            NetWriter.setUserID((ulong)act.uid);
            NetWriter.setSessionID(act.sid);
            Net.Instance.ReBuildHearbeat();
            // A role counts as existing only when RoleInfo is present and its UserId is above 0.
            // Both branches show the login UI; they differ in Valid, in whether role data is
            // synced and in whether location is uploaded.
            if (act.RoleInfo != null && act.RoleInfo.UserId > 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.Valid = true;
                PlayerSelf.Instance.m_PlayerInfo.SyncRoleInfo(act.RoleInfo);//更新信息
                UploadLocation(PlayerSelf.Instance.Locate);
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            }
            else
            {
                PlayerSelf.Instance.m_PlayerInfo.RoleName = string.Empty;
                PlayerSelf.Instance.m_PlayerInfo.Valid = false;
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            }
        }
    }

    /// <summary>
    /// callback = null
    /// </summary>
    /// <param name="roleName"></param>
    public void CreateRole(string roleName, Action<bool> callback, int sex = 0)
    {
        Action1005 action = new Action1005();
        CLogger.Log("CreateRole", false);
        action.RequestContent.name = roleName;
        action.RequestContent.sex = sex;
        action.RequestContent.KTID = string.Empty;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, (actionResult) =>
        {
            Action1005.Action1005_ResponseContent act = actionResult.GetValue<Action1005.Action1005_ResponseContent>();
            if (act.ret)
            {
                PlayerSelf.Instance.m_PlayerInfo.Valid = true;
                PlayerSelf.Instance.m_PlayerInfo.SyncRoleInfo(act.RoleInfo);
                // In maintenance mode (isWeihu) the role is marked valid and synced, but location
                // upload and SyncBaseInfoByEnter are skipped.
                if (!PlayerSelf.Instance.isWeihu)
                {
                    UploadLocation(PlayerSelf.Instance.Locate);
                    SyncBaseInfoByEnter();
                }
            }
            if (callback != null)
                callback(act.ret);
        });
    }

    /// <summary>
    /// Asks for a room server of the given type. The reply handler hides UIWaitingBlock, so callers
    /// that show it rely on the handler to close it.
    /// </summary>
    public void EnterUNETRoom(int type)
    {
        CLogger.Log("请求房间服务器地址", false);
        Action1101 action = new Action1101();
        action.RequestContent.type = type;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, OnEnterUNETRoomCallback);
    }

    /// <summary>
    /// A null reply means no free room. Result 0 connects, 1 is a level limit shown with lvLimit, 2
    /// means the room is full, and any other result gives no tip.
    /// </summary>
    private void OnEnterUNETRoomCallback(ActionResult actionResult)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
        Action1101.Action1101_ResponseContent act = actionResult.GetValue<Action1101.Action1101_ResponseContent>();
        if (act == null)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
            {
                m_Data = "暂无空闲房间,请稍后!",
            });
        }
        else
        {
            if (act.Result == 0)//分配成功
            {
                // Addr must be "host:port". For example "host:7777" gives lastRoomIp "host" and
                // lastRoomPort 7777; without a colon, the [1] index throws.
                string url = act.Addr.Split(':')[0];
                int port = int.Parse(act.Addr.Split(':')[1]);
                PlayerSelf.Instance.lastRoomIp = url;
                PlayerSelf.Instance.lastRoomPort = port;
                // Playing mode: spectating, view target and battle team id are reset before the
                // UNET client starts, so earlier spectate or team values do not carry over.
                PlayerSelf.Instance.isViewMode = false;
                PlayerSelf.Instance.RoomTeamId = 0;
                PlayerSelf.Instance.ViewTarget = 0;
                RoomClientHandle.Instance.UnetClientStart(false);

            }
            else if (act.Result == 1)//等级限制
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = string.Format("等级不足,{0}级才能进入该房间", act.lvLimit),
                });
            }
            else if (act.Result == 2)//房间已满
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "客官房间满啦，请稍等会哦！",
                });
            }
        }
    }

    /// <summary>
    /// 观看房间内比赛
    /// </summary>
    public void ViewRoom(string roomIp, int port)
    {
        PlayerSelf.Instance.lastRoomIp = roomIp;
        PlayerSelf.Instance.lastRoomPort = port;
        PlayerSelf.Instance.isViewMode = true;
        PlayerSelf.Instance.ViewTarget = 0;
        PlayerSelf.Instance.RoomTeamId = 0;
        RoomClientHandle.Instance.UnetClientStart(false);
    }
    /// <summary>
    /// 观看用户
    /// </summary>
    /// <param name="userId"></param>
    public void ViewPlayer(int userId)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock);
        Action1104 action = new Action1104();
        action.RequestContent.userid = userId;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, (actionResult) =>
        {
            Action1104.Action1104_ResponseContent act = actionResult.GetValue<Action1104.Action1104_ResponseContent>();
            if (act != null)
            {
                if (act.ret)
                {
                    string url = act.addr.Split(':')[0];
                    int port = int.Parse(act.addr.Split(':')[1]);
                    PlayerSelf.Instance.lastRoomIp = url;
                    PlayerSelf.Instance.lastRoomPort = port;
                    PlayerSelf.Instance.isViewMode = true;
                    PlayerSelf.Instance.ViewTarget = act.userid;
                    PlayerSelf.Instance.RoomTeamId = 0;
                    RoomClientHandle.Instance.UnetClientStart(false);
                }
                else
                {
                    SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = act.err
                    });
                }
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "错误"
                });
            }
        });
    }

    /// <summary>
    /// Same 1104 lookup as ViewPlayer, but it enters the user's room as a player: isViewMode false
    /// and ViewTarget 0.
    /// </summary>
    public void JoinGame(int userId)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock);
        Action1104 action = new Action1104();
        action.RequestContent.userid = userId;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, (actionResult) =>
        {
            Action1104.Action1104_ResponseContent act = actionResult.GetValue<Action1104.Action1104_ResponseContent>();
            if (act != null)
            {
                if (act.ret)
                {
                    string url = act.addr.Split(':')[0];
                    int port = int.Parse(act.addr.Split(':')[1]);
                    PlayerSelf.Instance.lastRoomIp = url;
                    PlayerSelf.Instance.lastRoomPort = port;
                    PlayerSelf.Instance.isViewMode = false;
                    PlayerSelf.Instance.ViewTarget = 0;
                    PlayerSelf.Instance.RoomTeamId = 0;
                    RoomClientHandle.Instance.UnetClientStart(false);
                }
                else
                {
                    SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = act.err
                    });
                }
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "错误"
                });
            }
        });
    }

    /// <summary>
    /// Switches from spectating to playing in the user's room. No waiting block is used, and the
    /// current UNET room is left and UIOnline hidden before the new client starts.
    /// </summary>
    public void JoinGameFromView(int userId)
    {
        Action1104 action = new Action1104();
        action.RequestContent.userid = userId;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, (actionResult) =>
        {
            Action1104.Action1104_ResponseContent act = actionResult.GetValue<Action1104.Action1104_ResponseContent>();
            if (act != null)
            {
                if (act.ret)
                {
                    string url = act.addr.Split(':')[0];
                    int port = int.Parse(act.addr.Split(':')[1]);
                    //退出当前场景
                    if (ClientScene.ready)
                    {
                        RoomClientHandle.Instance.ExitRoom();
                    }
                    //退出观战界面
                    SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIOnline);
                    //进入战斗
                    PlayerSelf.Instance.lastRoomIp = url;
                    PlayerSelf.Instance.lastRoomPort = port;
                    PlayerSelf.Instance.isViewMode = false;
                    PlayerSelf.Instance.ViewTarget = 0;
                    PlayerSelf.Instance.RoomTeamId = 0;
                    RoomClientHandle.Instance.UnetClientStart(false);
                }
                else
                {
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = act.err
                    });
                }
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "错误"
                });
            }
        });
    }

    /// <summary>
    /// 进入团队战房间
    /// </summary>
    /// <param name="url"></param>
    public void EnterTuanZhanRoom(string url, int roomTeamId)
    {
        string ip = url.Split(':')[0];
        int port = int.Parse(url.Split(':')[1]);
        PlayerSelf.Instance.lastRoomIp = ip;
        PlayerSelf.Instance.lastRoomPort = port;
        PlayerSelf.Instance.RoomTeamId = roomTeamId;
        PlayerSelf.Instance.isViewMode = false;
        PlayerSelf.Instance.ViewTarget = 0;
        RoomClientHandle.Instance.UnetClientStart(true);
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    /// <param name="roleInfo"></param>
    public void EnterGame(UserRole roleInfo)
    {
        CLogger.Log("EnterGame", false);
        Action1006 action = new Action1006();
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, OnEnterGameCallback);
    }

    private void OnEnterGameCallback(ActionResult actionResult)
    {
        UserRole roleInfo = actionResult.GetValue<UserRole>();
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
    }

    /// <summary>
    /// Sends an empty 1007 request; the reply fills the leaderboard fields in
    /// OnLeaderBoardCallback.
    /// </summary>
    public void RequestLeaderBoardData(int type)
    {
        Action1007 action = new Action1007();
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, OnLeaderBoardCallback);
    }

    /// <summary>
    /// Registers through httpHolder and shows a success or failure tip before the optional callback
    /// receives the same bool.
    /// </summary>
    public void AccountRegist(string account, string pw, Action<bool> callback)
    {
        httpHolder.AccountRegister(account, pw, (ret, rsp) =>
        {
            if (ret)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = "注册成功",
                    });
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = "注册失败",
                    });
            }
            if (callback != null)
                callback(ret);
        });
    }


    /// <summary>
    /// The credentials are stored in PlayerSelf's wh_ fields before the request goes out. The OS
    /// and client version are added from GameVersion, and platform defaults to "0".
    /// </summary>
    public void Login(string name, string pw, string platform = "0", string token = "")
    {
        CLogger.Log("登录", false);
        PlayerSelf.Instance.wh_name = name;
        PlayerSelf.Instance.wh_pw = pw;
        PlayerSelf.Instance.wh_platform = platform;
        PlayerSelf.Instance.wh_token = token;
        httpHolder.AccountLogin(name, pw, OnLoginCallback, platform, GameVersion.GetOS(), GameVersion.GetClientVer(), token);
    }

    /// <summary>
    /// 账户登陆
    /// </summary>
    /// <param name="ret"></param>
    /// <param name="rsp"></param>
    private void OnLoginCallback(bool ret, BaseRsp rsp)
    {
        CLogger.Log("登录账号服务器：" + ret, true);
        if (ret)
        {
            token = rsp.Data.Token;
            CLogger.Log("userId:" + rsp.Data.PassportId, true);
            PlayerSelf.Instance.isWeihu = rsp.Data.ServerStatus == 1 ? true : false;
            if (PlayerSelf.Instance.isWeihu)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            }
            else
            {
                TDController.SetAccount(rsp.Data.PassportId, string.Empty);
                Dictionary<string, object> cust = new Dictionary<string, object>();
                cust.Add("登录方式", lastPlatformName);
                TDController.sendCustomEvent("登陆游戏", cust);
                GameServerLogin(rsp.Data.PassportId, token);
            }
        }
        else
        {
            // On failure the pre-login UI comes back, and the server's description is shown only
            // when a response object exists.
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIPreLogin);
            if (rsp != null)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new UIFramework.ShowUIData()
                    {
                        m_Data = string.Empty + rsp.StateDescription,
                    });
            }
        }
    }

    /// <summary>
    /// Copies six rankings (wealth, kills, champion, circle owner, reputation and charm), each for
    /// day, week and all time, into eighteen PlayerSelf fields. The role info is synced only if the
    /// reply carries it.
    /// </summary>
    public void OnLeaderBoardCallback(ActionResult actionResult)
    {
        Action1007.Action1007_ResponseContent act = actionResult.GetValue<Action1007.Action1007_ResponseContent>();
        //财富
        PlayerSelf.Instance.leaderBoardLDay = act.ScoreRanking_Day;
        PlayerSelf.Instance.leaderBoardLWeek = act.ScoreRanking_Week;
        PlayerSelf.Instance.leaderBoardLSum = act.ScoreRanking_All;
        //击杀
        PlayerSelf.Instance.leaderBoardKDay = act.KillRanking_Day;
        PlayerSelf.Instance.leaderBoardKWeek = act.KillRanking_Week;
        PlayerSelf.Instance.leaderBoardKSum = act.KillRanking_All;
        //冠军
        PlayerSelf.Instance.leaderBoardCDay = act.ChampionRanking_Day;
        PlayerSelf.Instance.leaderBoardCWeek = act.ChampionRanking_Week;
        PlayerSelf.Instance.leaderBoardCSum = act.ChampionRanking_All;
        //圈主
        PlayerSelf.Instance.leaderBoardSDay = act.QzScoreRanking_Day;
        PlayerSelf.Instance.leaderBoardSWeek = act.QzScoreRanking_Week;
        PlayerSelf.Instance.leaderBoardSSum = act.QzScoreRanking_All;
        //声望
        PlayerSelf.Instance.leaderBoardDDay = act.MatchScore_Day;
        PlayerSelf.Instance.leaderBoardDWeek = act.MatchScore_Week;
        PlayerSelf.Instance.leaderBoardDSum = act.MatchScore_All;
        //魅力
        PlayerSelf.Instance.leaderBoardMDay = act.Charm_Day;
        PlayerSelf.Instance.leaderBoardMWeek = act.Charm_Week;
        PlayerSelf.Instance.leaderBoardMSum = act.Charm_All;
        if (act.RoleInfo != null)
        {
            PlayerSelf.Instance.m_PlayerInfo.SyncRoleInfo(act.RoleInfo);
        }
    }


    public void RequestNoticeBoardInfo()
    {
        Action1013 action = new Action1013();
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, RequestNoticeBoardInfoCallback);
    }

    /// <summary>
    /// Replaces the cached notices with the reply's list; the notice board UI reads
    /// PlayerSelf.noticeBoard.
    /// </summary>
    private void RequestNoticeBoardInfoCallback(ActionResult actionResult)
    {
        Action1013.Action1013_ResponseContent act = actionResult.GetValue<Action1013.Action1013_ResponseContent>();
        PlayerSelf.Instance.noticeBoard = act.Notices;
    }


    /// <summary>
    /// 上传位置信息
    /// </summary>
    /// <param name="locate"></param>
    public void UploadLocation(string locate)
    {
        if (string.IsNullOrEmpty(locate))
        {
            locate = "中国";
        }
        Action1020 action = new Action1020();
        action.RequestContent.Location = locate;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, null);
    }

    /// <summary>
    /// Sends nothing when the image URL is null or empty. Result codes: 0 applies the photo action
    /// locally, 1 album full, 2 failed, 3 photo not found, 4 review failed. onPhotoOperate fires
    /// after any code.
    /// </summary>
    public void SetPhoto(string imgurl, int action)
    {
        if (string.IsNullOrEmpty(imgurl))
            return;
        Action1021 act = new Action1021();
        act.RequestContent.ImgAddr = imgurl;
        act.RequestContent.ActionType = action;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), act, (actionResult) =>
        {
            Action1021.Action1021_ResponseContent a = actionResult.GetValue<Action1021.Action1021_ResponseContent>();
            if (a.Result == 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.PhotoOperate(a.ActionType, imgurl);
            }
            else if (a.Result == 1)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "相册已满"
                });
            }
            else if (a.Result == 2)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "失败"
                });
            }
            else if (a.Result == 3)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "不存在此照片"
                });
            }
            else if (a.Result == 4)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "审核失败"
                });
            }
            if (onPhotoOperate != null)
                onPhotoOperate(a.Result == 0, a.ActionType);
        });
    }

    /// <summary>
    /// The local head image index and URL change only on Result 0, but onPlayerInfoUpdate is raised
    /// on both outcomes, so listeners may redraw unchanged data.
    /// </summary>
    public void SetHeadImg(int index, string url)
    {
        Action1022 act = new Action1022();
        act.RequestContent.ImgIndex = index;
        act.RequestContent.ImgAddr = url;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), act, (actionResult) =>
        {
            Action1022.Action1022_ResponseContent a = actionResult.GetValue<Action1022.Action1022_ResponseContent>();
            if (a.Result == 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex = index;
                PlayerSelf.Instance.m_PlayerInfo.HeadImg = url;
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = "头像设置成功",
                });
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = "头像设置失败",
                    });
            }
            if (onPlayerInfoUpdate != null)
                onPlayerInfoUpdate();
        });
    }
    /// <summary>
    /// op_type chooses which of name, sex and describe the server edits. Whatever ret says, the
    /// returned RoleInfo is synced, so local data follows the server's view after a rejected edit
    /// too.
    /// </summary>
    public void SetBaseInfo(int type, string name, int sex, string des)
    {
        Action1008 act = new Action1008();
        act.RequestContent.op_type = type;
        act.RequestContent.name = name;
        act.RequestContent.sex = sex;
        act.RequestContent.describe = des;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), act, (actionResult) =>
        {
            Action1008.Action1008_ResponseContent a = actionResult.GetValue<Action1008.Action1008_ResponseContent>();
            if (!a.ret)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                {
                    m_Data = a.err,
                });
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = "修改成功",
                    });
            }
            PlayerSelf.Instance.m_PlayerInfo.SyncRoleInfo(a.RoleInfo);
            if (onBaseInfoEdit != null)
                onBaseInfoEdit();
        });
    }
    /// <summary>
    /// Sends the requests a newly entered player needs: leaderboard, notices, buffs and mail,
    /// registers the mail update handler and fetches the player's own info. The own-info callback
    /// hides the waiting block and starts the login pop-up chain.
    /// </summary>
    public void SyncBaseInfoByEnter()
    {
        RequestLeaderBoardData(1);
        RequestNoticeBoardInfo();
        PlayerSelf.Instance.m_PlayerInfo.RequestBuffs();
        PlayerSelf.Instance.m_PlayerInfo.Email.RequestEmails();
        PlayerSelf.Instance.m_PlayerInfo.Email.RegistUpdateHandler();
        RequestTargetInfo(PlayerSelf.Instance.m_PlayerInfo.UserId, (data) =>
        {
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
            OnGameLoginComplete();
        });
        // Team state None is moved to Free here, so the team battle checks start from the idle
        // state.
        if (TuanZhanMgr.Instance.State == TzState.None)
        {
            //设置默认状态
            TuanZhanMgr.Instance.State = TzState.Free;
        }
    }
    #endregion

    /// <summary>
    /// Entry to the pop-up chain once the player's own info has arrived.
    /// </summary>
    private void OnGameLoginComplete()
    {
        LoginEventsHandle();
    }

    /// <summary>
    /// Re-enters the chain when a pop-up closes, so the next pop-up in line can be shown.
    /// </summary>
    private void OnDialogUIClosed(UIId uid)
    {
        LoginEventsHandle();
    }
    /// <summary>
    /// 登录相关事件处理
    /// </summary>
    private void LoginEventsHandle()
    {
        if (!PlayerSelf.Instance.m_AutoPopNotice)
        {
            PlayerSelf.Instance.m_AutoPopNotice = true;
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UINoticeBoard, (data) =>
            {
                //签到逻辑
                OnDialogUIClosed(UIId.UINoticeBoard);
            });
        }
        else if (!PlayerSelf.Instance.m_AutoPopSign)
        {
            PlayerSelf.Instance.m_AutoPopSign = true;
            if (!PlayerSelf.Instance.m_PlayerInfo.Sign.signToday)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIFuli);
            }
        }
    }

    #region camp
    /// <summary>
    /// 请求目标玩家信息
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="callback"></param>
    public void RequestTargetInfo(int userId, Action<UserRole> callback = null)
    {
        Action1014 action = new Action1014();
        action.RequestContent.UserId = userId;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1014.Action1014_ResponseContent act = actionResult.GetValue<Action1014.Action1014_ResponseContent>();
            if (act != null && act.RoleInfo != null)
            {
                if (act.RoleInfo.UserId == PlayerSelf.Instance.m_PlayerInfo.UserId)
                {
                    PlayerSelf.Instance.m_PlayerInfo.SyncRoleInfo(act.RoleInfo);
                    if (onPlayerInfoUpdate != null)
                        onPlayerInfoUpdate();
                }
                else
                {
                    if (onOtherInfoCallback != null)
                    {
                        onOtherInfoCallback(act.RoleInfo);
                    }
                }
                if (callback != null)
                {
                    callback(act.RoleInfo);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }
    /// <summary>
    /// 请求社交信息
    /// </summary>
    /// <param name="userId"></param>
    public void RequestTargetSocial(int userId)
    {
        Action1018 action = new Action1018();
        action.RequestContent.UserId = userId;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1018.Action1018_ResponseContent act = actionResult.GetValue<Action1018.Action1018_ResponseContent>();
            if (act.FansList == null)
            {
                if (userId == PlayerSelf.Instance.m_PlayerInfo.UserId)
                {
                    PlayerSelf.Instance.m_PlayerInfo.Social.SyncSocial(null, null);
                }
                if (onSocialUpdate != null)
                {
                    onSocialUpdate(userId, null);
                }
            }
            else
            {
                if (act.FansList.UserId == PlayerSelf.Instance.m_PlayerInfo.UserId)
                {
                    PlayerSelf.Instance.m_PlayerInfo.Social.SyncSocial(act.FansList, act.EnemyList);
                }
                if (onSocialUpdate != null)
                {
                    onSocialUpdate(act.FansList.UserId, act.FansList);
                }
            }
        });
    }
    /// <summary>
    /// 请求敌人列表
    /// </summary>
    public void RequestEnemies()
    {
        Action1024 action = new Action1024();
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1024.Action1024_ResponseContent act = actionResult.GetValue<Action1024.Action1024_ResponseContent>();
            if (act != null && act.EnemyList != null)
            {
                if (onEnemyListUpdate != null)
                {
                    onEnemyListUpdate(act.EnemyList);
                }
            }
            else
            {
                if (onEnemyListUpdate != null)
                {
                    onEnemyListUpdate(null);
                }
            }
        });
    }
    /// <summary>
    /// 修改性别
    /// </summary>
    /// <param name="sex"></param>
    public void ChangeSex(int sex)
    {
        Action1023 action = new Action1023();
        action.RequestContent.Sex = sex;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1023.Action1023_ResponseContent act = actionResult.GetValue<Action1023.Action1023_ResponseContent>();
            if (act.Result == 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.Sex = sex;
            }
            if (onSexChanged != null)
            {
                onSexChanged(act.Result, sex);
            }
        });
    }

    /// <summary>
    /// Fetches the list of watchable players and rooms for a type. Missing content is reported to
    /// the callback as type -1 with null lists, and the waiting block is hidden in both cases.
    /// </summary>
    public void RequestRoomView(int type, Action<int, List<WatchUser>, List<P_RoomInfo>> callback)
    {
        Action1103 action = new Action1103();
        action.RequestContent.type = type;
        ProtocolManager.HttpPackageRequest(GetServerAddress(), action, (actionResult) =>
        {
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
            Action1103.Action1103_ResponseContent act = actionResult.GetValue<Action1103.Action1103_ResponseContent>();
            if (act != null)
            {
                if (callback != null)
                {
                    callback(act.type, act.playerList, act.roomList);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(-1, null, null);
                }
            }
        });
    }
    /// <summary>
    /// 关注操作
    /// </summary>
    /// <param name="actionType"></param>
    /// <param name="ids"></param>
    public void SocialFocusOperate(int actionType, List<int> ids)
    {
        //目标
        if(actionType == 0)
        {
            TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET5);
        }

        Action1019 action = new Action1019();
        action.RequestContent.ActionType = actionType;
        action.RequestContent.UserId = ids;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1019.Action1019_ResponseContent act = actionResult.GetValue<Action1019.Action1019_ResponseContent>();
            if (act.Result == 0)
            {
                // After a follow succeeds, the player's own social data is fetched again, while a
                // cancel is applied locally with the server's list of user ids.
                if (act.ActionType == 0)//关注
                {
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = "关注成功"
                    });
                    Instance.RequestTargetSocial(PlayerSelf.Instance.m_PlayerInfo.UserId);
                }
                else if (act.ActionType == 1)//取消
                {
                    PlayerSelf.Instance.m_PlayerInfo.Social.CancelGuanZhu(act.UserId);
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = "取消关注成功"
                    });
                }
            }
            else
            {
                // Failure tips are shown only for follow: Result 1 means the role does not exist,
                // and any other nonzero code gets a generic failure text. A failed cancel shows
                // nothing.
                if (act.ActionType == 0)//关注
                {
                    string err;
                    if (act.Result == 1)
                    {
                        err = "角色不存在";
                    }
                    else
                    {
                        err = "关注失败";
                    }
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData()
                    {
                        m_Data = err
                    });
                }
            }
            if (onSocialActionComplete != null)
            {
                onSocialActionComplete(act.Result, act.ActionType);
            }
        });
    }

    /// <summary>
    /// The gift stock is resynced from GiftId and num in the reply before onGiftSendHandler runs,
    /// whatever ret is.
    /// </summary>
    public void SendGift(int toId, int giftId, int num)
    {
        Action1009 action = new Action1009();
        action.RequestContent.ToId = toId;
        action.RequestContent.GiftId = giftId;
        action.RequestContent.num = num;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1009.Action1009_ResponseContent act = actionResult.GetValue<Action1009.Action1009_ResponseContent>();

            PlayerSelf.Instance.m_PlayerInfo.XiaoHao.SyncItem(act.GiftId, act.num);
            if (onGiftSendHandler != null)
            {
                onGiftSendHandler(act.ret, act.toid, act.Charm);
            }
        });
    }

    /// <summary>
    /// On success the reply's coins and diamonds are applied, then ItemBuff is given to both the
    /// skin and the consumable stores (true for the skin purchase path, false for the stock path).
    /// The purchase is then reported to analytics when a props record exists for the id.
    /// </summary>
    public void ItemBuy(int eid, int num)
    {
        Action1017 action = new Action1017();
        action.RequestContent.ItemId = eid;
        action.RequestContent.Count = num;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1017.Action1017_ResponseContent act = actionResult.GetValue<Action1017.Action1017_ResponseContent>();
            if (act.Result == 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.SyncRes(act.Coin, act.Diamonds);
                PlayerSelf.Instance.m_PlayerInfo.Skin.SyncSkin(act.ItemBuff, true);
                PlayerSelf.Instance.m_PlayerInfo.XiaoHao.SyncItem(act.ItemBuff, false);
                if (onItemBuyHandler != null)
                {
                    onItemBuyHandler(act.ItemBuff.ItemId, act.Result);
                }
                if (onPlayerInfoUpdate != null)
                {
                    onPlayerInfoUpdate();
                }
                //统计
                DataProps prop = DataCache.GetPropsById(eid);
                if (prop != null)
                {
                    TDController.purchaseItem(prop.name, num, prop.money, prop.moneytype == 1);
                }
            }
            else
            {
                if (onItemBuyHandler != null)
                {
                    onItemBuyHandler(-1, act.Result);
                }
            }
        });
    }

    /// <summary>
    /// Uses a buff or item; on Result 0 the skin data is synced from the reply with the
    /// non-purchase flag. onItemUseHandler fires after any result.
    /// </summary>
    public void ItemBuffUse(int eid, int num)
    {
        Action1016 action = new Action1016();
        action.RequestContent.ItemId = eid;
        action.RequestContent.UseCount = num;

        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1016.Action1016_ResponseContent act = actionResult.GetValue<Action1016.Action1016_ResponseContent>();
            if (act.Result == 0)
            {
                PlayerSelf.Instance.m_PlayerInfo.Skin.SyncSkin(act.ItemBuff, false);
            }
            if (onItemUseHandler != null)
            {
                onItemUseHandler(act.ItemId, act.Result);
            }
        });
    }

    /// <summary>
    /// 请求选人面板
    /// </summary>
    /// <param name="type">0=自己好友，1=敌人</param>
    /// <param name="callback"></param>
    public void ReqTzSelection(int type, Action<int, List<SimpleUser>> callback = null)
    {
        Action1210 action = new Action1210();
        action.RequestContent.type = type;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1210.Action1210_ResponseContent act = actionResult.GetValue<Action1210.Action1210_ResponseContent>();
            if (act != null && act.list != null)
            {
                if (callback != null)
                {
                    callback(act.type, act.list);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(act != null ? act.type : type, null);
                }
            }
        });
    }

    /// <summary>
    /// Builds a ShortInfo from the 1206 reply; sex 1 maps to IsMale true and any other value to
    /// false. The callback gets null when the reply is missing, and nothing is built when there is
    /// no callback.
    /// </summary>
    public void ReqShortInfo(int userId, Action<RoleInfoHandle.ShortInfo> callback = null)
    {
        Action1206 action = new Action1206();
        action.RequestContent.userid = userId;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), action, (actionResult) =>
        {
            Action1206.Action1206_ResponseContent act = actionResult.GetValue<Action1206.Action1206_ResponseContent>();
            if (act != null)
            {
                if (callback != null)
                {
                    RoleInfoHandle.ShortInfo info = new RoleInfoHandle.ShortInfo();
                    info.UserId = act.userid;
                    info.RoleName = act.name;
                    info.IsMale = act.sex == 1;
                    info.HeadImgUrl = act.icon;
                    info.HeadImgIndex = act.iconIndex;
                    info.MatchScore = act.matchScore;
                    callback(info);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }
    #endregion

    #region target
    /// <summary>
    /// 完成单个子目标
    /// </summary>
    /// <param name="target"></param>
    public void CompleteTarget(int target)
    {
        Action1026 act = new Action1026();
        act.RequestContent.type = 2;
        act.RequestContent.target = target;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act, null);
    }
    #endregion

    #region sign qifu
    /// <summary>
    /// Type 0 of 1026; no callback is given here.
    /// </summary>
    public void Sign()
    {
        Action1026 act = new Action1026();
        act.RequestContent.type = 0;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act, null);
    }

    /// <summary>
    /// Type 1 of 1026, matching the lottery branch of S2C1026Handle.
    /// </summary>
    public void Qifu()
    {
        Action1026 act = new Action1026();
        act.RequestContent.type = 1;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act, null);
    }

    /// <summary>
    /// Type 3 of 1026, matching the branch of S2C1026Handle that updates ShareAwardNum.
    /// </summary>
    public void ShardAward()
    {
        Action1026 act = new Action1026();
        act.RequestContent.type = 3;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act, null);
    }
    #endregion

    #region 玩家控制
    /// <summary>
    /// Relays the death to subscribers; this class keeps no state of its own about it.
    /// </summary>
    public void OnPlayerDead()
    {
        if (onPlayerDead != null)
        {
            onPlayerDead();
        }
    }
    /// <summary>
    /// Relays the end of a match to subscribers, in the same way as OnPlayerDead.
    /// </summary>
    public void OnGameOver()
    {
        if (onGameOver != null)
        {
            onGameOver();
        }
    }
    #endregion
}
