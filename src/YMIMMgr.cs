/*
 * Wraps the YunVa IM SDK as a singleton that survives scene loads and signs a player in, joins one
 * shared channel, records and sends voice clips, and queues incoming clips for download and for
 * playback one at a time. Channel message notifications feed a download queue. A polling coroutine
 * downloads one clip at a time into persistent storage and moves it to the ready-to-play queue. A
 * second coroutine plays from that queue only while logged in and Free. One state field (Free,
 * Recording, Playing) keeps recording and playback apart, and Update frees a playback that has not
 * finished within ten seconds after its length.
 */
using UnityEngine;
using System.Collections;
using System;
using YunvaIM;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 语音数据
/// </summary>
public class VoiceBody
{
    public string userId;    //用户ID
    public string filePath;     //路径
    public float voiceDuration;     //时长
    public string nickName;

    /// <summary>
    /// Holds a downloaded clip that is ready to play. filePath is the local file that playback
    /// deletes when it finishes, and nickName and userId are passed to onVoicePlayNotify.
    /// </summary>
    public VoiceBody(string path,float dur,string sourceName,string userid)
    {
        filePath = path;
        voiceDuration = dur;
        nickName = sourceName;
        userId = userid;
    }
}

/// <summary>
/// 待下载语音数据
/// </summary>
public class DownloadData
{
    public string m_url;
    public float m_duration;
    public string m_nickName;
    public string m_userId;

    /// <summary>
    /// Describes a clip that a channel message announced but that has not been fetched yet. m_url
    /// is the message body, which is handed to the SDK download request.
    /// </summary>
    public DownloadData(string url, float duration, string nickName, string userId)
    {
        m_url = url;
        m_duration = duration;
        m_nickName = nickName;
        m_userId = userId;
    }
}

/// <summary>
/// 留言板管理
/// </summary>
public class YMIMMgr : MonoBehaviour
{
    /// <summary>
    /// 语音播放进度信息显示
    /// </summary>
    public Action<string> onVoiceNotice;

    /// <summary>
    /// 控制游戏端声音操作
    /// </summary>
    public Action<string, bool, bool, string> onVoicePlayNotify;

    #region 数据结构
    /// <summary>
    /// All four callbacks report success through the bool. On failure they carry the SDK error
    /// message, and on success the message is null.
    /// </summary>
    public delegate void onLoginCallback(bool isOk, string errMsg);

    public delegate void onEneterChannelCallback(bool isOk, string errMsg);

    public delegate void onLeaveChannelCallback(bool isOk, string errMsg);

    public delegate void onSendVoiceCallback(bool isOK, string errMsg);
    #endregion

    /// <summary>
    /// Channel identifier used for login, for entering and leaving the channel, and for sending.
    /// Each login overwrites it.
    /// </summary>
    string m_wildCard = "0x001";   //频道ID

    /// <summary>
    /// CrazyAddVoice fills this after a successful download and RealPlayVoice drains it. Logout
    /// moves whatever is left into the removal queue.
    /// </summary>
    Queue m_readyPlayPools = new Queue();          //认为已经下载好的语音
    /// <summary>
    /// Clips whose files DeleteAllVoice removes. Only logout fills this queue.
    /// </summary>
    Queue m_RemoveVoicePools = new Queue();         //认为已经播放过的语音

    /// <summary>
    /// Read from the config in Start and passed to YunVa_Init.
    /// </summary>
    [HideInInspector]
    public uint GameId;
    #region  全局工具函数
    //全局变量
    [HideInInspector]
    private static YMIMMgr s_instance = null;

    /// <summary>
    /// Set in Awake, so it is null until the first YMIMMgr awakes, and the last instance to awake
    /// replaces any earlier one.
    /// </summary>
    public static YMIMMgr instance
    {
        get
        {
            return YMIMMgr.s_instance;
        }
    }
    #endregion
    #region 接口函数

    /// <summary>
    /// yaya 私人登录
    /// </summary>
    /// <param name="wildCard">账号 暂定为  0x001</param>
    /// <param name="nickName">用户名字</param>
    /// <param name="userId">用户ID</param>
    public void login(string wildCard, string nickName, string userId, onLoginCallback callback)
    {
        // Clears the playback deadline so an old deadline cannot fire after a new login.
        m_VoicePlayErrorCleanTimer = 0.0f;
        m_wildCard = wildCard;
        // Builds the third-party login JSON with both values as escaped JSON strings. For example,
        // nickName Tom and userId 42 give {"nickname":"Tom","uid":"42"}.
        string jsonStr = string.Format("{{\"nickname\":{0},\"uid\":{1}}}", Newtonsoft.Json.JsonConvert.ToString(nickName), Newtonsoft.Json.JsonConvert.ToString(userId));
        string[] wildcards = { m_wildCard };
        // m_IsLogin gates both the download and playback coroutines. It turns true only when the
        // channel-login callback succeeds, not when the account login does.
        m_IsLogin = false;
        // Takes two callbacks. The first reports the account login to the caller. The second
        // reports the channel login and is the only place that sets m_IsLogin.
        MonoSingleton<YunVaImSDK>.instance.YunVaOnLogin(jsonStr, "100", wildcards, 0, delegate(ImThirdLoginResp data)
        {
            if (data.result == 0)
            {
                MonoSingleton<YunVaImSDK>.instance.RecordSetInfoReq(true); //初始化录音音调信息
                callback(true, null);
                string str = string.Format("账号登录成功，昵称:{0},用户ID:{1}", data.nickName, data.userId);
                CLogger.Log(str);
            }
            else
            {
                callback(false, data.msg);
                string str = string.Format("账号登录失败，错误消息：{0}", data.msg);
                CLogger.Log(str);
            }
        }, delegate(YunvaIM.ImChannelLoginResp channelResp)
        {
            if (channelResp.result == 0)
            {
                CLogger.Log("频道登录成功...");
                m_IsLogin = true;
            }
            else
            {
                CLogger.Log("频道登录失败..." + channelResp.msg);
            }
        });
    }

    public void logout()
    {
        // Clearing the flag first keeps both coroutines from starting a new download or playback
        // while cleanup runs.
        m_IsLogin = false;
        MonoSingleton<YunVaImSDK>.instance.YunVaLogOut();
        if (m_YaYaState == YAYAState.Playing)
        {
            StopVoicePlay();
        }
        m_RemoveVoicePools.Clear();
        //清理所有的文件
        while (m_readyPlayPools.Count > 0)
        {
            // Unplayed clips move to the removal queue so that their files are deleted instead of
            // played later.
            VoiceBody body = (VoiceBody)m_readyPlayPools.Dequeue();
            m_RemoveVoicePools.Enqueue(body);
        }
        m_readyPlayPools.Clear();
        // Only one deletion coroutine runs at a time. A running one also picks up the clips just
        // queued, because it loops until the removal queue is empty.
        if (m_DeleteCoroutine == null)
        {
            m_DeleteCoroutine = StartCoroutine(DeleteAllVoice());
        }
        //清理录音
        if (m_YaYaState == YAYAState.Recording)
        {
            // A null callback is allowed, because stopRecorder and sendChannelVoice both check for
            // null before calling it.
            stopRecorder(null);
        }
        // Forces the state back to Free, whatever the stop requests report later.
        m_YaYaState = YAYAState.Free;
        CLogger.Log("语音登出数据清理Complete");
    }

    /// <summary>
    /// Deletes one file per frame until the removal queue is empty, then clears m_DeleteCoroutine
    /// so that logout can start it again.
    /// </summary>
    IEnumerator DeleteAllVoice()
    {
        yield return null;
        CLogger.Log(string.Format("剩余已下载语音数量:{0}", m_RemoveVoicePools.Count));
        while (m_RemoveVoicePools.Count > 0)
        {
            VoiceBody voice = (VoiceBody)m_RemoveVoicePools.Dequeue();
            if (voice != null)
            {
                DeleteVoice(voice.filePath);
            }
            yield return null;
        }
        CLogger.Log(string.Format("语音已全部删除，剩余数量:{0}", m_RemoveVoicePools.Count));
        m_DeleteCoroutine = null;
    }

    /// <summary>
    /// 进入房间
    /// </summary>
    public void enterChannel(onEneterChannelCallback callback)
    {
        // Joins the channel set by the last login (0x001 by default). On success it logs the SDK's
        // current channel list and then calls back with true.
        MonoSingleton<YunVaImSDK>.instance.LoginChannel(1, m_wildCard, delegate(ImChannelMotifyResp data)
        {
            if (data.result == 0)
            {
                string str = string.Empty;
                // Builds a list for logging where every entry ends in a comma. For example,
                // channels a and b give "a,b,".
                for (int i = 0; i < data.wildcard.Count; i++)
                {
                    str = str + data.wildcard[i] + ",";
                }
                string log = "登陆频道后该用户登录的频道集合：" + str;
                Debug.Log(log);
                callback(true, null);
            }
            else
            {
                Debug.Log("登录频道失败");
                callback(false, data.msg);
            }
        });
    }

    /// <summary>
    /// 关闭语音
    /// </summary>
    public void leaveChannel(onLeaveChannelCallback callback)
    {
        // Mirrors enterChannel but uses LogoutChannel. The callback gets the same bool and message
        // pair.
        MonoSingleton<YunVaImSDK>.instance.LogoutChannel(1, m_wildCard, delegate(ImChannelMotifyResp data)
        {
            if (data.result == 0)
            {
                string str = string.Empty;
                for (int i = 0; i < data.wildcard.Count; i++)
                {
                    str = str + data.wildcard[i] + ",";
                }
                string log = "退出频道后该用户登录的频道集合：" + str;
                Debug.Log(log);
                callback(true, null);
            }
            else
            {
                Debug.Log("退出频道失败");
                callback(false, data.msg);
            }
        });
    }

    /// <summary>
    /// Path the current recording is written to. The send callback deletes the file at this path.
    /// </summary>
    string m_recorderPath;
    /// <summary>
    /// 开始录音
    /// </summary>
    public int startRecorder()
    {
        // Returns -1 without calling the SDK when a recording is already in progress.
        if (m_YaYaState == YAYAState.Recording)
        {
            return -1;
        }
        // The state is set before the SDK call so that RealPlayVoice will not start a new clip,
        // and any clip already playing is stopped.
        m_YaYaState = YAYAState.Recording;
        StopVoicePlay();
        // The file name is the current time in Windows file-time ticks, with an .amr extension,
        // under the persistent data path.
        m_recorderPath = Toolkit.persistentDataPath + "/" + DateTime.Now.ToFileTime() + ".amr";
        var ret = MonoSingleton<YunVaImSDK>.instance.RecordStartRequest(m_recorderPath, delegate(ImRecordStopResp data)
          {
              CLogger.Log("RecordStartRequest############" + data.result);
          }, string.Empty);
        // Any nonzero return code, such as 1911, puts the state back to Free.
        if (ret != 0)
        {
            m_YaYaState = YAYAState.Free;
        }
        return ret;
    }

    /// <summary>
    /// 停止录音
    /// </summary>
    public void stopRecorder(onSendVoiceCallback callback)
    {
        // The stop callback arrives later. If it returns a file path, sendChannelVoice runs; if
        // the path is empty, the caller is told the stop failed.
        MonoSingleton<YunVaImSDK>.instance.RecordStopRequest(delegate(ImRecordStopResp data)
        {
            if (!string.IsNullOrEmpty(data.strfilepath))
            {
                string filePath = data.strfilepath;
                uint duration = data.time;
                string log = "结束录音返回:strfilepath=" + filePath + ",time=" + duration;
                Debug.Log(log);
                // A mismatch is only logged, and the path the SDK returned is the one that gets
                // sent.
                if (m_recorderPath != filePath)
                {
                    Debug.LogFormat("crazy 结束录音 m_file: {0}, stop_file: {1}", m_recorderPath, filePath);
                }
                sendChannelVoice(filePath, duration, callback);
            }
            else
            {
                if (callback != null)
                {
                    callback(false, "StopRecord NO File");
                }
            }
        });
        // The state goes to Free as soon as the stop is requested, before the SDK callback
        // arrives, so playback can resume right away.
        m_YaYaState = YAYAState.Free;
    }

    /// <summary>
    /// Asks the SDK to stop the current playback. The state is not changed here.
    /// </summary>
    public void StopVoicePlay()
    {
        CLogger.Log("强制停止播放录音");
        MonoSingleton<YunVaImSDK>.instance.RecordStopPlayRequest();
    }
    #endregion

    #region MonoBehaviour functions

    public void Awake()
    {
        // Registers the singleton and keeps its GameObject across scene loads.
        YMIMMgr.s_instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// Handle of the running DeleteAllVoice coroutine, or null when none is running.
    /// </summary>
    private Coroutine m_DeleteCoroutine;

    void Start()
    {
        // Stops any running coroutines and resets the deletion handle, so only the two loops
        // started below are running.
        StopAllCoroutines();
        m_DeleteCoroutine = null;
        // Channel messages arrive through the event manager and are routed to
        // OnChannelMessageNotify.
        EventListenerManager.AddListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        AdConfig config = BF_AllInOneMgr.getInstance().getConfig();
        GameId = (uint)config.yvGameId;
        CLogger.Log("YaYa GameId = " + GameId);
        // Initializes the SDK with the game id and the persistent data path. The result is only
        // logged, and the coroutines start either way.
        int result = MonoSingleton<YunVaImSDK>.instance.YunVa_Init(0, GameId, Toolkit.persistentDataPath, false);
        if (result == 0)
        {
            CLogger.Log("初始化成功");
        }
        else
        {
            CLogger.Log("初始化失败");
        }
        StartCoroutine(RealDownloadVoice());
        StartCoroutine(RealPlayVoice());
    }

    /// <summary>
    /// Clips announced by channel messages that are waiting to be downloaded. Only
    /// CrazyDownloadVoice adds to this queue.
    /// </summary>
    Queue<DownloadData> m_VoiceDownloadQueue = new Queue<DownloadData>();
    /// <summary>
    /// Polls every 0.1 s and starts at most one download at a time. m_IsDownloading guards this,
    /// and only the download callback clears it. Nothing is fetched while logged out.
    /// </summary>
    IEnumerator RealDownloadVoice()
    {
        yield return null;
        while (true)
        {
            if (m_IsLogin && m_IsDownloading == false && m_VoiceDownloadQueue.Count > 0)
            {
                DownloadData data = m_VoiceDownloadQueue.Dequeue();
                if (data != null)
                {
                    m_IsDownloading = true;
                    // The local file name comes from the current file time. fileid is a separate
                    // timestamp string passed to the SDK.
                    string DownLoadfilePath = Toolkit.persistentDataPath + "/" + DateTime.Now.ToFileTime() + ".amr";
                    CLogger.Log("下载语音:" + DownLoadfilePath);
                    string fileid = DateTime.Now.ToFileTime().ToString();
                    if (onVoiceNotice != null)
                    {
                        string info = string.Format("开始下载语音 fileid=[{0}] url=[{1}]", fileid, data.m_url);
                        onVoiceNotice(info);
                    }
                    MonoSingleton<YunVaImSDK>.instance.DownLoadFileRequest(data.m_url, DownLoadfilePath, fileid, delegate(ImDownLoadFileResp downloadResp)
                    {
                        if (downloadResp.result == 0)
                        {
                            CLogger.Log("下载成功:" + downloadResp.filename);
                            // The clip keeps the local path chosen above, not downloadResp.filename,
                            // along with the sender details from the queue entry.
                            VoiceBody body = new VoiceBody(DownLoadfilePath, data.m_duration, data.m_nickName, data.m_userId);
                            if (m_IsLogin)
                            {
                                CrazyAddVoice(body);
                            }
                        }
                        else
                        {
                            CLogger.Log("下载失败:" + downloadResp.msg);
                        }
                        if (onVoiceNotice != null)
                        {
                            string info = string.Format("下载语音{0} [{1}]", downloadResp.filename, downloadResp.result == 0 ? "成功" : "失败");
                            onVoiceNotice(info);
                        }
                        // A download that finishes after logout has its file deleted, using the
                        // name the SDK reports.
                        if (m_IsLogin == false)
                        {
                            DeleteVoice(downloadResp.filename);
                        }
                        // Clearing the flag lets the loop start the next download on its next
                        // poll.
                        m_IsDownloading = false;
                    });
                }
                else
                {
                    m_VoiceDownloadQueue.Dequeue();
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    bool m_IsDownloading = false;
    /// <summary>
    /// True only between a successful channel login and logout.
    /// </summary>
    bool m_IsLogin = false;
    /// <summary>
    /// Polls every 0.1 s. It plays the next ready clip only while logged in and Free, so a
    /// recording or a clip already playing holds the queue back.
    /// </summary>
    IEnumerator RealPlayVoice()
    {
        yield return null;
        while (true)
        {
            if (m_IsLogin && m_YaYaState == YAYAState.Free)
            {
                if (m_readyPlayPools.Count > 0)
                {
                    var _body = (VoiceBody)m_readyPlayPools.Dequeue();
                    var _path = _body.filePath;
                    var _dur = _body.voiceDuration;
                    //开始播放录音
                    string ext = DateTime.Now.ToFileTime().ToString();
                    // The finish callback tells the game that playback has ended and deletes the
                    // clip file. It returns the state to Free only if it is still Playing, so a
                    // recording started in the meantime is not overwritten.
                    int ret = MonoSingleton<YunVaImSDK>.instance.RecordStartPlayRequest(_path, string.Empty, ext, delegate(ImRecordFinishPlayResp playResp)
                    {
                        if (playResp.result == 0)
                        {
                            CLogger.Log("播放成功");
                        }
                        else
                        {
                            CLogger.Log("播放失败");
                        }
                        if (onVoicePlayNotify != null)
                        {
                            onVoicePlayNotify(_body.nickName, false, playResp.result == 0, _body.userId);
                        }
                        //删除文件
                        FileInfo file = new FileInfo(_path);
                        if (file.Exists)
                        {
                            file.Delete();
                        }
                        if (m_YaYaState == YAYAState.Playing)
                        {
                            m_YaYaState = YAYAState.Free;
                        }
                        m_VoicePlayErrorCleanTimer = 0.0f;
                    });
                    // Only a zero return marks the state Playing, tells the game playback started,
                    // and sets a deadline. On a nonzero return the clip has already been
                    // dequeued and the state stays Free, so the next poll moves on to the next
                    // clip.
                    if (ret == 0)
                    {
                        m_YaYaState = YAYAState.Playing;
                        if (onVoicePlayNotify != null)
                        {
                            onVoicePlayNotify(_body.nickName, true, true, _body.userId);
                        }
                        // The deadline is in real time, 10 s after the clip's length (in ms). For
                        // example, a 3000 ms clip started at 50.0 s gets a deadline of 63.0 s,
                        // after which Update forces Free unless the finish callback has already
                        // reset the timer.
                        m_VoicePlayErrorCleanTimer = Time.realtimeSinceStartup + _dur / 1000.0f + 10.0f;
                    }
                    if (onVoiceNotice != null)
                    {
                        string info = string.Format("播放语音[{0}] [{1}] ret=[{2}]", _body.nickName, ret == 0 ? "成功" : "失败", ret);
                        onVoiceNotice(info);
                    }
                    CLogger.Log(string.Format("YaYa voice play ret = {0}", ret));
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Zero means no deadline. Otherwise it is the realtimeSinceStartup value after which a playing
    /// clip is treated as stuck.
    /// </summary>
    float m_VoicePlayErrorCleanTimer;

    void Update()
    {
        // Once the deadline passes while Playing, the game is told playback ended unsuccessfully,
        // with an empty name and id. The state then returns to Free so the queue moves on.
        if (m_YaYaState == YAYAState.Playing)
        {
            if (m_VoicePlayErrorCleanTimer > 0 && m_VoicePlayErrorCleanTimer < Time.realtimeSinceStartup)
            {
                m_VoicePlayErrorCleanTimer = 0.0f;
                if (null != onVoicePlayNotify)
                {
                    onVoicePlayNotify(string.Empty, false, false, string.Empty);
                }
                m_YaYaState = YAYAState.Free;
            }
        }
    }

    /// <summary>
    /// Treats every channel message as a voice clip and takes messageBody as the download URL.
    /// </summary>
    public void OnChannelMessageNotify(object data)
    {
        ImChannelMessageNotify resp = data as ImChannelMessageNotify;
        string str = "接收频道消息：\nuserId:" + resp.userId + "\nmessageBody:" + resp.messageBody + "\nnickname:" + resp.nickname + "\next1:" + resp.ext1 + "\nchannel:" + resp.channel + "\nwildcard:" + resp.wildcard + "\nmessageType:" + resp.messageType + "\nvoiceDuration:" + resp.voiceDuration + "\nattach:" + resp.attach + "\n";
        Debug.Log(str);
        CrazyDownloadVoice(resp.messageBody, resp.voiceDuration, resp.nickname, resp.userId.ToString());
    }
    #endregion
    #region private functions

    /// <summary>
    /// Only queues the download. RealDownloadVoice fetches it once the player is logged in and no
    /// other download is running.
    /// </summary>
    void CrazyDownloadVoice(string url, float duration, string nickName, string userId)
    {
        DownloadData data = new DownloadData(url, duration, nickName, userId);
        m_VoiceDownloadQueue.Enqueue(data);
        if (onVoiceNotice != null)
        {
            string info = string.Format("收到新语音通知：url=[{0}] niceName=[{1}] userId=[{2}]", url, nickName, userId);
            onVoiceNotice(info);
        }
    }

    /// <summary>
    /// Clips with a null path are ignored. All others wait in the ready queue for RealPlayVoice.
    /// </summary>
    public void CrazyAddVoice(VoiceBody body)
    {
        if (body.filePath != null)
        {
            m_readyPlayPools.Enqueue(body);
        }
    }

    /// <summary>
    /// Read-only view of the recording and playback state for callers.
    /// </summary>
    public YAYAState YYState
    {
        get { return m_YaYaState; }
    }

    void sendChannelVoice(string filePath, uint duration, onSendVoiceCallback callback)
    {
        // The duration goes through string and back to int before it reaches the SDK. The
        // immediate return code is only logged. The caller learns the outcome from the send
        // callback, which first deletes the sent file.
        int ret = MonoSingleton<YunVaImSDK>.instance.SendChannelVoiceMessage(filePath, int.Parse(duration.ToString()), m_wildCard, "语音识别出的文本用此字段传给对方", delegate(ImChannelSendMsgResp data)
        {
            FileInfo file = new FileInfo(filePath);
            if (file.Exists)
            {
                file.Delete();
            }
            if (data.result == 0)
            {
                string log = "发送成功,expand:" + data.expand + ",flag:" + data.flag;
                Debug.Log(log);
                if (callback != null)
                {
                    callback(true, null);
                }
            }
            else
            {
                Debug.Log("发送失败");
                if (callback != null)
                {
                    callback(false, data.msg);
                }
            }
        }, "is ext", "is flag");
        Debug.Log("return_SendChannelVoiceMessage=" + ret);
    }

    /// <summary>
    /// Shared by recording, playback and the playback deadline check. Free is the only state in
    /// which RealPlayVoice starts a clip, and it is the state logout restores.
    /// </summary>
    private YAYAState m_YaYaState = YAYAState.Free;
    #endregion

    /// <summary>
    /// 删除语音
    /// </summary>
    /// <param name="_path"></param>
    void DeleteVoice(string _path)
    {
        // Deletes the file if it exists and ignores a missing file.
        FileInfo file = new FileInfo(_path);
        if (file.Exists)
        {
            file.Delete();
        }
    }
}
