/*
 * Connects a locally controlled snake to the networked game. It forwards direction and speed-up
 * input to the server, and draws an arrow sprite that shows the joystick offset around the player.
 * It also shows the disconnect screen when the connection looks dead and handles results from the
 * voice login and channel. Callers reach the single live instance through the static current
 * field. Joystick calls set the arrow state, and LateUpdate reads that state each frame to place
 * the arrow.
 */
namespace Game
{
    using System;
    using UIFramework;
    using UnityEngine;
    using UnityEngine.Networking;

    public class GameControllerClient : MonoBehaviour
    {
        /// <summary>
        /// Holds the last seen message time, the wall-clock time it last changed, and a count of
        /// checks that found no change.
        /// </summary>
        private ClientDisconnectInfo disInfo = new ClientDisconnectInfo();
        public Sprite m_ArrowSprite;
        private Vector2 m_AnchorPoint;
        /// <summary>
        /// Set by SetJoystickPosition and cleared by ResetJoyStickPos, Start, or any frame in which
        /// the player is not in PLAY.
        /// </summary>
        private bool m_ArrowSwitch;
        private SpriteRenderer m_ArrowSR;
        public SnakeController player;
        /// <summary>
        /// Set in Awake, so the most recently awakened instance replaces any earlier one.
        /// </summary>
        public static GameControllerClient current;

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Does nothing until ClientScene is ready, so no connection is judged before one exists.
        /// </summary>
        private void ClientUpdateCheckDisconnect()
        {
            if (ClientScene.ready)
            {
                if (Mathf.Approximately(this.disInfo.lastTime, ClientScene.readyConnection.lastMessageTime))
                {
                    // The stale count is reset only when the popup fires, so stale checks add up
                    // across gaps between messages.
                    this.disInfo.noUpdateDateCount++;
                }
                else
                {
                    this.disInfo.reallTime = DateTime.Now;
                    this.disInfo.lastTime = ClientScene.readyConnection.lastMessageTime;
                }
                // Both conditions must hold: more than 5 stale checks and over 20 seconds since
                // the message time last changed. With 6 stale checks but only 10 seconds elapsed,
                // nothing is shown.
                if ((this.disInfo.noUpdateDateCount > 5) && (DateTime.Compare(DateTime.Now, this.disInfo.reallTime.AddSeconds(20.0)) > 0))
                {
                    // Clearing both fields restarts detection after the popup is shown.
                    this.disInfo.lastTime = 0f;
                    this.disInfo.noUpdateDateCount = 0;
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDisconnect, null, null, false, true, true, 0f);
                }
            }
        }

        private void LateUpdate()
        {
            if (this.player != null)
            {
                // The arrow object is created lazily on the first frame that has a player and is
                // then reused.
                if (this.m_ArrowSR == null)
                {
                    this.m_ArrowSR = new GameObject("Arrow").AddComponent<SpriteRenderer>();
                    this.m_ArrowSR.sprite = this.m_ArrowSprite;
                }
                // The arrow is hidden once the player leaves PLAY and stays off until
                // SetJoystickPosition sets it again.
                this.m_ArrowSwitch = this.m_ArrowSwitch && (this.player.state == SnakeState.PLAY);
                this.m_ArrowSR.gameObject.SetActive(this.m_ArrowSwitch);
                if (this.m_ArrowSwitch)
                {
                    this.m_ArrowSR.transform.localScale = (Vector3.one * 0.2f) * this.player.GetCurrentSnakeScale();
                    Vector2 playerPos = this.player.transform.position;
                    Vector2 normalized = this.m_AnchorPoint.normalized;
                    // The angle is the z rotation that turns the -X axis onto the joystick
                    // direction. For direction (0,1) it comes out as 270.
                    this.m_ArrowSR.transform.localEulerAngles = new Vector3(0f, 0f, Quaternion.FromToRotation(Vector2.left, normalized).eulerAngles.z);
                    // The offset grows with the joystick distance and is capped at 20. A magnitude
                    // of 350 gives 10, and 1000 gives about 28.6, which is cut to 20.
                    float distance = (this.m_AnchorPoint.magnitude / 70f) * 2f;
                    if (distance > 20f)
                    {
                        distance = 20f;
                    }
                    // The final offset is distance × 5 × snake scale along the direction. At scale
                    // 1, a distance of 10 puts the arrow 50 units from the player.
                    this.m_ArrowSR.transform.position = (playerPos + (((distance * normalized) * 5f) * this.player.GetCurrentSnakeScale()));
                }
            }
            else if (this.m_ArrowSR != null)
            {
                this.m_ArrowSR.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the app regains focus during a game, the connection is checked again, because it
        /// may have dropped while the app was in the background.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                if (this.player != null)
                {
                    if (!ClientScene.ready || !ClientScene.readyConnection.isConnected)
                    {
                        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDisconnect, null, null, false, true, true, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// Resuming from pause runs the same connection check as regaining focus.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            CLogger.Log("OnApplicationPause = " + pause, false);
            if (!pause)
            {
                if (this.player != null)
                {
                    if (!ClientScene.ready || !ClientScene.readyConnection.isConnected)
                    {
                        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDisconnect, null, null, false, true, true, 0f);
                    }
                }
            }
        }

        public void OnYunVaChannelLevel(bool isOk, string error)
        {
            CLogger.LogWarning(string.Format("频道离开结果{0} , Error:{1}", isOk, error), true);
            if (!isOk)
            {
                CLogger.LogError(error, true);
            }
            else
            {
                // Only on success is the channel reported as left and the logout called. A failure
                // is only logged.
                DelegateEventHandler.OnYunVaChannelStateChanged(false);
                YMIMMgr.instance.logout();
            }
        }

        public void OnYunVaLoginCallback(bool isOk, string error)
        {
            CLogger.LogWarning(string.Format("语音登陆结果{0} , Error:{1}", isOk, error), true);
            // The Global.YaYaValid flag and the channel-state event both follow the login result,
            // so listeners see success and failure alike.
            Global.YaYaValid = isOk;
            DelegateEventHandler.OnYunVaChannelStateChanged(isOk);
            if (!isOk)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "语音登陆失败" }, false, true, true, 0f);
            }
        }

        public void SetJoystickPosition(Vector2 anchorPoint)
        {
            this.m_ArrowSwitch = true;
            this.m_AnchorPoint = anchorPoint;
        }

        /// <summary>
        /// The acceleration flag is forwarded when a player exists, and the method returns false in
        /// every case.
        /// </summary>
        public bool SetPlayerAcc(bool acc)
        {
            if (this.player != null)
            {
                this.player.UpdateAcc2Server(acc);
            }
            return false;
        }

        public void SetPlayerDirection(Vector2 dir)
        {
            if (this.player != null)
            {
                this.player.UpdateDir2Server(dir);
            }
        }

        public void Start()
        {
            CLogger.Log("GameController.OnStartClient", false);
            this.m_ArrowSwitch = false;
            if (this.m_ArrowSR != null)
            {
                this.m_ArrowSR.gameObject.SetActive(false);
            }
        }

        public void ResetJoyStickPos()
        {
            this.m_ArrowSwitch = false;
        }

        /// <summary>
        /// Key presses send text commands over channel 2, using the player's server connection.
        /// </summary>
        private void Update()
        {
            if (this.player != null)
            {
                if (Input.GetKeyDown(KeyCode.K))
                {
                    this.player.connectionToServer.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "killself" }, 2);
                }
                if (Input.GetKeyDown(KeyCode.A))
                {
                    this.player.UpdateAcc2Server(true);
                }
                if (Input.GetKeyDown(KeyCode.S))
                {
                    this.player.UpdateAcc2Server(false);
                }
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    this.player.connectionToServer.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "changepos" }, 2);
                }
                if (Input.GetKeyDown(KeyCode.W))
                {
                    this.player.connectionToServer.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "add" }, 2);
                }
                if (Input.GetKeyDown(KeyCode.M))
                {
                    this.player.connectionToServer.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "debug" }, 2);
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    this.player.connectionToServer.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "changetarget" }, 2);
                }
                if (Input.GetKeyDown(KeyCode.P))
                {
                    // The room exit is sent only when ClientScene is ready, but the login UI is
                    // shown either way.
                    if (ClientScene.ready)
                    {
                        RoomClientHandle.Instance.ExitRoom();
                    }
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin, null, null, false, true, true, 0f);
                }
            }
        }

        /// <summary>
        /// Clears the validity flag before logging out, then reports the channel as inactive.
        /// </summary>
        public void YunVaLogout()
        {
            CLogger.LogWarning(string.Format("语音退出", new object[0]), true);
            Global.YaYaValid = false;
            YMIMMgr.instance.logout();
            DelegateEventHandler.OnYunVaChannelStateChanged(false);
        }
    }
}
