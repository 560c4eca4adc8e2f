/*
 * Keeps the local player's side of a team battle lobby as a lazily created singleton. It holds a
 * TzState state, the team identity (TeamGuid plus TeamId) and a five-slot roster of user ids, in
 * which 0 marks an empty slot. A host calls StartRoom and then applies Join and Exit messages; an
 * invited player goes through BeInvite, AcceptInviteOp or RefuseInviteOp, then JoinResult and
 * SyncPlayers. Incoming messages are checked against the current state and team identity and
 * return an int code, where 0 means applied. Setting State to None or Free wipes all team data,
 * and OnUpdate must run regularly so that an accepted invite with no reply expires.
 */
using UnityEngine;

/// <summary>
/// 团战管理器，在游戏开始时部分属性无效，注意游戏开始时不需要Update调用
/// </summary>
public class TuanZhanMgr
{
    /// <summary>
    /// 单例模式
    /// </summary>
    private static TuanZhanMgr instance;

    /// <summary>
    /// 团队信息
    /// </summary>
    public string TeamGuid { get; private set; }
    /// <summary>
    /// StartRoom sets this to the host's user id; together with TeamGuid it identifies a team in
    /// IsSameRoom.
    /// </summary>
    public int TeamId { get; private set; }

    /// <summary>
    /// 队伍中的人员
    /// </summary>
    private int[] _TeamPlayers = new int[5];

    private TzState _state;
    /// <summary>
    /// Host-only messages (Join, Exit) require this to be true, and the member-only SyncPlayers
    /// rejects it.
    /// </summary>
    public bool IsHost;

    /// <summary>
    /// Holds an absolute realtimeSinceStartup deadline, with 0 meaning none. AcceptInviteOp sets it
    /// 10 seconds ahead, JoinResult clears it and OnUpdate checks it.
    /// </summary>
    private float InviteReceiveTimer;//当自己被邀请并收到确认时，短时间收不到人员状况需清空队伍信息

    public static TuanZhanMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TuanZhanMgr();
            }

            return instance;
        }
    }

    /// <summary>
    /// 发起组队
    /// </summary>
    public int StartRoom()
    {
        // Hosting is allowed from any state except None and InRoom and returns 0, otherwise 1. A
        // pending invite popup is closed, and that invite is dropped in favour of hosting.
        if (State != TzState.None && State != TzState.InRoom)
        {
            if (State == TzState.PopHandle)
            {
                SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIInvite, null);
            }
            State = TzState.InRoom;
            InviteReceiveTimer = 0;
            IsHost = true;
            TeamGuid = System.Guid.NewGuid().ToString();
            TeamId = PlayerSelf.Instance.m_PlayerInfo.UserId;
            // Slot 0 always holds the host, and the other four slots are set to 0.
            for (int i = 0; i < _TeamPlayers.Length; i++ )
            {
                if(i == 0)
                {
                    _TeamPlayers[i] = PlayerSelf.Instance.m_PlayerInfo.UserId;
                    continue;
                }
                _TeamPlayers[i] = 0;
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// 结束组队
    /// </summary>
    public int EndRoom(string guid, int teamId)
    {
        // Returns 1 when not in a room, 2 for a different team, and 0 when ended; setting Free
        // also clears the team data.
        if (State != TzState.InRoom)
        {
            return 1;
        }
        else if(!IsSameRoom(guid, teamId))
        {
            return 2;
        }
        State = TzState.Free;
        return 0;
    }

    /// <summary>
    /// 被邀请，首先进入此操作
    /// </summary>
    public bool BeInvite(string guid, int teamId)
    {
        bool ret = false;
        // An invite is taken only from Free. While hosting, in a room or handling another invite,
        // it returns false and the state is left untouched. The stored guid and teamId let later
        // messages be matched to this team.
        if(State == TzState.Free)
        {
            State = TzState.PopHandle;
            IsHost = false;
            TeamGuid = guid;
            TeamId = teamId;
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// 是否是同一个队伍
    /// </summary>
    public bool IsSameRoom(string guid, int teamId)
    {
        // Both parts must match, so a message from an earlier team that has the same host id but a
        // different guid is rejected.
        if((string.Compare(TeamGuid,guid)==0) && TeamId==teamId)
            {
                return true;
            }
        return false;
    }

    /// <summary>
    /// 接受邀请
    /// </summary>
    public void AcceptInviteOp()
    {
        if (State == TzState.PopHandle)
        {
            State = TzState.InRoom;
            // The player becomes InRoom at once and has 10 seconds of real time for JoinResult;
            // for example, accepting at 50.0s sets a deadline of 60.0s, after which OnUpdate may
            // reset the team.
            InviteReceiveTimer = Time.realtimeSinceStartup + 10;
        }
    }

    /// <summary>
    /// 接受邀请的结果(应对接收失败的情况，防止网络错误时，弹出框不消失情况)
    /// </summary>
    public void JoinResult(bool ret)
    {
        // Clearing the timer stops the OnUpdate timeout; a failed join returns to Free, which also
        // wipes the stored team.
        if (State == TzState.InRoom)
        {
            InviteReceiveTimer = 0;
            if (!ret)
            {
                State = TzState.Free;
            }
        }
    }

    /// <summary>
    /// 拒绝邀请
    /// </summary>
    public void RefuseInviteOp()
    {
        if (State == TzState.PopHandle)
        {
            State = TzState.Free;
        }
    }

    /// <summary>
    /// 本地退出队伍
    /// </summary>
    public void ExitOp()
    {
        if (State == TzState.InRoom)
        {
            State = TzState.Free;
        }
    }

    /// <summary>
    /// 队员接受队伍人员数据
    /// </summary>
    /// <returns></returns>
    public int SyncPlayers(string guid, int teamId, int[] players, int playerSelf)
    {
        // Returns 1 for the host, 2 outside a room, 3 for another team, 4 for an empty list, 5
        // when the local player is not listed, and 0 when applied.
        if (IsHost)
        {
            return 1;
        }

        if (State != TzState.InRoom)
        { 
            return 2;
        }

        if (!IsSameRoom(guid, teamId))
        {
            return 3; 
        }
        
        int playerCount = players == null ? 0 : players.Length;
        if (playerCount <= 0)
        {
            return 4;
        }
        bool selfListed = false;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == playerSelf)
            {
                selfListed = true;
                break;
            }
        }
        if (!selfListed)
        {
            return 5;
        }
        // Copies the list in order into the five slots and sets the rest to 0, dropping entries
        // beyond the fifth; for example, players {7,9} gives slots 7,9,0,0,0.
        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            if(i<playerCount)
                _TeamPlayers[i] = players[i];
            else
                _TeamPlayers[i] = 0;
        }
        return 0;
    }

    /// <summary>
    /// 队长邀请某人操作
    /// </summary>
    public int InviteOp(int userId) 
    {
        // Only checks whether an invite is possible and changes nothing. Returns 1 if userId is
        // already a member, 2 when no slot is 0 or less, and 0 otherwise. The loop stops early on
        // a member, but that case returns 1 regardless of the empty-slot result.
        bool alreadyIn = false;
        bool haveEmpty = false;
        for(int i = 0; i < _TeamPlayers.Length; i++)
        {
            if (_TeamPlayers[i] == userId)
            {
                alreadyIn = true;
                break;
            }
            if(_TeamPlayers[i] <= 0)
            {
                haveEmpty = true;
            }
        }

        if(alreadyIn)
        {
            return 1;
        }
        if(!haveEmpty)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// 队伍收到队员加入信息
    /// </summary>
    public int Join(string guid, int teamId, int player)
    {
        // Returns 1 for a non-host, 2 outside a room, 3 for another team, 4 for a duplicate, 5
        // when full, and 0 once the player is placed.
        if (!IsHost)
        {
            return 1;
        }

        if (State != TzState.InRoom)
        {
            return 2;
        }

        if (!IsSameRoom(guid, teamId))
        {
            return 3;
        }

        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            // The > 0 test stops a player id of 0 from matching empty slots and being reported as
            // a duplicate.
            if(player == _TeamPlayers[i] && _TeamPlayers[i] > 0)
            {
                return 4; 
            }
        }

        bool isFull = true;
        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            if (_TeamPlayers[i] <= 0)
            {
                isFull = false;
                break;
            }
        }

        if (isFull)
        {
            return 5;
        }

        // Fills the lowest-index empty slot, so a gap left by someone leaving is reused first.
        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            if (_TeamPlayers[i] <= 0)
            {
                _TeamPlayers[i] = player;
                break;
            }
        }
        return 0;
    }

    /// <summary>
    /// 队伍收到队员退出信息
    /// </summary>
    public int Exit(string guid, int teamId, int player)
    {
        if (!IsHost)
        {
            return 1;
        }
        if (State != TzState.InRoom)
        {
            return 2;
        }
        if (!IsSameRoom(guid, teamId))
        {
            return 3;
        }
        // A non-positive id returns -1, because 0 marks empty slots and would otherwise match
        // them.
        if (player <= 0)
        {
            return -1;
        }
        bool removed = false;
        // The loop does not break, so every slot holding the id is cleared; code 4 means the
        // player was not on the team.
        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            if (player == _TeamPlayers[i])
            {
                _TeamPlayers[i] = 0;
                removed = true;
            }
        }
        if (!removed)
        {
            return 4;
        }
        return 0;
    }

    /// <summary>
    /// 队长解散队伍
    /// </summary>
    public void HostDisband()
    {
        // Acts only locally, and moving to Free clears the team.
        if (State == TzState.InRoom)
        {
            State = TzState.Free;
        }
    }

    /// <summary>
    /// 整个队伍收到队长解散命令
    /// </summary>
    public int PlayerDisband(string guid, int teamId)
    {
        // Returns 1 when not in a room, 2 for another team, and 0 after resetting to Free.
        if (State != TzState.InRoom)
        {
            return 1;
        }
        if (!Instance.IsSameRoom(guid, teamId))
        {
            return 2;
        }
        State = TzState.Free;
        return 0;
    }

    /// <summary>
    /// 当前团战管理器的状态
    /// </summary>
    public TzState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Entering None or Free always runs Clear, so every return to Free (end, exit,
            // refusal, disband, failed join, timeout) discards the guid, host flag, roster and
            // timer.
            if(value == TzState.Free)
            {
                Debug.Log("State Changed To Free");
            }
            _state = value;
            if (_state == TzState.None || _state == TzState.Free)
            {
                Clear();
            }
        }
    }

    /// <summary>
    /// 获取队伍中的玩家
    /// </summary>
    public int[] TeamPlayers
    {
        get { return _TeamPlayers; }
    }

    /// <summary>
    /// 清除当前团战完成后的状态数据
    /// </summary>
    private void Clear()
    {
        TeamGuid = string.Empty;
        TeamId = 0;
        IsHost = false;
        for (int i = 0; i < _TeamPlayers.Length; i++)
        {
            _TeamPlayers[i] = 0;
        }
        InviteReceiveTimer = 0;
    }

    /// <summary>
    /// 管理器的生命周期函数
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        // Fires once after the deadline. The team is reset only if the state is still InRoom and
        // the UITuanDui view is not shown, so an open team screen keeps the membership.
        if (InviteReceiveTimer > 0 && InviteReceiveTimer <= Time.realtimeSinceStartup)
        {
            InviteReceiveTimer = 0;
            if(State == TzState.InRoom && SingletonMonoAllScene<UIFramework.UIManager>.Instance.GetTargetShownUI(UIFramework.UIId.UITuanDui)==null)
                {
                    State = TzState.Free;
                    Debug.LogError("[TZ]太长时间没有收到接受邀请反馈，需要重置团队状态");
                }
        }
    }
}
