// Stand-in for the Yunva IM SDK: login and channels succeed; the voice server is a folder under the temp
// directory that every process on this machine shares, so a sent voice message reaches every client
// logged in to its channel, the sender's own too.
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace YunvaIM
{
    public class YunVaImSDK : MonoSingleton<YunVaImSDK>
    {
        // A recording is an AMR header followed by one NO_DATA frame for every 20 ms recorded.
        private static readonly byte[] AmrHeader = Encoding.ASCII.GetBytes("#!AMR\n");
        private const byte AmrNoDataFrame = 0x7C;
        private const int FrameMilliseconds = 20;

        // The recorder is refused, as when the phone denies the microphone, while this is "denied".
        private const string RecordPermission = "RECORD_AUDIO";
        private const int RecordRefused = 1911;
        private const float PollSeconds = 0.1f;
        private static readonly TimeSpan MessageLife = TimeSpan.FromMinutes(1);

        private string m_ServerPath;
        private HashSet<string> m_Seen = new HashSet<string>();
        private float m_PollTime;
        private bool m_IsLogin = false;
        private uint m_UserId;
        private string m_NickName;
        private List<string> m_Channels = new List<string>();
        private string m_RecordPath;
        private float m_RecordStartTime;
        private Coroutine m_PlayCoroutine;
        private Action<ImRecordFinishPlayResp> m_PlayResponse;

        public override void Init()
        {
            DontDestroyOnLoad(gameObject);
        }

        public int YunVa_Init(int context, uint appId, string path, bool isTest)
        {
            // Sent voice files and channel messages are kept here, as the voice server would keep them.
            m_ServerPath = Path.Combine(Path.GetTempPath(), "yunva-im", appId.ToString());
            Directory.CreateDirectory(Path.Combine(m_ServerPath, "files"));
            Debug.Log(string.Format("YunVa init appId={0} path={1}", appId, path));
            return 0;
        }

        public void YunVaOnLogin(string tt, string gameServerID, string[] wildCard, int readstatus, Action<ImThirdLoginResp> response, Action<ImChannelLoginResp> channelResponse)
        {
            ImThirdLoginResp resp = new ImThirdLoginResp();
            try
            {
                JObject user = JObject.Parse(tt);
                uint.TryParse((string)user["uid"], out m_UserId);
                m_NickName = (string)user["nickname"];
            }
            catch (JsonException e)
            {
                resp.result = 1;
                resp.msg = e.Message;
                response(resp);
                return;
            }
            m_IsLogin = true;
            m_Channels.Clear();
            foreach (string channel in wildCard)
            {
                Enter(channel);
            }
            resp.userId = m_UserId;
            resp.nickName = m_NickName;
            response(resp);
            channelResponse(new ImChannelLoginResp());
        }

        public void YunVaLogOut()
        {
            m_IsLogin = false;
            m_Channels.Clear();
        }

        public int RecordSetInfoReq(bool isOpenVolume)
        {
            return 0;
        }

        public void LoginChannel(int type, string wildcard, Action<ImChannelMotifyResp> response)
        {
            ImChannelMotifyResp resp = new ImChannelMotifyResp();
            if (!m_IsLogin)
            {
                resp.result = 1;
                resp.msg = "not logged in";
            }
            else if (!m_Channels.Contains(wildcard))
            {
                Enter(wildcard);
            }
            resp.wildcard.AddRange(m_Channels);
            response(resp);
        }

        public void LogoutChannel(int type, string wildcard, Action<ImChannelMotifyResp> response)
        {
            ImChannelMotifyResp resp = new ImChannelMotifyResp();
            if (!m_Channels.Remove(wildcard))
            {
                resp.result = 1;
                resp.msg = "not in channel " + wildcard;
            }
            resp.wildcard.AddRange(m_Channels);
            response(resp);
        }

        public int RecordStartRequest(string filePath, Action<ImRecordStopResp> response, string ext)
        {
            if (Environment.GetEnvironmentVariable(RecordPermission) == "denied")
            {
                return RecordRefused;
            }
            m_RecordPath = filePath;
            m_RecordStartTime = Time.realtimeSinceStartup;
            return 0;
        }

        public void RecordStopRequest(Action<ImRecordStopResp> response)
        {
            ImRecordStopResp resp = new ImRecordStopResp();
            if (m_RecordPath != null)
            {
                // Unlike the SDK, which captures the microphone, the recording here is silence
                // whose length follows the wall-clock time between start and stop: 1.05 s gives
                // time 1050, and 1050 / 20 gives 52 frames, a 58-byte file.
                uint time = (uint)((Time.realtimeSinceStartup - m_RecordStartTime) * 1000);
                byte[] bytes = new byte[AmrHeader.Length + time / FrameMilliseconds];
                AmrHeader.CopyTo(bytes, 0);
                for (int i = AmrHeader.Length; i < bytes.Length; i++)
                {
                    bytes[i] = AmrNoDataFrame;
                }
                File.WriteAllBytes(m_RecordPath, bytes);
                resp.strfilepath = m_RecordPath;
                resp.time = time;
                m_RecordPath = null;
            }
            else
            {
                resp.result = 1;
            }
            response(resp);
        }

        public int SendChannelVoiceMessage(string voicePath, int voiceDuration, string wildcard, string text, Action<ImChannelSendMsgResp> response, string expand, string flag)
        {
            ImChannelSendMsgResp resp = new ImChannelSendMsgResp();
            resp.expand = expand;
            resp.flag = flag;
            if (!m_IsLogin || !m_Channels.Contains(wildcard) || !File.Exists(voicePath))
            {
                resp.result = 1;
                resp.msg = "cannot send " + voicePath + " to channel " + wildcard;
                response(resp);
                return resp.result;
            }
            string name = DateTime.UtcNow.Ticks + "_" + m_UserId;
            string url = Path.Combine(m_ServerPath, "files", name + ".amr");
            File.Copy(voicePath, url, true);
            response(resp);

            ImChannelMessageNotify notify = new ImChannelMessageNotify();
            notify.userId = m_UserId;
            notify.nickname = m_NickName;
            notify.messageBody = url;
            notify.voiceDuration = voiceDuration;
            notify.wildcard = wildcard;
            notify.attach = text;
            notify.ext1 = expand;
            string folder = ChannelPath(wildcard);
            foreach (string old in Directory.GetFiles(folder))
            {
                if (DateTime.UtcNow - File.GetLastWriteTimeUtc(old) > MessageLife)
                {
                    File.Delete(old);
                }
            }
            // Written whole under another name first, so no reader sees half a message.
            string message = Path.Combine(folder, name + ".json");
            File.WriteAllText(message + ".part", JsonConvert.SerializeObject(notify));
            File.Move(message + ".part", message);
            return 0;
        }

        // Messages already in a channel when it is entered are not delivered.
        private void Enter(string wildcard)
        {
            m_Channels.Add(wildcard);
            m_Seen.UnionWith(Directory.GetFiles(ChannelPath(wildcard), "*.json"));
        }

        private string ChannelPath(string wildcard)
        {
            string folder = Path.Combine(m_ServerPath, "channels", wildcard);
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Delivers each new message of the channels logged in to, as the SDK's notify thread does.
        void Update()
        {
            if (!m_IsLogin || Time.realtimeSinceStartup < m_PollTime)
            {
                return;
            }
            m_PollTime = Time.realtimeSinceStartup + PollSeconds;
            foreach (string channel in m_Channels.ToArray())
            {
                string[] messages = Directory.GetFiles(ChannelPath(channel), "*.json");
                Array.Sort(messages, StringComparer.Ordinal);
                foreach (string message in messages)
                {
                    if (m_Seen.Add(message))
                    {
                        ImChannelMessageNotify notify = JsonConvert.DeserializeObject<ImChannelMessageNotify>(File.ReadAllText(message));
                        EventListenerManager.Invoke(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, notify);
                    }
                }
            }
        }

        public void DownLoadFileRequest(string url, string filePath, string fileid, Action<ImDownLoadFileResp> response)
        {
            ImDownLoadFileResp resp = new ImDownLoadFileResp();
            resp.filename = filePath;
            // url is read as a path on this machine, the one SendChannelVoiceMessage puts in
            // messageBody, where the SDK itself downloads the file from its server.
            if (File.Exists(url))
            {
                File.Copy(url, filePath, true);
            }
            else
            {
                resp.result = 1;
                resp.msg = "no file at " + url;
            }
            response(resp);
        }

        public int RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> response)
        {
            if (!File.Exists(filePath))
            {
                return 1;
            }
            RecordStopPlayRequest();
            // Nothing is heard here, unlike the SDK's player: playback is only a wait of 20 ms for
            // each byte after the header, so that 58-byte file waits 1.04 s before the finish
            // response.
            long frames = new FileInfo(filePath).Length - AmrHeader.Length;
            m_PlayResponse = response;
            m_PlayCoroutine = StartCoroutine(Play(frames * FrameMilliseconds / 1000.0f));
            return 0;
        }

        public void RecordStopPlayRequest()
        {
            if (m_PlayCoroutine != null)
            {
                StopCoroutine(m_PlayCoroutine);
            }
            FinishPlay();
        }

        IEnumerator Play(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            FinishPlay();
        }

        private void FinishPlay()
        {
            Action<ImRecordFinishPlayResp> response = m_PlayResponse;
            m_PlayResponse = null;
            m_PlayCoroutine = null;
            if (response != null)
            {
                response(new ImRecordFinishPlayResp());
            }
        }
    }
}
