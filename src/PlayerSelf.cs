/*
 * Keeps one lazily created PlayerSelf holding the local player's settings, session and room state,
 * leaderboard lists and notices. The Instance getter builds it, fills defaults through CreateData
 * and then Init, and only then asks LocalData to load its archive. Save hands persistence back to
 * LocalData. Fields without JsonIgnore are the ones meant to be written to that archive. The last
 * account and password bypass it and live in PlayerPrefs.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EVVONEX.Protocol;

/// <summary>
/// OptOut serializes every public member unless it carries JsonIgnore. That is why the session-only
/// fields below are all marked, while the settings, skin, location and comic-strip fields are not.
/// </summary>
[Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptOut)]
public class PlayerSelf {
    /// <summary>
    /// Stays null until the first read of Instance.
    /// </summary>
    private static PlayerSelf instance;

    public string defaultUserId = string.Empty;
    public int sharedSkinId = -1;
    /// <summary>
    /// CreateData sets this to DateTime.MinValue.
    /// </summary>
    public System.DateTime lastGetSkinTime;
    public bool isBGMOn = true;
    public bool isMusicOn = true;
    public bool highQuality = true;
    public bool joystickLeft = true;
    /// <summary>
    /// CreateData resets this to 1, the same as the initializer.
    /// </summary>
    public int controlMode = 1;
    [Newtonsoft.Json.JsonIgnore]
    public int CurPlatformType = -1;
    [Newtonsoft.Json.JsonIgnore]
    public bool m_AutoPopNotice;
    [Newtonsoft.Json.JsonIgnore]
    public bool m_AutoPopSign;
    [Newtonsoft.Json.JsonIgnore]
    public bool isWeihu = false;
    [Newtonsoft.Json.JsonIgnore]
    public string wh_name;
    [Newtonsoft.Json.JsonIgnore]
    public string wh_pw;
    [Newtonsoft.Json.JsonIgnore]
    public string wh_platform;
    [Newtonsoft.Json.JsonIgnore]
    public string wh_token;

    /// <summary>
    /// 玩家排行榜相关数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardLDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardLWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardLSum = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardKDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardKWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardKSum = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardCDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardCWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardCSum = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardSDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardSWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardSSum = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardMDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardMWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardMSum = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardDDay = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardDWeek = new List<P_UserScore>();
    [Newtonsoft.Json.JsonIgnore]
    public List<P_UserScore> leaderBoardDSum = new List<P_UserScore>();
    /// <summary>
    /// 公告
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public List<P_Notice> noticeBoard = new List<P_Notice>();
    /// <summary>
    /// 本服的属地
    /// </summary>
    public string lastCountry = string.Empty;
    public string lastArea = string.Empty;
    public string lastRegion = string.Empty;
    public string lastCounty = string.Empty;
    public string lastCity = string.Empty;
    public string Locate = string.Empty;
    /// <summary>
    /// 玩家小队，队名
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string TeamName = string.Empty;

    [Newtonsoft.Json.JsonIgnore]
    public bool isPlayerAlive;

    [Newtonsoft.Json.JsonIgnore]
    public int RoomTeamId;
    [Newtonsoft.Json.JsonIgnore]
    public int lastRoomPort = -1;
    [Newtonsoft.Json.JsonIgnore]
    public string lastRoomIp = string.Empty;
    /// <summary>
    /// 逃生战局中的房间id
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int curRoomId;
    [Newtonsoft.Json.JsonIgnore]
    public bool isViewMode = false;
    [Newtonsoft.Json.JsonIgnore]
    public int ViewTarget;
    /// <summary>
    /// Player Data
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public PlayerInfo m_PlayerInfo = new PlayerInfo();
    /// <summary>
    /// The initializer gives false, but Init sets it to true. An object obtained through Instance
    /// therefore starts with this on.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool isDanMuOn = false;
    [Newtonsoft.Json.JsonIgnore]
    public int lastMatchScore = 0;
    public bool m_ComicStripComplete = false;
    [Newtonsoft.Json.JsonIgnore]
    public bool ShareAward = false;

    [Newtonsoft.Json.JsonIgnore]
    public string LastAccount { get { return PlayerPrefs.GetString("account", string.Empty); } set { PlayerPrefs.SetString("account", value); } }
    [Newtonsoft.Json.JsonIgnore]
    public string LastPassword { get { return PlayerPrefs.GetString("password", string.Empty); } set { PlayerPrefs.SetString("password", value); } }
    
    public PlayerSelf() {

    }
    public static PlayerSelf Instance {
        get {
            // The order matters: defaults from CreateData and Init come first, then loadArchive.
            // Because instance is assigned before loadArchive runs, any call back into Instance
            // from there returns this object instead of building another.
            if (instance == null)
            {
                instance = new PlayerSelf();
                instance.CreateData();
                instance.Init();
                LocalData.getInstance().loadArchive();
            }
            return instance;
        }
    }
    public string getDefaultUserId() {
        return defaultUserId;
    }
    /// <summary>
    /// Only sex == 1 gives index 1; any other value, including 0 or negatives, gives 0.
    /// </summary>
    public int getHeadImgIndex(int sex) {
        int index = 0;
        if (sex == 1) {
            index = 1;
        }
        return index;
    }

    /// <summary>
    /// getHeadImgIndex only returns 0 or 1, so the index always falls inside this two-entry array.
    /// Both entries hold the same string, so either sex gets the same result.
    /// </summary>
    public string getHeadImgUrl(int sex) {
        var imgUrls = new string[]{
            "http://dw.img.ktplay.cn/group1/M00/62/5D/CgIAEVPL7AGAItQaAAHic5V3UQU0010831",
            "http://dw.img.ktplay.cn/group1/M00/62/5D/CgIAEVPL7AGAItQaAAHic5V3UQU0010831"
        };
        var headImgIndex = getHeadImgIndex(sex);
        return imgUrls[headImgIndex];
    }
  
    /// <summary>
    /// Overwrites saved settings with defaults. It is run by Instance before the archive is loaded.
    /// </summary>
    public void CreateData() {
        lastGetSkinTime = System.DateTime.MinValue;
        defaultUserId = SystemInfo.deviceUniqueIdentifier;
        // The stored id is the output of MessageDigest_Algorithm.getMd5Hash applied to
        // SystemInfo.deviceUniqueIdentifier, not the raw device identifier.
        defaultUserId = MessageDigest_Algorithm.getMd5Hash(defaultUserId);
        sharedSkinId = -1;
        highQuality = true;
        controlMode = 1;
    }

    /// <summary>
    /// Resets only session state: view mode off, a fresh PlayerInfo and danmu on. The persisted
    /// settings are left as they are.
    /// </summary>
    public void Init() {
        isViewMode = false;
        m_PlayerInfo = new PlayerInfo();
        isDanMuOn = true;
    }

    /// <summary>
    /// Delegates entirely to LocalData, so what gets written depends on that class's saveArchive.
    /// </summary>
    public void Save() {
        LocalData.getInstance().saveArchive();
    }
}
