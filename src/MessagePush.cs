/*
 * UI panel that logs in and then queries the game server on demand. OnLoginClick logs into the
 * account service with a key hashed from the device id; on success with server status 0 it sends
 * Action1004 to the game server, whose reply stores the user and session ids, rebuilds the
 * heartbeat and either creates a role or syncs the returned one into m_PlayerInfo and the text
 * fields. Each toggle starts a coroutine that resends one request every 0.1 seconds while the
 * toggle is on, and those replies are not handled. The role-info button fetches the player's own
 * data and applies only matching replies.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EVVONEX.Protocol;

public class MessagePush : MonoBehaviour
{
    /// <summary>
    /// Local copy of the player's role, filled by SyncRoleInfo; Valid is set once a role has been
    /// loaded at login or creation.
    /// </summary>
    private class RoleInfo
    {
        public bool Valid;
        public int UserId;
        public string RoleName;
        public int Level;
        public int Gold;
        public int Diamond;
        public int Exp;
    }

    public BaseHttp httpHolder;

    public GameObject m_LoginPanel;
    public GameObject m_RoleInfoPanel;

    public Toggle m_ToggleRoleInfo;
    public Toggle m_ToggleEmail;
    public Toggle m_ToggleSocial;
    public Toggle m_ToggleLeaderBoard;
    public Toggle m_ToggleGuanzhan;
    public Toggle m_ToggleBag;

    public Text m_TxtName;
    public Text m_TxtId;
    public Text m_TxtLv;
    public Text m_TxtExp;
    public Text m_TxtGold;
    public Text m_TxtDiamond;

    RoleInfo m_PlayerInfo;

    bool roleInfoValid;

    void Awake()
    {
        // Toggles are forced off before listeners are added, so no callback fires and no request
        // loop starts when the panel loads.
        m_ToggleRoleInfo.isOn = false;
        m_ToggleEmail.isOn = false;
        m_ToggleSocial.isOn = false;
        m_ToggleLeaderBoard.isOn = false;
        m_ToggleGuanzhan.isOn = false;
        m_ToggleBag.isOn = false;

        m_ToggleRoleInfo.onValueChanged.AddListener(OnToggleRoleInfoChanged);
        m_ToggleEmail.onValueChanged.AddListener(OnToggleEmailChanged);
        m_ToggleSocial.onValueChanged.AddListener(OnToggleSocialChanged);
        m_ToggleLeaderBoard.onValueChanged.AddListener(OnToggleLeaderBoardChanged);
        m_ToggleGuanzhan.onValueChanged.AddListener(OnToggleGuanZhanChanged);
        m_ToggleBag.onValueChanged.AddListener(OnToggleBagChanged);
    }

    void Log(string content)
    {
        Debug.Log(content);
    }

    /// <summary>
    /// Account name for login; filled once in Start and reused by OnLoginClick.
    /// </summary>
    string key = string.Empty;

    /// <summary>
    /// Taken from Global.PlayServer when the component is created; most requests go here, while
    /// RequestRoleInfo, RequestEmails and RequestBuffs resolve Global.GetServerAddress() on each
    /// call.
    /// </summary>
    private string m_ServerIp = Global.PlayServer;
    
    // Use this for initialization
    void Start()
    {
        // Created in Start because SyncRoleInfo, the button handlers and the request loops all
        // read it.
        m_PlayerInfo = new RoleInfo();
        
        if (string.IsNullOrEmpty(key))
        {
            // Hashing the device's unique identifier gives the same account name on every run of
            // the same device.
            key = MessageDigest_Algorithm.getMd5Hash(SystemInfo.deviceUniqueIdentifier);
        }
    }

    void Login(string name, string pw, string platform = "0", string token = "")
    {
        Debug.Log("登陆");
        

        // OS and client version are sent with the credentials; OnLoginCallback receives the
        // result.
        httpHolder.AccountLogin(name, pw, OnLoginCallback, platform, GameVersion.GetOS(), GameVersion.GetClientVer(), token);

    }

    void OnLoginCallback(bool ret, BaseRsp rsp)
    {
        Debug.Log("登录账号服务器：" + ret);

        // A failed login, or a ServerStatus other than 0, only logs and nothing is retried.
        if (ret)
        {
            // 登录账号服务器成功
            string userToken = rsp.Data.Token;

            Debug.Log("userId:" + rsp.Data.PassportId + " token:" + userToken);

            if (rsp.Data.ServerStatus == 0)
            {
                CLogger.Log("GameServerLogin");

                //向游戏服务器发送登陆请求
                Action1004 msg = new Action1004();
                // The passport id and token issued by the account server authenticate the
                // game-server login.
                msg.RequestContent.pid = rsp.Data.PassportId;
                msg.RequestContent.token = userToken;
                ProtocolManager.HttpPackageRequest(m_ServerIp, msg, OnGameServerLogin);

            }
            
        }
    }

    void OnGameServerLogin(EVVONEX.Protocol.Client.ActionResult actionResult)
    {
        Action1004.Action1004_ResponseContent content = actionResult.GetValue<Action1004.Action1004_ResponseContent>();

        Debug.Log("登录游戏服务器：" + content.ret);
        if (content.ret)
        {
            //连接游戏服务器成功
            EVVONEX.Protocol.Client.NetWriter.setUserID((ulong)content.uid);
            EVVONEX.Protocol.Client.NetWriter.setSessionID(content.sid);

            EVVONEX.Protocol.Client.Net.Instance.ReBuildHearbeat();

            // A missing role or a UserId of 0 or less means the account has no role yet, so one is
            // created.
            if (content.RoleInfo == null || content.RoleInfo.UserId <= 0)
            {
                CreateRole();
            }
            else
            {
                SyncRoleInfo(content.RoleInfo);
            }

        }
    }

    void CreateRole()
    {
        Action1005 act = new Action1005();
        Debug.Log("CreateRole");
        // Name, sex and KTID are fixed values, so every account requests the same role name.
        act.RequestContent.name = "我是唯一的名字";
        act.RequestContent.sex = 1;
        act.RequestContent.KTID = "asdasd";

        ProtocolManager.HttpPackageRequest(m_ServerIp, act, 
            (EVVONEX.Protocol.Client.ActionResult actionResult) =>
            {
                Action1005.Action1005_ResponseContent content = actionResult.GetValue<Action1005.Action1005_ResponseContent>();


                Debug.Log("Create Role Result = " + content.ret);
            
                // A failed creation only logs; the login panel stays visible.
                if (content.ret)
                {
                    // 创建角色成功
                    SyncRoleInfo(content.RoleInfo);       
                   
                }
            });
    }

    /// <summary>
    /// Success swaps the login panel for the role panel; false does the reverse.
    /// </summary>
    void LoginResult(bool success)
    {
        m_LoginPanel.SetActive(!success);
        m_RoleInfoPanel.SetActive(success);
        if (success)
        {
            Debug.Log("Login Success！");
        }
    }

    /// <summary>
    /// With init true (login or creation) it also switches panels, records id and name and
    /// refreshes the texts; with init false (RequestRoleInfo) it only updates level, gold, diamond
    /// and exp in memory and leaves the texts as they were.
    /// </summary>
    void SyncRoleInfo(UserRole info, bool init = true)
    {
        if (info == null)
            return;

        if (init)
        {
            LoginResult(true);
            m_PlayerInfo.Valid = true;
            m_PlayerInfo.UserId = info.UserId;
            m_PlayerInfo.RoleName = info.RoleName;
        }
        
        m_PlayerInfo.Level = info.LvNum;
        m_PlayerInfo.Gold = info.Coin;
        m_PlayerInfo.Diamond = info.Diamonds;
        m_PlayerInfo.Exp = info.Exp;

        if(init)
            DisplayInfo();

    }

    void DisplayInfo()
    {
        m_TxtName.text = string.Format("名字：{0}",m_PlayerInfo.RoleName);
        m_TxtId.text = string.Format("Id:{0}", m_PlayerInfo.UserId);
        m_TxtLv.text = string.Format("Lv:{0}", m_PlayerInfo.Level);
        m_TxtExp.text = string.Format("Exp:{0}", m_PlayerInfo.Exp);
        m_TxtGold.text = string.Format("Gold:{0}", m_PlayerInfo.Gold);
        m_TxtDiamond.text = string.Format("Diamond:{0}", m_PlayerInfo.Diamond);
    }

    #region BTN_Click

    /// <summary>
    /// Applies the reply only when its UserId equals the player's, so a reply about another user is
    /// logged and discarded.
    /// </summary>
    void RequestRoleInfo(int userId)
    {
        Action1014 msg = new Action1014();
        msg.RequestContent.UserId = userId;
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), msg, (EVVONEX.Protocol.Client.ActionResult actionResult) =>
        {
            var rsp = actionResult.GetValue<Action1014.Action1014_ResponseContent>();
            if (rsp != null && rsp.RoleInfo != null)
            {
                if (rsp.RoleInfo.UserId == m_PlayerInfo.UserId)
                {
                    Debug.Log ("[RoleInfo] 获取成功");
                    SyncRoleInfo(rsp.RoleInfo, false);
                }
                else
                {
                    Debug.Log("[RoleInfo] 获取失败 其他玩家信息id=" + rsp.RoleInfo.UserId);
                }
            }
            else
            {
                Debug.Log("[RoleInfo] 获取失败 Null");
            }
        });
    }

    public void OnRoleInfoClick()
    {
        // Uses the UserId recorded at login; before that it is 0.
        RequestRoleInfo(m_PlayerInfo.UserId);
    }

    public void OnLoginClick() 
    {
        // Sends the device-derived key from Start as account name with a fixed password.
        Login(key, "12345678");
    }
    #endregion
    
    #region Request Others Information

    /// <summary>
    /// These senders pass a null callback, so their replies are not handled in this class.
    /// </summary>
    public void RequestTargetInfo(int userId)
    {
        var action1014 = new EVVONEX.Protocol.Action1014();
        action1014.RequestContent.UserId = userId;
        ProtocolManager.HttpPackageRequest(m_ServerIp, action1014, null);
        Log("RequestTargetInfo Send");
    }

    public void RequestEmails()
    {
        var act1011 = new EVVONEX.Protocol.Action1011();
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act1011, null);
        Log("RequestEmails Send");
    }

    public void RequestTargetSocial(int userId)
    {
        var act1018= new EVVONEX.Protocol.Action1018();
        act1018.RequestContent.UserId = userId;
        ProtocolManager.HttpPackageRequest(m_ServerIp, act1018, null);
        Log("RequestTargetSocial Send");
    }

    public void RequestLeaderBoard()
    {
        var act1007 = new EVVONEX.Protocol.Action1007();
        ProtocolManager.HttpPackageRequest(m_ServerIp, act1007, null);
        Log("RequestLeaderBoard Send");
    }

    public void RequestRoomView()
    {
        var act1103 = new EVVONEX.Protocol.Action1103();
        ProtocolManager.HttpPackageRequest(m_ServerIp, act1103, null);
        Log("RequestRoomView Send");
    }

    public void RequestBuffs()
    {
        var act1015 = new EVVONEX.Protocol.Action1015();
        ProtocolManager.HttpPackageRequest(Global.GetServerAddress(), act1015, null);
        Log("RequestBuffs Send");
    }

    #endregion

    #region  Enumerator

    IEnumerator RoleInfoAbout()
    {
        Debug.Log("RoleInfoAbout start");
        // Yielding null once delays the first request by a frame; afterwards one request goes out
        // every 0.1 s, about ten per second, until the coroutine is stopped.
        yield return null;
        while (true)
        {
            // Reads m_PlayerInfo.UserId on each pass, so a login that finishes while the loop runs
            // changes the id sent.
            RequestTargetInfo(m_PlayerInfo.UserId);
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator EmailAbout()
    {
        Debug.Log("EmailAbout start");
        yield return null;
        while (true)
        {
            RequestEmails();
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator SocialAbout()
    {
        Debug.Log("SocialAbout start");
        yield return null;
        while (true)
        {
            RequestTargetSocial(m_PlayerInfo.UserId);
            yield return new WaitForSeconds(0.1f);
        }
    }


    IEnumerator LeaderBoardAbout()
    {
        Debug.Log("LeaderBoardAbout start");
        yield return null;
        while (true)
        {
            RequestLeaderBoard();
            yield return new WaitForSeconds(0.1f);
        }
    }


    IEnumerator GuanZhuAbout()
    {
        Debug.Log("GuanZhuAbout start");
        yield return null;
        while (true)
        {
            RequestRoomView();
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator BagAbout()
    {
        Debug.Log("BagAbout start");
        yield return null;
        while (true)
        {
            RequestBuffs();
            yield return new WaitForSeconds(0.1f);
        }
    }

    #endregion

    #region Coroutine

    Coroutine m_RoleInfoCoroutine;
    Coroutine m_EmailCoroutine;
    Coroutine m_SocialCoroutine;
    Coroutine m_LeaderBoardCoroutine;
    Coroutine m_GuanZhanCoroutine;
    Coroutine m_BagCoroutine;

    /// <summary>
    /// Stops whatever coroutine is stored in c before starting the new one, so turning a toggle on
    /// repeatedly leaves one loop per slot.
    /// </summary>
    void StartTCoroutine(IEnumerator ie, ref Coroutine c)
    {
        if (null != c)
            EndTCoroutine(ref c);
        c = StartCoroutine(ie);
    }

    /// <summary>
    /// Does nothing for a null slot; nulling c marks the slot free for StartTCoroutine.
    /// </summary>
    void EndTCoroutine(ref Coroutine c)
    {
        if (null != c)
        {
            StopCoroutine(c);
            c = null;
        }
    }

    #endregion

    #region Toggle Callback

    /// <summary>
    /// Each toggle owns one coroutine slot: on starts its request loop, off stops it.
    /// </summary>
    void OnToggleRoleInfoChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(RoleInfoAbout(), ref m_RoleInfoCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_RoleInfoCoroutine);
        }
    }

    void OnToggleEmailChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(EmailAbout(), ref m_EmailCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_EmailCoroutine);
        }
    }

    void OnToggleSocialChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(SocialAbout(), ref m_SocialCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_SocialCoroutine);
        }
    }

    void OnToggleLeaderBoardChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(LeaderBoardAbout(), ref m_LeaderBoardCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_LeaderBoardCoroutine);
        }
    }

    void OnToggleGuanZhanChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(GuanZhuAbout(), ref m_GuanZhanCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_GuanZhanCoroutine);
        }
    }

    void OnToggleBagChanged(bool isOn)
    {
        if (isOn)
        {
            StartTCoroutine(BagAbout(), ref m_BagCoroutine);
        }
        else
        {
            EndTCoroutine(ref m_BagCoroutine);
        }
    }

    #endregion
}
