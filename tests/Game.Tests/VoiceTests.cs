/*
 * Checks voice chat through the YunvaIM SDK, both in the match HUD and in the team window. The
 * tests cover recording and its cooldown, playback with the music volume at zero while a message
 * plays, the add-friend button for a speaker, the record permission prompt, and logging out of the
 * voice channel on leaving a team or room. Speak acts as a second phone: it gives its own SDK
 * object a recording, logs it into a channel and sends the recording there, so a message from
 * another user reaches the game. Room channels are "room" plus the room port, an underscore and
 * the room type; team channels are "team" plus the team id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using YunvaIM;

public class VoiceTests
{
    const string Hud = "UIOnline/";
    const string Team = "UITuanDui/m_Panel/";

    // Another phone logged in to the channel says something for the seconds given, and leaves.
    static void Speak(string channel, string roleName, int userId, float seconds)
    {
        // A separate GameObject gets its own SDK component, set up with the game's id, so it acts
        // as a client apart from the game's own; it is destroyed at the end.
        YunVaImSDK other = new GameObject("another phone").AddComponent<YunVaImSDK>();
        other.YunVa_Init(0, YMIMMgr.instance.GameId, Application.persistentDataPath, false);
        string file = Path.Combine(Application.persistentDataPath, "another.amr");
        string path = null;
        // The recording runs for the given seconds of game time, and the stop callback is where
        // the recorded file's path comes from.
        other.RecordStartRequest(file, delegate(ImRecordStopResp data) { }, string.Empty);
        Player.Run(seconds);
        other.RecordStopRequest(delegate(ImRecordStopResp data) { path = data.strfilepath; });
        // The doubled braces in the format produce literal braces; the nickname comes from
        // Tools.SplitNameForYaYa on name and id, and the uid is sent as a string.
        string user = string.Format("{{\"nickname\":\"{0}\",\"uid\":\"{1}\"}}", Tools.SplitNameForYaYa(roleName, userId), userId);
        other.YunVaOnLogin(user, "100", new[] { channel }, 0, delegate(ImThirdLoginResp data) { }, delegate(ImChannelLoginResp data) { });
        // The duration is passed in milliseconds: 1 second gives 1000 and 0.5 gives 500; a return
        // of 0 is asserted.
        Assert.Equal(0, other.SendChannelVoiceMessage(path, (int)(seconds * 1000), channel, string.Empty, delegate(ImChannelSendMsgResp data) { }, string.Empty, string.Empty));
        other.YunVaLogOut();
        UnityEngine.Object.Destroy(other.gameObject);
    }

    static float Music()
    {
        // The music volume is read before recording so that the tests can check it drops to 0
        // during playback and comes back afterwards.
        return SoundControl.control.audiosource.volume;
    }

    // A first phone makes the role that speaks to the second phone's player; returns its id.
    static int TwoPlayers(string first, string second)
    {
        // The same two-phone setup as TeamTests, but without server settings or follows; only the
        // first role's user id is kept, for the speaker and friend checks.
        Player.Start();
        LoginTests.GuestWithRole(first);
        int id = PlayerSelf.Instance.m_PlayerInfo.UserId;
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole(second);
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        return id;
    }

    static void EnterMatch()
    {
        Player.Do("click UILogin/btnEnterGame");
        Player.RunUntil(Hud + "m_RecordObj/m_YuYinBtn [button]");
    }

    static void EnterTeam(string name)
    {
        WelfareTests.Lobby(name);
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.Run(1f);
        Player.Do("click UILogin/btnAct");
        Player.Do("click UIAct/m_CgGoldTip/m_BtnTuanZhan");
        Player.RunUntil(Team + "m_BtnVoice [button]");
    }

    [Fact]
    public void MatchVoiceRecordsFiveSecondsPlaysWithTheSpeakerMutedAndFollows()
    {
        int speaker = TwoPlayers("说话蛇", "听众蛇");
        EnterMatch();
        float music = Music();
        GameObject button = GameObject.Find(Hud + "m_RecordObj/m_YuYinBtn");
        // A 0.2 second press and release on the voice button starts recording; the cooldown text
        // must follow within 7 seconds, so the recording ends by itself.
        EventSystem.Press(button, Vector2.zero);
        Player.Run(0.2f);
        EventSystem.Release(button, Vector2.zero, true);
        Player.RunUntil(Hud + "m_RecordObj/m_RecordingDisplay/m_RecordingTip \"正在录音... ");
        Player.RunUntil(Hud + "m_RecordObj/m_RecordCdDisplay/m_RecordCd \"冷却：15s\"", 7f);
        // the player's own message comes back through the channel
        Player.RunUntil(Hud + "m_VoicePlayDisplay/m_VoiceNickName \"听众蛇\"");
        Assert.Equal(0f, Music());
        Player.Do("click " + Hud + "m_VoicePlayDisplay/m_VoiceCloseBtn");
        // Closing the playback panel must hide it and restore the volume read before recording,
        // and the voice manager must be back to Free.
        Player.RunUntil(() => !Player.Screen().Contains(Hud + "m_VoicePlayDisplay") && Music() == music);
        Assert.Equal(YAYAState.Free, YMIMMgr.instance.YYState);

        // The first role speaks for one second in this room's channel under its own id, so its
        // name shows and add friend can follow it.
        Speak("room" + Player.Servers.RoomPort + "_" + RoomClientHandle.Instance.CurRoomType, "说话蛇", speaker, 1f);
        Player.RunUntil(Hud + "m_VoicePlayDisplay/m_VoiceNickName \"说话蛇\"");
        Assert.Equal(0f, Music());
        Player.Do("click " + Hud + "m_VoicePlayDisplay/m_AddFriendBtn");
        // Add friend is checked on the server: this player's account must follow the speaker, and
        // the panel must then close by itself within 3 seconds.
        Player.RunUntil(() => Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Contains(speaker));
        Player.RunUntil(() => !Player.Screen().Contains(Hud + "m_VoicePlayDisplay") && Music() == music, 3f);
    }

    [Fact]
    public void TeamVoiceAsksForTheRecorderThenRecordsFiveSecondsAndShowsTheSpeaker()
    {
        EnterTeam("队语蛇");
        // With RECORD_AUDIO set to denied, the voice button must show the permission prompt;
        // finally clears the variable so later steps and tests can record.
        Environment.SetEnvironmentVariable("RECORD_AUDIO", "denied");
        try
        {
            Player.Do("click " + Team + "m_BtnVoice");
            Player.RunUntil("请开启录音权限");
        }
        finally
        {
            Environment.SetEnvironmentVariable("RECORD_AUDIO", null);
        }
        Player.Run(2f);
        Player.Do("click " + Team + "m_BtnVoice");
        // The team recorder counts down from 5 and then shows a 5 second cooldown, both within 7
        // seconds, before the player's own message plays back.
        Player.RunUntil(Team + "m_VoicePanel/m_VoiceRecordObj/m_TxtVoiceRecordTime \"正在录音... 5\"");
        Player.RunUntil(Team + "m_BtnVoice/m_TxtVoiceCd \"冷却：5s\"", 7f);
        Player.RunUntil(Team + "m_VoicePanel/m_VoicePlayObj/m_TxtVoiceUserName \"队语蛇\"");
        Assert.Equal(0f, Music());

        Speak("team" + TuanZhanMgr.Instance.TeamId, "队友蛇", 424242, 1f);
        // A message from another name in the team channel must show in the team play panel within
        // 8 seconds.
        Player.RunUntil(Team + "m_VoicePanel/m_VoicePlayObj/m_TxtVoiceUserName \"队友蛇\"", 8f);
    }

    [Fact]
    public void LeavingTheTeamWhileRecordingGivesTheSoundBack()
    {
        EnterTeam("闭麦蛇");
        float music = Music();
        Player.Do("click " + Team + "m_BtnVoice");
        Player.RunUntil(Team + "m_VoicePanel/m_VoiceRecordObj");
        // Music drops to 0 as soon as recording starts; leaving the team mid-recording must bring
        // back exactly the earlier volume.
        Assert.Equal(0f, Music());
        Player.Do("click " + Team + "m_BtnClose");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil(() => !Player.Screen().Contains("== UITuanDui"));
        Assert.Equal(music, Music());
    }

    [Fact]
    public void LeavingTheTeamOrTheRoomLogsOutOfVoice()
    {
        EnterTeam("离队蛇");
        List<bool> states = new List<bool>();
        // Every channel state change is recorded; leaving the team must produce exactly one
        // change, to false, and leave voice invalid.
        DelegateEventHandler.onYunVaChannelStateChanged += states.Add;
        string channel = "team" + TuanZhanMgr.Instance.TeamId;
        Player.Do("click " + Team + "m_BtnClose");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil(() => !Player.Screen().Contains("== UITuanDui"));
        Assert.Equal(new[] { false }, states);
        Assert.False(Global.YaYaValid);
        // A message sent to the old channel after leaving must not start playback, so the manager
        // stays Free.
        Speak(channel, "队友蛇", 424242, 0.5f);
        Player.Run(1f);
        Assert.Equal(YAYAState.Free, YMIMMgr.instance.YYState);

        Player.Run(3f);
        EnterMatch();
        // Voice is valid again in the match; leaving the room must end on a false channel state,
        // and a message sent to that room channel afterwards must not play.
        Assert.True(Global.YaYaValid);
        channel = "room" + Player.Servers.RoomPort + "_" + RoomClientHandle.Instance.CurRoomType;
        Player.Run(0.5f);
        Player.Do("click " + Hud + "btnReturn");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil("== UILogin");
        Assert.False(states[states.Count - 1]);
        Assert.False(Global.YaYaValid);
        Speak(channel, "对手蛇", 434343, 0.5f);
        Player.Run(1f);
        Assert.Equal(YAYAState.Free, YMIMMgr.instance.YYState);
    }

    [Fact]
    public void TestSceneLogsInEntersTheChannelRecordsAndSends()
    {
        // The standalone test scene: type 4242 into the first field, log in and wait for the log
        // line with that nickname and id. It then enters the channel, records for one second and
        // sends, and expects exactly one send success and the message to play and finish within 3
        // seconds.
        SceneTests.Start("YMIMTest");
        Player.Do("type field:1 4242");
        Player.Do("click 登录");
        Player.RunUntil(() => SceneTests.LogFile().Contains("昵称:4242,用户ID:4242"));
        Player.Do("click 进入频道");
        Player.Do("click 开讲");
        Player.Run(1f);
        Player.Do("click 结束并发送");
        Player.RunUntil(() => SceneTests.Logged("发送成功") == 1);
        Player.RunUntil(() => YMIMMgr.instance.YYState == YAYAState.Playing);
        Player.RunUntil(() => YMIMMgr.instance.YYState == YAYAState.Free, 3f);
    }
}
