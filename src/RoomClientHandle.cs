/*
 * Runs the client side of a game-room connection on top of UNET's NetworkManager: it starts and
 * tears down the client, logs in, and routes each server message either to a static event or to a
 * scene object found by netId in ClientScene.objects. UnetClientStart calls StartClient, which
 * reaches OnStartClient to register the handlers; OnClientConnect then readies the connection and
 * sends the login, and MsgHandle_EntryRoomResult builds the map and adds the player. Heartbeat
 * messages refresh a timestamp that Update checks every frame while startClient is set. room_type
 * is written by initMap and read again when the game-over result screen is chosen. Other scripts
 * reach the single live component through the static Instance.
 */
using System;
using System.Collections.Generic;
using Game;
using UIFramework;
using UnityEngine;
using UnityEngine.Networking;

public class RoomClientHandle : NetworkManager
{
    /// <summary>
    /// Instantiated by initMap when the room type is ROOM_APP.
    /// </summary>
    public UnityEngine.Object preMap1;
    /// <summary>
    /// Instantiated by initMap for ROOM_LIMIT, ROOM_PROPS, ROOM_DUOQI and ROOM_TZ rooms.
    /// </summary>
    public UnityEngine.Object preMap2;
    /// <summary>
    /// Set only in initMap. It picks the map prefab there and later the result screen in
    /// MsgHandle_GameOverBc, and CurRoomType exposes it.
    /// </summary>
    private int room_type;
    /// <summary>
    /// These events are static, so they outlive any instance, and a subscriber stays referenced
    /// until it unsubscribes. Every handler below checks for null before raising one, so raising
    /// with no subscribers is a no-op.
    /// </summary>
    public static event Action<int> onRoomLeftTimeUpdate;
    public static event Action<int> onRoomKillNumUpdate;
    public static event Action<Vector2> onTargetPointUpdate;
    public static event Action<int[], Vector2[]> onOtherPointUpdate;
    public static event Action<PlayerSimple[]> onViewerListUpdate;
    public static event Action<StatInfo> onPlayerStatInfo;
    public static event Action<StateSync> onPlayerStateSync;
    public static event Action<string[], uint[]> onLeaderBoardUpdate;
    public static event Action<int> onFPSUpdate;
    public static event Action<string, int> onViewerChanged;
    public static event Action<int> onViewerCountChanged;
    public static event Action<TalkData> onDanmuReceived;

    /// <summary>
    /// The heartbeat check runs only between UnetClientStart and Disconnect. Once 5 seconds pass
    /// without a heartbeat, CheckTimeOut asks for UIDisconnect again on every frame, because
    /// nothing here resets the timestamp or stops the client.
    /// </summary>
    public void Update()
    {
        if (startClient)
        {
            CheckTimeOut();
        }
    }

    /// <summary>
    /// Stays -1 until initMap records the room granted by the server.
    /// </summary>
    private int room_id = -1;
    private static RoomClientHandle instance;

    public static RoomClientHandle Instance {get {return instance;}}

    /// <summary>
    /// Whichever instance wakes last becomes the one returned by Instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIQueryVersion);
    }

    /// <summary>
    /// Returns -1 rather than a round-trip time when no client exists or the client is not
    /// connected.
    /// </summary>
    public int GetRtt()
    {
        if (nc != null && nc.isConnected)
        {
            return nc.GetRTT();
        }
        return -1;
    }

    private GameObject map;
    NetworkClient nc;
    private bool startClient;

    /// <summary>
    /// Call it with force set to true to skip the 3-second click throttle. Example: a call at t=10
    /// sets startCD to 13, so a normal call at t=11.5 only shows a tip and hides UIWaitingBlock.
    /// </summary>
    public void UnetClientStart(bool force = false)
    {
        CLogger.Log(string.Format("[房间服务器] ip=[{0}] port=[{1}]", PlayerSelf.Instance.lastRoomIp, PlayerSelf.Instance.lastRoomPort), true);
        if (!force && Time.realtimeSinceStartup < startCD)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData { m_Data = "点的太快了" });
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
            return;
        }
        startCD = Time.realtimeSinceStartup + 3f;

        UILogin login = SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UILogin) as UILogin;
        if (login) {login.EnterRoomFrozen();}
        
        // Disconnect does work only while startClient is still true. It therefore has to run
        // before the flag is set again, so that the earlier session is logged out and its
        // transport shut down before NetworkTransport.Init.
        Disconnect();
        startClient = true;
        // Without this reset, a heartbeat time left from an earlier session could exceed the
        // 5-second limit on the first Update and show the disconnect UI at once.
        heartbeatTimeRecord = Time.realtimeSinceStartup;
        NetworkTransport.Init();

        // With no stored room IP, the networkAddress and networkPort already on the manager are
        // used as they are.
        if (!string.IsNullOrEmpty(PlayerSelf.Instance.lastRoomIp))
        {
            networkAddress = PlayerSelf.Instance.lastRoomIp;
            networkPort = PlayerSelf.Instance.lastRoomPort;
        }

        logLevel = Global.loglevel;

        // The match info is null and the connection config comes from GameConfig. The base manager
        // then calls OnStartClient with the new client.
        StartClient(null, Game.GameConfig.getConnConfig());
    }

    /// <summary>
    /// Keeps the client in nc for GetRtt and Disconnect. Handlers are registered before the base
    /// call so that they are in place before any message from this connection is handled.
    /// </summary>
    public override void OnStartClient(NetworkClient client)
    {
        CLogger.Log("OnStartClient");
        nc = client;
        RegisterClientMsg(client);
        base.OnStartClient(client);
    }

    /// <summary>
    /// Each message id is mapped to the handler that reads that message type. A message type with
    /// no entry here gets no handler from this class.
    /// </summary>
    public void RegisterClientMsg(NetworkClient client)
    {
        CLogger.Log("注册房间客户端接收消息");
        client.RegisterHandler(EntryRoomResult.MsgId, MsgHandle_EntryRoomResult);
        client.RegisterHandler(BroadcastMsg.MsgId, MsgHandle_Broadcast);
        client.RegisterHandler(SyncAreaFoodMsg.MsgId, MsgHandle_AreaFood);
        client.RegisterHandler(SyncSnakeBodyMsg.MsgId, MsgHandle_SnakeInfo);
        client.RegisterHandler(SyncSnakePosMsg.MsgId, MsgHandle_SnakePos);
        client.RegisterHandler(AddNewFoodToClient.MsgId, MsgHandle_AddFood);
        client.RegisterHandler(SnakesEatFoodsMsg.MsgId, MsgHandle_EatFood);
        client.RegisterHandler(SnakeEatMsg.MsgId, MsgHandle_EatFoodSingle);
        client.RegisterHandler(ChangeAccMode.MsgId, MsgHandle_ChangeState);
        client.RegisterHandler(LeaderBroadData.MsgId, MsgHandle_LeaderBroad);
        client.RegisterHandler(EntryResult.MsgId, MsgHandle_EntryResult);
        client.RegisterHandler(ReadyPlay.MsgId, MsgHandle_Ready);
        client.RegisterHandler(SnakeDead.MsgId, MsgHandle_Dead);
        client.RegisterHandler(GameOverBc.MsgId, MsgHandle_GameOverBc);
        client.RegisterHandler(CollisionDebug.MsgId, MsgHandle_DrawCollision);
        client.RegisterHandler(TargetInfo.MsgId, MsgHandle_TargetInfo);
        client.RegisterHandler(SnakeEatPropMsg.MsgId, MsgHandle_EatProp);
        client.RegisterHandler(BulletScreen.MsgId, MsgHandle_BulletScreen);
        client.RegisterHandler(QueryRsp.MsgId, MsgHandle_QueryRsp);
        client.RegisterHandler(StateSync.MsgId, MsgHandle_StateSync);
        client.RegisterHandler(StatInfo.MsgId, MsgHandle_StatInfo);
        client.RegisterHandler(AiDebug.MsgId, MsgHandle_AiDebug);
        client.RegisterHandler(Heartbeat.MsgId, MsgHandle_heartbeat);
        client.RegisterHandler(WatcherExit.MsgId, MsgHandle_WatcherExit);
        client.RegisterHandler(SyncOtherPos.MsgId, MsgHandle_SyncOtherPos);
    }

    /// <summary>
    /// This sender and the next two go through the local player's connection, so they need
    /// GameControllerClient.current.player to exist. All three use channel 2, the same channel as
    /// the login and logout messages.
    /// </summary>
    public void sendBulletScreen(string content)
    {
        C2S_BulletScreen message = new C2S_BulletScreen();
        message.content = content;

        NetworkConnection connectionToServer = GameControllerClient.current.player.connectionToServer;
        connectionToServer.SendByChannel(C2S_BulletScreen.MsgId, message, 2);
    }

    /// <summary>
    /// Sends the target player's net id and name so the server can set the player this viewer
    /// watches.
    /// </summary>
    public void setWatcher(uint netid, string uname)
    {
        C2S_SetWatcher message = new C2S_SetWatcher();
        message.nid = netid;
        message.name = uname;

        NetworkConnection connectionToServer = GameControllerClient.current.player.connectionToServer;
        connectionToServer.SendByChannel(C2S_SetWatcher.MsgId, message, 2);
    }

    /// <summary>
    /// The reply arrives as a QueryRsp of type PLAYERLISET and is passed on through
    /// onViewerListUpdate.
    /// </summary>
    public void queryPlayerList()
    {
        C2S_Query message = new C2S_Query();
        message.qt = QueryType.PLAYERLISET;

        NetworkConnection connectionToServer = GameControllerClient.current.player.connectionToServer;
        connectionToServer.SendByChannel(C2S_Query.MsgId, message, 2);
    }

    /// <summary>
    /// Unlike Disconnect, this variant is gated on ClientScene.ready instead of startClient, and it
    /// leaves startClient unchanged. Update therefore keeps running the heartbeat check after this
    /// call.
    /// </summary>
    public void Disconnect1()
    {
        if (ClientScene.ready)
        {
            if (ClientScene.readyConnection != null && ClientScene.readyConnection.isReady && ClientScene.readyConnection.isConnected)
            {
                ClientScene.readyConnection.SendByChannel(C2S_Logout.MsgId, new C2S_Logout(), 2);

                ClientScene.readyConnection.Disconnect();
            }
            ClientScene.ClearSpawners();
            ClientScene.DestroyAllClientObjects();
            if (nc != null)
            {
                nc.Shutdown();
                nc = null;
            }
            NetworkTransport.Shutdown();
        }
    }

    /// <summary>
    /// The logout message goes out before the connection is closed, so that the server can receive
    /// it. Spawners and client objects are cleared only when the scene is ready, while the
    /// transport and client are always shut down. A second call does nothing because startClient is
    /// already false.
    /// </summary>
    public void Disconnect()
    {
        if (startClient)
        {
            if (ClientScene.ready)
            {
                if (ClientScene.readyConnection != null && ClientScene.readyConnection.isReady && ClientScene.readyConnection.isConnected)
                {
                    ClientScene.readyConnection.SendByChannel(C2S_Logout.MsgId, new C2S_Logout(), 2);

                    ClientScene.readyConnection.Disconnect();
                }
                ClientScene.ClearSpawners();
                ClientScene.DestroyAllClientObjects();
            }
            NetworkTransport.Shutdown();
            startClient = false;
            if (nc != null)
            {
                nc.Shutdown();
                nc = null;
            }
        }
    }

    /// <summary>
    /// After disconnecting, the children of the object tagged SnakeBodyHandler are deactivated, not
    /// destroyed. A missing tagged object is skipped.
    /// </summary>
    public void ExitRoom()
    {
        Disconnect();
        GameObject body = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
        if (body != null)
        {
            for (int i = 0; i < body.transform.childCount; i++)
            {
                GameObject ob = body.transform.GetChild(i).gameObject;
                ob.SetActive(false);
            }
        }

    }

    /// <summary>
    /// The play-again request is sent only when a player and its connection exist. Any exception is
    /// swallowed, so a failed request is silent.
    /// </summary>
    public void Revive()
    {
        try
        {
            C2S_OptPlayAgain message = new C2S_OptPlayAgain();
            if (GameControllerClient.current.player != null && GameControllerClient.current.player.connectionToServer != null)
            {
                GameControllerClient.current.player.connectionToServer.SendByChannel(C2S_OptPlayAgain.MsgId, message, 2);
            }
        }
        catch { }
    }

    /// <summary>
    /// Shows a chest animation 2 units above the position of the prop that was eaten. The object is
    /// destroyed only from the callback that runs when the animation state "start" ends.
    /// </summary>
    public void MsgHandle_EatProp(NetworkMessage message)
    {
        SnakeEatPropMsg msg = message.ReadMessage<SnakeEatPropMsg>();
        Vector2 pos = msg.pos;

        GameObject aniObj = GameObject.Instantiate(GameResMgr.Instance.GetObject("BaoXiangAni"));
        aniObj.transform.position = pos + Vector2.up * 2;
        aniObj.transform.localScale = Vector3.one;
        aniObj.transform.localEulerAngles = Vector3.zero;
        Animator animator = aniObj.GetComponent<Animator>();
        if (animator != null)
        {
            NormalStateMachine machie = animator.GetBehaviour<NormalStateMachine>();
            if (machie != null)
            {
                machie.PlayAnimation(animator, "start", () =>
                {
                    GameObject.Destroy(aniObj);
                });
            }
        }
    }

    /// <summary>
    /// Example: the last heartbeat came at t=100, so at t=105.1 the gap is over 5 seconds,
    /// UIDisconnect is shown and the method returns true.
    /// </summary>
    public bool CheckTimeOut()
    {
        if (Time.realtimeSinceStartup - heartbeatTimeRecord > 5f)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDisconnect);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes on two arrays, ids and positions, as received. The code implies they pair by index.
    /// </summary>
    public void MsgHandle_SyncOtherPos(NetworkMessage message)
    {
        SyncOtherPos msg = message.ReadMessage<SyncOtherPos>();
        if (onOtherPointUpdate != null)
        {
            onOtherPointUpdate(msg.Ids, msg.Pos);
        }
    }

    private float heartbeatTimeRecord;
    /// <summary>
    /// The message body is never read, because only the time of arrival matters.
    /// </summary>
    public void MsgHandle_heartbeat(NetworkMessage message)
    {
        heartbeatTimeRecord = Time.realtimeSinceStartup;
    }

    public void MsgHandle_WatcherExit(NetworkMessage message)
    {
        // The message is read and the prompt shown only while UIOnline is on screen. When the user
        // confirms, the handler hides UIOnline, exits the room if the scene is still ready, and
        // returns to login.
        if (SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UIOnline) != null)
        {
            WatcherExit msg = message.ReadMessage<WatcherExit>();
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITipsWithSure, data: new ShowUIData
            {
                m_Data = $"您观战的玩家{msg.WatcherName}已退出游戏房间"
            }, callback: (CallbackData data) =>
            {
                SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIOnline);
                if (ClientScene.ready)
                {
                    Instance.ExitRoom();
                }
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            });
        }
    }

    /// <summary>
    /// An AiDebug message whose netId is not spawned on this client is ignored.
    /// </summary>
    public void MsgHandle_AiDebug(NetworkMessage message)
    {
        AiDebug msg = message.ReadMessage<AiDebug>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            SnakeController controller = ClientScene.objects[msg.netId].gameObject.GetComponent<SnakeController>();
            controller.ShowDebugTip(msg.info);
        }
    }

    public void MsgHandle_StatInfo(NetworkMessage message)
    {
        StatInfo msg = message.ReadMessage<StatInfo>();

        // The length is rounded up. Example: 12.2 becomes 13, which replaces Length_History only
        // if it is larger and the player is not in view mode.
        int len = Mathf.CeilToInt(msg.len);

        if (!PlayerSelf.Instance.isViewMode && len > PlayerSelf.Instance.m_PlayerInfo.Length_History)
        {
            PlayerSelf.Instance.m_PlayerInfo.Length_History = len;
        }

        // Subscribers receive the raw message whether or not the history was updated.
        if (onPlayerStatInfo != null)
        {
            onPlayerStatInfo(msg);
        }
    }

    public void MsgHandle_StateSync(NetworkMessage message)
    {
        StateSync msg = message.ReadMessage<StateSync>();

        if (onPlayerStateSync != null)
        {
            onPlayerStateSync(msg);
        }
    }

    /// <summary>
    /// The query type picks the event. PLAYERLISET carries the player list and WATCHERTARGET the
    /// watched player's name and id. Any other type raises nothing.
    /// </summary>
    public void MsgHandle_QueryRsp(NetworkMessage message)
    {
        QueryRsp msg = message.ReadMessage<QueryRsp>();
        Debug.Log("收到玩家列表:" + msg.players.Length);
        if (msg.qt == QueryType.PLAYERLISET)
        {
            if (onViewerListUpdate != null)
            {
                onViewerListUpdate(msg.players);
            }
        }
        if (msg.qt == QueryType.WATCHERTARGET)
        {
            if (onViewerChanged != null)
            {
                onViewerChanged(msg.WatcherTargetName, msg.WatcherId);
            }
        }
    }

    public void MsgHandle_BulletScreen(NetworkMessage message)
    {
        BulletScreen msg = message.ReadMessage<BulletScreen>();

        Debug.Log("收到弹幕:" + msg.content);

        string newContent = msg.content;
        // The replacement text "**" is applied to the content in place, so both the on-screen line
        // and the TalkData carry the filtered text.
        DataCache.SensetiveReplace(ref newContent, "**");
        if (PlayerSelf.Instance.isDanMuOn)//是否开启弹幕
        {
            // Random.Range with int bounds excludes the upper bound, so the size is between 26 and
            // 39.
            UIDanMu.Play(newContent, UIDanMu.RandomColor(), UnityEngine.Random.Range(26, 40));   //增加弹幕
        }
        // The chat record is built and sent to subscribers even when the on-screen display is
        // switched off.
        TalkData data = new TalkData();
        data.UserId = msg.uid;
        data.RoleName = msg.name;
        data.Content = newContent;
        data.HeadImg = msg.HeadImg;
        data.HeadImgIndex = msg.HeadImgIndex;
        data.SendTime = DateTime.Now;
        if (onDanmuReceived != null)
        {
            onDanmuReceived(data);
        }

        TDController.sendCustomEvent("弹幕", null);
    }

    public void MsgHandle_TargetInfo(NetworkMessage message)
    {
        TargetInfo msg = message.ReadMessage<TargetInfo>();

        if (onTargetPointUpdate != null)
        {
            onTargetPointUpdate(msg.pos);
        }
    }

    /// <summary>
    /// Holds the collision points decoded from the last CollisionDebug message. Each new message
    /// clears it, and OnDrawGizmos draws its contents.
    /// </summary>
    private List<Vector2> lst = new List<Vector2>();
    public void MsgHandle_DrawCollision(NetworkMessage message)
    {
        CollisionDebug msg = message.ReadMessage<CollisionDebug>();
        lst.Clear();
        for (int i = 0; i < msg.CollisonInfos.Length; i++)
        {
            if (msg.CollisonInfos[i] != 0)
            {
                // Each int packs x in the bits above 16 and y in the low 16 bits. Example: (3 <<
                // 16) | 5 = 196613 decodes to (3, 5). Zero entries are skipped, so the point (0,
                // 0) is never drawn.
                lst.Add(new Vector2(msg.CollisonInfos[i] >> 16, msg.CollisonInfos[i] & 0x00FFFF));
            }
        }
    }

    /// <summary>
    /// Draws a sphere of radius 1 at each decoded point. Gizmos appear only where Unity renders
    /// them, such as the editor Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        foreach (Vector2 pos in lst)
        {
            Gizmos.DrawSphere(pos, 1);
        }
    }

    public void MsgHandle_GameOverBc(NetworkMessage message)
    {
        GameOverBc msg = message.ReadMessage<GameOverBc>();
        // Stored before either branch, so the reward is kept for viewers and players alike.
        PlayerSelf.Instance.ShareAward = msg.shareAward;
        GameLogic.Instance.OnGameOver();
        // A viewer leaves the room at once and is then told the match has ended. Confirming the
        // prompt returns to login.
        if (PlayerSelf.Instance.isViewMode)
        {
            if (ClientScene.ready)
            {
                Instance.ExitRoom();
            }
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITipsWithSure, data: new ShowUIData
            {
                m_Data = "该场比赛结束,即将退出房间"
            }, callback: (CallbackData data) =>
            {
                SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIOnline);
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
            });

        }
        else
        {
            if (ClientScene.ready)
            {
                Instance.ExitRoom();
            }
            // A player also leaves the room first. The player is then marked dead, gets the final
            // leaderboard, and UIDead is closed before the result screen opens.
            PlayerSelf.Instance.isPlayerAlive = false;
            if (onLeaderBoardUpdate != null)
            {
                onLeaderBoardUpdate(msg.leaderBoardName, msg.leaderBoardScore);
            }
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIDead);
            // TimeLimitResult is the default, so ROOM_APP and any unlisted room type also get the
            // time-limit result.
            UIResultType type = UIResultType.TimeLimitResult;
            switch (room_type)
            {
                case Room.ROOM_LIMIT:
                    type = UIResultType.TimeLimitResult;
                    break;
                case Room.ROOM_PROPS:
                    type = UIResultType.PropsResult;
                    break;
                case Room.ROOM_DUOQI:
                    type = UIResultType.DuoqiResult;
                    break;
                case Room.ROOM_TZ:
                    type = UIResultType.TuanZhanResult;
                    break;
            }
            // Flag and team rooms use UIDuoqiResult and all other rooms use UIResult. Both the
            // length and score fields are filled from myScore.
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(type == UIResultType.DuoqiResult || type == UIResultType.TuanZhanResult ? UIId.UIDuoqiResult : UIId.UIResult, data: new ShowUIData
            {
                m_Data = new UIResultData()
                {
                    title = "游戏结束",
                    type = type,
                    ranking = msg.myRanking,
                    length = msg.myScore,
                    score = msg.myScore,
                    killNum = msg.killNum,
                    gold = msg.gold,

                    exp = msg.exp,
                    winer = msg.qzOwnerName,
                    isOwner = msg.isOwner,
                    goldExt = msg.extAward,
                    matchScoreAdd = msg.matchScore,
                    teamName = msg.teamName,
                    shareAward = msg.shareAward,
                }
            });
        }
    }

    public void MsgHandle_Dead(NetworkMessage message)
    {
        SnakeDead msg = message.ReadMessage<SnakeDead>();
        // The reward is stored even when the dead snake's netId is not spawned on this client, in
        // which case no death handling runs.
        PlayerSelf.Instance.ShareAward = msg.shareAward;
        if (ClientScene.objects.ContainsKey(msg.id))
        {
            SnakeController c = ClientScene.objects[msg.id].gameObject.GetComponent<SnakeController>();
            CLogger.Log("处理死亡" + msg.id + c.userName);
            c.ClientDealDead(msg.deadReason, msg.name, msg.len, msg.killNum, msg.pos, msg.tips, msg.shareAward);
        }
    }

    /// <summary>
    /// The realtime before which UnetClientStart refuses calls that are not forced. It is set to 3
    /// seconds after each accepted call.
    /// </summary>
    float startCD;
    static UIFramework.Callback xz;
    static UIFramework.Callback ya;

    public void MsgHandle_EntryResult(NetworkMessage message)
    {
        CLogger.Log("正式加入房间");
        // A failed result returns before anything else, so the team name is not updated.
        EntryResult smsg = message.ReadMessage<EntryResult>();
        if (!smsg.ret)
            return;

        PlayerSelf.Instance.TeamName = smsg.teamName;

        // Viewers are only logged out of YMIMMgr's session. Players are logged out and then logged
        // in again with the sign from the server. Any exception in that login is swallowed.
        if (PlayerSelf.Instance.isViewMode)
        {
            GameControllerClient.current.YunVaLogout();
        }
        else
        {
            try
            {
                GameControllerClient.current.YunVaLogout();

                string roleName = Tools.SplitNameForYaYa(PlayerSelf.Instance.m_PlayerInfo.RoleName, PlayerSelf.Instance.m_PlayerInfo.UserId);
                YMIMMgr.instance.login(smsg.sign, roleName, PlayerSelf.Instance.m_PlayerInfo.UserId.ToString(), GameControllerClient.current.OnYunVaLoginCallback);
            }
            catch (Exception)
            {

            }
        }

    }

    public void MsgHandle_Ready(NetworkMessage message)
    {
        // Go runs before the message is read, so it needs the local player to exist already.
        GameControllerClient.current.player.Go();
        ReadyPlay rmsg = message.ReadMessage<ReadyPlay>();
        if (onRoomLeftTimeUpdate != null)
        {
            onRoomLeftTimeUpdate(rmsg.TimeLeft);
        }
        if (!string.IsNullOrEmpty(rmsg.showTip))
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData { m_Data = rmsg.showTip });
        }
    }


    public void MsgHandle_LeaderBroad(NetworkMessage message)
    {
        LeaderBroadData ldata = message.ReadMessage<LeaderBroadData>();
        // Leaderboard and FPS updates are raised only when a local player exists. A null name or
        // score array returns early, which also skips the viewer-count update.
        if (ClientScene.localPlayers.Count > 0)
        {
            if (ldata.leaderBoardName == null || ldata.leaderBoardScore == null)
            {
                return;
            }

            if (onLeaderBoardUpdate != null)
            {
                onLeaderBoardUpdate(ldata.leaderBoardName, ldata.leaderBoardScore);
            }
            if (onFPSUpdate != null)
            {
                onFPSUpdate(ldata.fps);
            }

        }


        // Without a local player, only the viewer count is passed on.
        if (onViewerCountChanged != null)
        {
            onViewerCountChanged(ldata.watcherNumber);
        }
    }

    public void MsgHandle_ChangeState(NetworkMessage message)
    {
        ChangeAccMode msg = message.ReadMessage<ChangeAccMode>();

        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            SnakeController controller = ClientScene.objects[msg.netId].gameObject.GetComponent<SnakeController>();
        }
    }

    // * client handler
    public void MsgHandle_EatFoodSingle(NetworkMessage message)
    {
        SnakeEatMsg msg = message.ReadMessage<SnakeEatMsg>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            FoodAreaImpl foodManager = ClientScene.objects[msg.netId].gameObject.GetComponent<FoodAreaImpl>();
            GameObject eater = null;
            if (ClientScene.objects.ContainsKey(msg.eaterId))
            {
                eater = ClientScene.objects[msg.eaterId].gameObject;
            }
            foodManager.OnClientEatFood(msg.x, msg.y, eater);
        }
    }

    /// <summary>
    /// The food is batched per eater. eatInfo[i] gives how many entries of list belong to
    /// eaterList[i], in order. Example: eatInfo [2, 1] gives list[0] and list[1] to the first eater
    /// and list[2] to the second.
    /// </summary>
    public void MsgHandle_EatFood(NetworkMessage message)
    {
        SnakesEatFoodsMsg msg = message.ReadMessage<SnakesEatFoodsMsg>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            FoodAreaImpl foodManager = ClientScene.objects[msg.netId].gameObject.GetComponent<FoodAreaImpl>();
            int start = 0;
            for (int i = 0; i < msg.eaterList.Length; i++)
            {
                GameObject eater = null;
                if (ClientScene.objects.ContainsKey(msg.eaterList[i]))
                {
                    eater = ClientScene.objects[msg.eaterList[i]].gameObject;
                }
                for (int k = start; k < start + msg.eatInfo[i]; k += 1)
                {
                    byte x, y;
                    // Each entry packs the grid x in the high byte and y in the low byte. Example:
                    // 0x0A05 gives x=10 and y=5.
                    x = (byte)(msg.list[k] >> 8);
                    y = (byte)(msg.list[k] & 0xFF);
                    foodManager.OnClientEatFood(x, y, eater);
                }
                start = start + msg.eatInfo[i];
            }
        }
    }

    public void MsgHandle_AddFood(NetworkMessage message)
    {
        AddNewFoodToClient msg = message.ReadMessage<AddNewFoodToClient>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            FoodAreaImpl foodManager = ClientScene.objects[msg.netId].gameObject.GetComponent<FoodAreaImpl>();
            foodManager.AddFoods(msg.list);
        }
    }

    public void MsgHandle_SnakePos(NetworkMessage message)
    {
        SyncSnakePosMsg msg = message.ReadMessage<SyncSnakePosMsg>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            SnakeController controller = ClientScene.objects[msg.netId].gameObject.GetComponent<SnakeController>();

            // Logs when the synced position and testPos differ by more than 10 units. It only logs
            // and changes nothing.
            if (Vector2.Distance(msg.pos, msg.testPos) > 10)
            {
                CLogger.Log(string.Format("##{0}:{1},{2},{3}", controller.userName, msg.pos, msg.testPos, Vector2.Distance(msg.pos, msg.testPos)));
            }
            controller.syncPos = msg.pos;
            // The sync target time is set 0.08 seconds after the server's time stamp.
            controller.syncTime = msg.time + 0.08f;

            controller.SnakeStateModify(msg.bs);
            controller.ClientModifyLength(msg.len);
        }
    }

    public void MsgHandle_SnakeInfo(NetworkMessage message)
    {
        SyncSnakeBodyMsg msg = message.ReadMessage<SyncSnakeBodyMsg>();
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            SnakeController controller = ClientScene.objects[msg.netId].gameObject.GetComponent<SnakeController>();

            CLogger.Log(controller.userName + " 进入视野 初始化身体");

            // The root is moved to the server position before the body segments are built from the
            // message.
            controller.transform.position = msg.pos;
            controller.OnClientInitBodys(msg.snakeBodyInfo, msg.isTail, msg.name, msg.skinId, msg.length);
        }
    }

    public void MsgHandle_AreaFood(NetworkMessage message)
    {
        SyncAreaFoodMsg msg = message.ReadMessage<SyncAreaFoodMsg>();
        CLogger.Log(string.Format("添加食物 数量 = {0}", msg.foodsInfo.Length));
        if (ClientScene.objects.ContainsKey(msg.netId))
        {
            FoodAreaImpl foodManager = ClientScene.objects[msg.netId].gameObject.GetComponent<FoodAreaImpl>();
            // The count is logged even when the food area netId is not spawned here and the foods
            // are dropped.
            foodManager.OnClientInitFood(msg.foodsInfo);
        }
    }

    /// <summary>
    /// Destroys any previous map before building a new one. GameConfig is set up for the room type
    /// before instantiation. A room type that matches neither branch leaves map null.
    /// </summary>
    private void initMap(int roomid, int roomtype)
    {
        PlayerSelf.Instance.curRoomId = roomid;
        room_id = roomid;
        room_type = roomtype;
        if (map != null) Destroy(map);

        Game.GameConfig.init(room_type);

        if (room_type == Room.ROOM_APP)
        {
            map = Instantiate(preMap1) as GameObject;
            map.SetActive(true);
        }
        else if (room_type == Room.ROOM_LIMIT || room_type == Room.ROOM_PROPS || room_type == Room.ROOM_DUOQI || room_type == Room.ROOM_TZ)
        {
            map = Instantiate(preMap2) as GameObject;
            map.SetActive(true);
        }
    }

    private void MsgHandle_EntryRoomResult(NetworkMessage netMsg)
    {
        EntryRoomResult msg = netMsg.ReadMessage<EntryRoomResult>();
        if (msg.ret)
        {
            CLogger.Log("允许进入房间");
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UITuanDui);
            // The map and config are built before the player is added, and the spawn request
            // carries the skin, name and region the server returned.
            initMap(msg.roomId, msg.roomtype);
            ClientScene.AddPlayer(netMsg.conn, 0, new C2S_AddPlayer
            {
                skinId = msg.skinId,
                name = msg.name,
                region = msg.region
            });

            // Viewers and players report different goals. For players, only ROOM_APP and ROOM_TZ
            // have one.
            if (PlayerSelf.Instance.isViewMode)
            {
                TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET10);
                TDController.sendCustomEvent("观战", null);
            }
            else
            {
                if (msg.roomtype == Room.ROOM_APP)
                {
                    TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET1);
                }
                else if (msg.roomtype == Room.ROOM_TZ)
                {
                    TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET2);
                }


                // The default label also covers any room type not listed below.
                string str = "无限场";
                switch (msg.roomtype)
                {
                    case Room.ROOM_APP:
                        str = "无限场";
                        break;
                    case Room.ROOM_LIMIT:
                        str = "限时场";
                        break;
                    case Room.ROOM_PROPS:
                        str = "道具场";
                        break;
                    case Room.ROOM_DUOQI:
                        str = "夺旗场";
                        break;
                    case Room.ROOM_TZ:
                        str = "团战场";
                        break;
                }
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("房间类型", str);
                TDController.sendCustomEvent("各玩法的游戏次数", dic);
                TDController.sendCustomEvent(string.Format("皮肤选择{0}", PlayerSelf.Instance.m_PlayerInfo.Skin.CurrentActivedSkinId), null);
            }



        }
        else
        {
            CLogger.Log("拒绝进入房间", true);
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData { m_Data = msg.reason });
            // On refusal, the reason is shown, and the client is stopped only if the scene was
            // readied.
            if (ClientScene.ready)
            {
                StopClient();
            }
        }
    }

    private void MsgHandle_Broadcast(NetworkMessage netMsg)
    {
        BroadcastMsg msg = netMsg.ReadMessage<BroadcastMsg>();
        // The tip flag chooses between a UITips popup and a world tip shown at the message's
        // level.
        if (msg.tip)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, data: new ShowUIData { m_Data = msg.content });
        }
        else
        {
            WorldTip.Instance.Display(msg.content, msg.level, (int)WorldTipType.YouXi);
        }
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        // Keeps the match score from before this session.
        PlayerSelf.Instance.lastMatchScore = PlayerSelf.Instance.m_PlayerInfo.MatchScore;
        CLogger.Log("连接成功 IP" + conn.address + ",连接ID" + conn.connectionId, true);

        // The connection is marked ready before the login is sent. The server's answer comes back
        // as EntryRoomResult.
        ClientScene.Ready(conn);

        C2S_Login login = new C2S_Login();

        // The skin is checked before its id is read, so the login carries the result of that
        // check.
        PlayerSelf.Instance.m_PlayerInfo.Skin.CheckValiable();
        login.skinId = PlayerSelf.Instance.m_PlayerInfo.Skin.CurrentActivedSkinId;
        login.userId = 0;
        login.userId = PlayerSelf.Instance.m_PlayerInfo.UserId;
        login.name = PlayerSelf.Instance.m_PlayerInfo.RoleName;
        login.region = PlayerSelf.Instance.m_PlayerInfo.Location;
        login.watcher = PlayerSelf.Instance.isViewMode;
        login.HeadImgIndex = PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex;
        login.HeadImg = PlayerSelf.Instance.m_PlayerInfo.HeadImg;
        login.teamid = PlayerSelf.Instance.RoomTeamId;
        // ViewTarget and the watcher flag tell the server whether this client joins as a viewer
        // and whom it watches.
        login.watcherId = PlayerSelf.Instance.ViewTarget;
        CLogger.Log("发送登录房间服务器请求  使用皮肤" + login.skinId + ",名字:" + login.name);
        conn.SendByChannel(C2S_Login.MsgId, login, 2);
    }

    public int CurRoomType
    {
        get
        {
            return room_type;
        }
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        CLogger.Log("[Client] OnClientDisconnect");
        CLogger.Log("客户端断开连接 连接ID =" + conn.connectionId, true);

        // The UI is looked up before the objects are destroyed. The disconnect screen is shown
        // only if the online UI is active at that moment.
        UIOnline online = (UIOnline)SingletonMonoAllScene<UIManager>.Instance.GetTargetUI(UIId.UIOnline);

        ClientScene.DestroyAllClientObjects();

        if (online != null && online.gameObject.activeInHierarchy)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDisconnect);
        }
        GameControllerClient.current.YunVaLogout();
    }

    public override void OnClientError(NetworkConnection conn, int errorCode)
    {
        CLogger.Log("UNET客户端网络错误 Code:" + errorCode);
    }

    public override void OnClientNotReady(NetworkConnection conn)
    {
        CLogger.Log("OnClientNoReady");
    }

    public override void OnClientSceneChanged(NetworkConnection conn)
    {
    }

    public override void OnStopClient()
    {
        CLogger.Log("Stop client");
    }

    public override void OnStopHost()
    {

    }

    void OnDestroy()
    {
        // Leaving while the scene is ready and the player is alive is recorded as a loss by
        // leaving directly.
        if (ClientScene.ready && PlayerSelf.Instance.isPlayerAlive)
        {
            //退出方式
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("方式", "直接离开");
            TDController.sendCustomEvent("失败方式", dic);
        }
    }
}
