/*
 * Runs one networked snake on a client. It unpacks the server's body points into pooled segment
 * objects and eases the head toward a synced position each frame. The segments are then dragged
 * behind the head at a spacing set by size. clientList (logical points) and bodyList (segment
 * objects) are kept index-aligned, with index 0 as the head. OnClientInitBodys fills both lists,
 * sets lastCount and switches state to PLAY, and ClientUpdate only moves the body after that. Buff
 * bits from SnakeStateModify pick the per-frame effects. State, user id and region replicate
 * through dirty bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
namespace Game
{
    public class SnakeController : NetworkBehaviour
    {

		//------------------------------------------------
		//------------ Client 相关状态管理
		//------------------------------------------------

		public bool isAccClient = false;		// 加速状态
		public bool isSlowClient = false;       // 圈地
		public bool isDefenceClient = false;    // 无敌
		public bool isHunluanClient = false;    // 乱纹
		public bool isQiziClient = false;
        /// <summary>
        /// Bit set of buffs, tested with SnakeBuffState.CheckState; the five bool flags above are
        /// derived from it in SnakeStateModify and compared against it on the next change.
        /// </summary>
        public int clientState = 0;
		/// <summary>
		/// Set in OnStartClient and consumed once by ClientUpdate, but only for snakes that are not
		/// the local player, so each remote snake asks the server for its body exactly once.
		/// </summary>
		private bool OtherSnakeReqBody = false;

        /// <summary>
        /// Assign through Networkstate so dirty bit 1 is raised for OnSerialize.
        /// </summary>
        [SyncVar]
        public SnakeState state;
        [SyncVar]
        public int userId;
        /// <summary>
        /// Real-time stamp that throttles UpdateDir2Server to one send per 0.1 s; a body request
        /// also resets it.
        /// </summary>
        private float lastSyncDirTimer = 0.0f;
		public GameObject snakeBodyHandler = null;
		public Transform mousePos = null;
        [SyncVar]
        public string region = String.Empty;
        public string userName;
        public List<SnakeBody> bodyList = new List<SnakeBody>();
        /// <summary>
        /// One point per segment, same length and order as bodyList; index 0 follows
        /// transform.position.
        /// </summary>
        public List<Vector2> clientList = new List<Vector2>();
        /// <summary>
        /// Target the head eases toward each frame; syncTime counts down to zero by deltaTime.
        /// </summary>
        public Vector2 syncPos = new Vector2();
        public float syncTime = 0.0f;
        /// <summary>
        /// Slots 0-2 come from the skin's three colors, slot 3 from first_color.
        /// </summary>
        public Color[] snakeBodyColors = new Color[4];
		string[] snakeBodyPictures = new string[3];
        public ushort syncRank = 0;
		/// <summary>
		/// Size factor from GameConfig.getCurSnakeScale for the current segment count; realScale is
		/// this times baseSnakeSize and is what segment transforms use.
		/// </summary>
		public float serverSize = 1.0f;
		float realScale = GameConfig.baseSnakeSize;
        public Vector2 serverDirection = new Vector2();

		public Vector2 serverSideLastPos = new Vector2();
        public Vector2 serverSideLastDir = new Vector2();
        public Vector2 clientSideLastDir = new Vector2();

        public SnakeSkin skinData;

		public List<Vector2> serverList = new List<Vector2>();
		/// <summary>
		/// Visible range grows by GameConfig.ViewAddSize only while the SBS_VIEW bit is set in
		/// clientState.
		/// </summary>
		public float ViewSize
		{
			get
			{
				if(SnakeBuffState.CheckState(SnakeBuffState.SBS_VIEW,clientState)){
					return serverSize+GameConfig.ViewAddSize;
				}
				else
				{
					return serverSize;
				}
			}
		}
        public bool isDead
        {
            get
            {
                return state == SnakeState.DEAD;
            }
        }
        public bool isLive
        {
            get
            {
                return state == SnakeState.PLAY;
            }
        }
        float localTimer = 0f;
		public List<Vector2> mPreBodyPosList = new List<Vector2>(550);
        float serverUpdateTimer = 0;

		/// <summary>
		/// Only the head segment carries the flag; does nothing before the body exists.
		/// </summary>
		public void SetFlag(bool isShown)
		{
			if (bodyList != null && bodyList.Count > 0)
			{
				bodyList[0].SetFlag(isShown);
			}
		}

		public void ShowDebugTip(string content)
		{
			if (bodyList != null && bodyList.Count > 0)
			{
				bodyList[0].ShowDebugTip(content);
			}
		}

		/// <summary>
		/// Acts only on transitions. When a buff goes from on to off, the segment sprites are
		/// reset; when it turns on, nothing happens here, because ClientUpdate draws the effect
		/// every frame. Example: the quick bit goes from set to cleared, so isAccClient is true and
		/// bAcc is false, and every segment's bgSp and flowSp are hidden.
		/// </summary>
		public void SnakeStateModify(int state)
		{
			clientState = state;
			bool bAcc = SnakeBuffState.CheckState(SnakeBuffState.SBS_QUICK,clientState);
			bool bDefece = SnakeBuffState.CheckState(SnakeBuffState.SBS_DEF,clientState);
			bool isSlow = SnakeBuffState.CheckState(SnakeBuffState.SBS_SLOW,clientState);
			bool isHunluan = SnakeBuffState.CheckState(4,clientState);
			bool isQizi = SnakeBuffState.CheckState(SnakeBuffState.SBS_QIZI,clientState);

			//艺术字
			if(isQiziClient != isQizi)
			{
				if(isQizi == false)
				{
					// Iterates by clientList.Count while indexing bodyList, which depends on the
					// two lists having equal length.
					for(int i=0; i<clientList.Count; ++i)
					{
						if(bodyList[i] == null) continue;
						bodyList[i].body.color = bodyList[i].bodyColor;
					}
				}
				// Called on both transitions, so the head flag mirrors the SBS_QIZI bit.
				SetFlag(isQizi);
			}
			// Stored after the comparison so the next call sees this call's value as the previous
			// state.
			isQiziClient = isQizi;

			//乱纹
			if(isHunluanClient != isHunluan)
			{
				if(isHunluan == false)
				{
					for(int i=0; i<clientList.Count; ++i)
					{
						if(bodyList[i] == null) continue;
						bodyList[i].body.color = bodyList[i].bodyColor;
					}
				}
			}
			isHunluanClient = isHunluan;

			//减速
			if(isSlowClient != isSlow)
			{
				if(!isSlow)
				{
					for(int i=0; i<clientList.Count; ++i)
					{
						if(bodyList[i] == null) continue;
						bodyList[i].bgSp.color = Color.black;
						bodyList[i].bgSp.enabled = false;
						bodyList[i].flowSp.enabled = false;
					}
				}
			}
			isSlowClient = isSlow;

			//加速
			if (isAccClient != bAcc)
			{
				if(!bAcc)
				{
					for(int i=0; i<clientList.Count; ++i)
					{
						if(bodyList[i] == null) continue;
						bodyList[i].bgSp.color = Color.black;
						bodyList[i].bgSp.enabled = false;
						bodyList[i].flowSp.enabled = false;
					}
				}
				
			}
			isAccClient = bAcc;

			//无敌
			if (isDefenceClient != bDefece)
			{
				if(!bDefece)
				{
					for(int i=0; i<clientList.Count; ++i)
					{
						if(bodyList[i] == null) continue;
						bodyList[i].bgSp.color = Color.black;
						bodyList[i].bgSp.enabled = false;
						bodyList[i].flowSp.enabled = false;
					}
				}
				
			}
			isDefenceClient = bDefece;

		}

        void Update()
        {
            ClientUpdate();
        }
        void ClientUpdate()
        {
			// The local snake only refreshes the mini-map; a remote snake sends its one pending
			// body request on channel 2 through the local player's connection, and only once that
			// player is registered.
			if (isLocalPlayer)
			{
				DrawMiniMapUpdate();
			}
			else if(OtherSnakeReqBody)
			{
				OtherSnakeReqBody = false;
				lastSyncDirTimer = Time.realtimeSinceStartup;
				if (GameControllerClient.current.player != null)
				{
					GameControllerClient.current.player.connectionToServer.SendByChannel(C2S_ReqSnakeBody.MsgId,
						new C2S_ReqSnakeBody { netId = this.netId },
						2);
				}
			}
            // DEAD and IDLE freeze everything, effects included; LOOK still eases the head.
            if (state == SnakeState.DEAD || state == SnakeState.IDLE)
            {
                return;
            }

            float diff = 0;
			Vector2 updir = Vector2.right;
			if(!isDead)
			{
				Vector2 oldPos = transform.position;
				// Lerp factor is deltaTime/syncTime capped at 1, then clamped to 0.1-0.15.
				// Example: deltaTime 0.016 and syncTime 0.1 give 0.16, clamped to 0.15; syncTime 0
				// gives 1, also 0.15. The head therefore closes 10-15% of the remaining gap each
				// frame.
				float nomalLerp = syncTime>0f ? Mathf.Min(1f,Time.deltaTime / (syncTime)) : 1f;
				nomalLerp = Mathf.Clamp(nomalLerp,0.1f,0.15f);

				transform.position = Vector3.Lerp(transform.position, syncPos, nomalLerp);   

				// Distance moved this frame; _RepositionBodyPartC returns early when it is about
				// zero.
				diff = (oldPos - (Vector2)transform.position).magnitude;
				syncTime -= Time.deltaTime;
				syncTime = Mathf.Max(0f,syncTime);
				updir = (Vector2)transform.position - oldPos;
				// Segments follow only while PLAY, not LOOK.
				if (state == SnakeState.PLAY&&bodyList.Count > 0)
				{
					_RepositionBodyPartC(clientList,true, updir,diff,0.25f);
				}
			}


			// Low quality skips only the buff effects; movement above has already run.
			if (PlayerSelf.Instance.highQuality == false)
				return;

			//加速效果
			if (isAccClient)
			{
			    effect.EffClientUpdateTest(this,false);
			}

			//艺术字
			if(isQiziClient)
			{
				effect.EffQizi(this);
			}

			//减速
			if(isSlowClient)
			{
			    effect.EffClientUpdateTest(this, true);
			}

			//无敌
			if (isDefenceClient)
			{
				effect.EffWudi(this);
			}

			//乱纹
			if(isHunluanClient)
			{
				effect.EffHunluan(this);
			}
        }
		private void DrawMiniMapUpdate()
		{
			// Throttles mini-map updates to one per 0.2 s of real time.
			if (Time.realtimeSinceStartup - localTimer > 0.2f)  
			{
				UIOnline uiOline = SingletonMonoAllScene<UIFramework.UIManager>.Instance.GetTargetUI(UIFramework.UIId.UIOnline) as UIOnline;
				localTimer = Time.realtimeSinceStartup;
				if (uiOline != null)
				{
					uiOline.SetPlayerPosOnMiniMap(transform.position);
				}
			}
		}
        public void UpdateDir2Server(Vector2 dir)
        {
            // Sends nothing until the connection is ready and the snake is playing.
            if (connectionToServer == null || !connectionToServer.isReady || state != SnakeState.PLAY)
            {
                return;
            }
            if (Time.realtimeSinceStartup - lastSyncDirTimer > 0.1f)
            {
                lastSyncDirTimer = Time.realtimeSinceStartup;
                Vector2 unitDir = dir;
                unitDir.Normalize();
                // Each component of the unit vector is mapped from -1..1 onto 0..200 by (c + 1) *
                // 100, x in the high byte and y in the low byte. Example: dir (3,4) normalizes to
                // (0.6,0.8), giving x 160 and y 180, so dir = 160*256 + 180 = 41140. A zero vector
                // stays zero under Normalize and encodes as 100,100.
                byte x = (byte)Mathf.RoundToInt((unitDir.x + 1f) * 100f);
                byte y = (byte)(Mathf.RoundToInt((unitDir.y + 1f) * 100f) & 255);
                connectionToServer.SendByChannel(C2S_UpdatePos.MsgId, new C2S_UpdatePos
                {
                    dir = (ushort)((x << 8) + y),
                    dir2 = dir
                }, 2);
            }
        }
		/// <summary>
		/// Unlike direction updates this is neither throttled nor state-checked and goes through
		/// ClientScene.readyConnection.
		/// </summary>
		public void UpdateAcc2Server(bool acc)
		{
			C2S_OptAcc optAcc = new C2S_OptAcc {acc = acc};
			ClientScene.readyConnection.SendByChannel(C2S_OptAcc.MsgId, optAcc, 2);
		}
        /// <summary>
        /// Each pos entry packs x*10 in the high 16 bits and y*10 in the low 16 bits. Example:
        /// 0x00640032 gives x 10 and y 5. The body is built at double density by adding every point
        /// plus the midpoint to the next. With 4 points and isTail, the loop adds 4 entries and the
        /// tail adds 3, for 7 segments. pos must not be empty.
        /// </summary>
        public void OnClientInitBodys(UInt32[] pos, bool isTail,string name,int skinId, float len)
        {
			// Resets both lists and the tail bookkeeping so a repeated init starts from scratch.
			clientList.Clear();
			bodyList.Clear();
			lastCount = 0;
			lastInterval = 0f;

			userName = name;
			this.skinId = skinId;
			stat.syncLength = len;
            base.gameObject.name = name;
			// Provisional target; it is replaced at the end once the real head position is known.
			syncPos = transform.position + new Vector3(1f,0f,0f) * GameConfig.baseSpeed * 0.1f;
			syncTime = 0.1f;
			clientSideLastDir = Vector2.right;

			ClientInitSkin();
			int index = 0;
			float y = (float)((pos[0] & 65535u)) / 10f;
            float x = (float)(pos[0] >> 16) / 10f;
			Vector2 pre = new Vector2(x, y);
			// Covers pos[1] to pos[n-2]; pos[0] enters as the first pre, and the last entry is
			// handled below as end.
			for (int i = 1; i < pos.Length - 1; i++)
			{
				y = (float)((pos[i] & 65535u)) / 10f;
				x = (float)(pos[i] >> 16) / 10f;
				Vector2 next = new Vector2(x, y);
				Vector2 mid = (pre + next) / 2f;
				clientList.Add(pre);
				clientList.Add(mid);
				bodyList.Add(ClientAddSnakeBody(index++, pre).GetComponent<SnakeBody>());
				bodyList.Add(ClientAddSnakeBody(index++, mid).GetComponent<SnakeBody>());
				pre = next;
			}
			float ty = (float)((pos[pos.Length - 1] & 65535u)) / 10f;
			float tx = (float)(pos[pos.Length - 1] >> 16) / 10f;
			Vector2 end = new Vector2(tx, ty);
			if (isTail)
			{
				clientList.Add(pre);
				clientList.Add((end + pre) / 2f);
				clientList.Add(end);
				bodyList.Add(ClientAddSnakeBody(index++, pre).GetComponent<SnakeBody>());
				bodyList.Add(ClientAddSnakeBody(index++, (end + pre) / 2f).GetComponent<SnakeBody>());
				bodyList.Add(ClientAddSnakeBody(index++, end).GetComponent<SnakeBody>());
			}
			else
			{
				clientList.Add(pre);
				clientList.Add(end);
				bodyList.Add(ClientAddSnakeBody(index++, pre).GetComponent<SnakeBody>());
				bodyList.Add(ClientAddSnakeBody(index++, end).GetComponent<SnakeBody>());
			}
			CLogger.Log(string.Format("初始化 {0}", clientList[clientList.Count - 1]), false);

			// Size is derived from the segment count just built.
			serverSize = GameConfig.getCurSnakeScale(bodyList.Count);
			realScale = serverSize * GameConfig.baseSnakeSize;
			for (int i = 0; i < bodyList.Count; i++)
			{
				bodyList[i].mTransform.localScale = Vector3.one * realScale;
			}
			// Initial heading points from the second point to the head.
			clientSideLastDir = (clientList[0] - clientList[1]).normalized;
			float v = GameConfig.baseSpeed;
			if (isAccClient == true)
			{
				v = GameConfig.accSpeed;
			}

			// Sets the head target one frame ahead along that heading, at accSpeed if the quick
			// buff is active.
			syncPos = clientList[0] + clientSideLastDir * v * Time.deltaTime;
			
			if (isLocalPlayer)
			{
				CLogger.Log("更新摄像机位置 pos = " + CameraController.current.transform.position, false);
				CameraController.current.transform.position = new Vector3(clientList[0].x, clientList[0].y, -10);
			}
			// Every segment starts laid out along the path, so none are stacked at the tail.
			lastCount = bodyList.Count;
            // Switching to PLAY is what lets ClientUpdate start dragging the body.
            Networkstate = SnakeState.PLAY;
        }

		private void DisappearSnake()
		{
			for (int i = 0; i < bodyList.Count; i++)
			{
				SnakeBody bit = bodyList[i];
				// Skips entries whose objects have been destroyed (Unity's bool conversion).
				if (!bit)
				{
					continue;
				}
				bit.Disappear();
			}
		}

		/// <summary>
		/// skinId must be a key in DataCache.skinMap. Color strings are indexes into
		/// GameConfig.colorPool read with int.Parse. Slots 0-2 fall back to white when empty, but
		/// first_color has no such fallback.
		/// </summary>
		public void ClientInitSkin() {
			snakeBodyHandler = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
			skinData = DataCache.skinMap[skinId];
			string color = "17";
			for (int i = 0; i < 3; ++i)
			{
				switch(i)
				{
				case 0: color = skinData.color_one;break;
				case 1: color = skinData.color_two; break;
				case 2: color = skinData.color_three;break;
				}

                if (string.IsNullOrEmpty(color))
                {
                    snakeBodyColors[i] = Color.white;
                }
                else
                {
                    snakeBodyColors[i] = GameConfig.colorPool[int.Parse(color)];
                }
				
			}

			color = skinData.first_color;
			snakeBodyColors[3] = GameConfig.colorPool[int.Parse(color)];
		
			for(int i = 0; i < 3; ++i){
				switch(i)
				{
				case 0: snakeBodyPictures[i] = skinData.picture_one; break;
				case 1: snakeBodyPictures[i] = skinData.picture_two; break;
				case 2: snakeBodyPictures[i] = skinData.picture_three; break;
				}
			}
		}

        /// <summary>
        /// Only works once OnStartLocalPlayer has registered a player with GameControllerClient.
        /// </summary>
        public void Go()
        {
            if(GameControllerClient.current.player!=null)
            {
                CLogger.Log("开始游戏", false);
                GameControllerClient.current.player.connectionToServer.SendByChannel(C2S_PlayStart.MsgId, new C2S_PlayStart(), 2);
                
            }
        }
		public override void OnStartClient()
		{
            base.OnStartClient();
            CLogger.Log(string.Format("{0} 进入视野", userName), false);
            // Set on every client instance, but ClientUpdate consumes it only for remote snakes.
            OtherSnakeReqBody = true;
        }
        
        /// <summary>
        /// Wires the online UI, camera follow and GameControllerClient.current.player, which Go and
        /// the remote body requests rely on.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            CLogger.Log("主角加载", false);
            base.OnStartLocalPlayer();
            localTimer = Time.realtimeSinceStartup;
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UIOnline);
            UIOnline uiOnline = SingletonMonoAllScene<UIFramework.UIManager>.Instance.GetTargetUI(UIFramework.UIId.UIOnline) as UIOnline;
            uiOnline.touchCanvas.player = this;
            CameraController.current.gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -10);
            CameraController.current.followObject = gameObject;
            GameControllerClient.current.player = this;
            PlayerSelf.Instance.Save();
            PlayerSelf.Instance.isPlayerAlive = true;
        }
        /// <summary>
        /// Prefab choice, later wins: "SnakeBody", then the skin's picture_Body, then the loop
        /// picture for this depth. Depth 0 uses the head prefab. loopType repeats by depth and its
        /// values are 1-based indexes into the picture and color arrays. A tint is used only when
        /// that loop slot has no picture.
        /// </summary>
        private GameObject ClientAddSnakeBody(int depth, Vector2 pos)
        {
            string headPrefabName = "SnakeHead";
			string prefabName = "SnakeBody";
			if(string.IsNullOrEmpty(skinData.picture_Body) == false)
			{
				prefabName = skinData.picture_Body;
			}

			Color bodyColor = Color.white;
			int index = depth % skinData.loopType.Length;
			int snakeType = skinData.loopType[index];
			if(string.IsNullOrEmpty(snakeBodyPictures[snakeType-1]) == false)
			{
				prefabName = snakeBodyPictures[snakeType-1];
			}
			else
			{
				bodyColor = snakeBodyColors[snakeType-1];
			}

			if (depth == 0)
			{ 
				if(string.IsNullOrEmpty(skinData.picture_head) == false)
				{
					headPrefabName = skinData.picture_head;
				}
				prefabName = headPrefabName;
			}
			GameObject snakeBodyObj = PoolManager.current.spawnSnakeBody(prefabName);
            snakeBodyObj.transform.SetParent(snakeBodyHandler.transform);
            snakeBodyObj.transform.position = pos;
            GameConfig.SetOrder(snakeBodyObj, depth);
			// Alpha follows a triangle wave with period 2*shadow_interval, scaled to at most 0.8.
			// Example: with shadow_interval 4, depths 0, 2, 4, 6 and 8 give 0, 0.5, 1, 0.5 and 0
			// before scaling.
			float alpha = depth % (2 * skinData.shadow_interval) * ((float)1) / skinData.shadow_interval;
			alpha = alpha > 1 ? 2 - alpha : alpha;
			alpha *= 0.8f;

			bodyColor.a = alpha;
			snakeBodyObj.transform.localScale = new Vector3(realScale, realScale, 1.0f);
            snakeBodyObj.GetComponent<SnakeBody>().Init(depth, Vector3.zero, bodyColor, userName, false, isLocalPlayer, region, realScale);
			// Rotation from right to (1,0) is zero, so a reused pooled object starts unrotated.
			snakeBodyObj.GetComponent<SnakeBody>().bodyTransform.localEulerAngles = Quaternion.FromToRotation(Vector3.right, new Vector2(1f, 0f)).eulerAngles;
			snakeBodyObj.SetActive(true);
			snakeBodyObj.gameObject.SetActive(true);
			return snakeBodyObj.gameObject;
        }

		/// <summary>
		/// Waits 0.15 s, then snaps the target to the death point, sets DEAD so ClientUpdate stops,
		/// and hides the segments. For the local player, deadReason 0 names the killer and any
		/// other value reports self-inflicted death. tips picks the result screen over the dead
		/// screen, and length is rounded up.
		/// </summary>
		private IEnumerator DelayDeadContinue(int deadReason, string _name, float length, int killN, Vector2 deadPos, bool tips, bool shardAward)
		{
			yield return new WaitForSeconds(0.15f);
			syncPos = deadPos;
			Networkstate = SnakeState.DEAD;
			DisappearSnake();

			if (isLocalPlayer == true)
			{
				var title = string.Empty;
			    if (deadReason == 0)
			    {
			        title = "你被<color=yellow>" + _name + "</color> 击败了！";
			    }
			    else
			    {
			        title = "你成功的坑了自己！";
			    }
				int realLen = Mathf.CeilToInt(length);
				PlayerSelf.Instance.isPlayerAlive = false;
				if (tips)
				{
					SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UIResult, null, new UIFramework.ShowUIData() { m_Data = new UIResultData() { title = title, length = realLen, killNum = killN,shareAward = shardAward } }, false, true, true, 1f);
				}
				else
				{
					SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UIDead, null, new UIFramework.ShowUIData() { m_Data = new UIDeadData() { deadReason = title, timeLeft = 3 } }, false, true, true, 1f);
				}

			}
		}
        public void ClientDealDead(int deadReason, string _name, float length, int killN, Vector2 deadPos, bool tips, bool shardAward)
        {
			CLogger.Log(userName + "死亡" + isLocalPlayer, false);

			StartCoroutine(DelayDeadContinue(deadReason, _name, length, killN, deadPos, tips, shardAward));
        }

        /// <summary>
        /// While LOOK, only the length and size are tracked. While PLAY, segments are also rescaled
        /// and added or removed to match GameConfig.GetCurrentCount.
        /// </summary>
        public void ClientModifyLength(float length)
        {
			if (state == SnakeState.LOOK)
			{
				stat.syncLength = length;
				int counts = GameConfig.GetCurrentCount(length);
				serverSize = GameConfig.getCurSnakeScale(counts);
			}
			if (state == SnakeState.PLAY && bodyList.Count > 0)
            {
				stat.syncLength = length;
				int counts = GameConfig.GetCurrentCount(length);
				serverSize = GameConfig.getCurSnakeScale(counts);
				float oldS = realScale;
				realScale = serverSize * GameConfig.baseSnakeSize;
				// Rescales only when the size really changed.
				if (!Mathf.Approximately(oldS,realScale))
				{
					for (int i = 0; i < bodyList.Count; i++)
					{
						bodyList[i].mTransform.localScale = Vector3.one * realScale;
					}
				}
                if (counts > bodyList.Count)
                {

                    SnakeBody mb = bodyList[bodyList.Count - 1];
                    if (mb == null)
                    {
                        // A destroyed tail object aborts both growth and shrinking for this call.
                        return;
                    }
                    Vector2 pos = clientList[clientList.Count - 1];
                    // New segments are stacked on the current tail point; lastCount is not raised,
                    // so _RepositionBodyPartC unfolds them one at a time.
                    for (int i = bodyList.Count; i < counts; i++)
                    {
                        GameObject go = ClientAddSnakeBody(i, pos);
                        bodyList.Add(go.GetComponent<SnakeBody>());
                        clientList.Add(pos);
                        if(lastCount >= 2 && lastCount <= bodyList.Count)
                        {
                            bodyList[lastCount-1].mTransform.localEulerAngles = bodyList[lastCount - 2].mTransform.localEulerAngles;
                        }
                    }
                }
                if (counts < bodyList.Count)
                {
                    // Removes from the tail of both lists to keep them aligned. lastCount may now
                    // exceed the count and is clamped on the next reposition.
                    for (int i = bodyList.Count - 1; i >= counts; i--)
                    {
                        GameObject go = bodyList[i].gameObject;
                        bodyList.RemoveAt(i);
                        clientList.RemoveAt(i);
                        go.SetActive(false);
                    }
                }
            }
        }
        public override void OnNetworkDestroy()
        {
            CLogger.Log(string.Format("{0} 被销毁", userName), false);
            // Hides the segment objects and empties both lists, so later frames have no body to
            // move.
            if (isClient)
            {
                for (int i = 0; i < bodyList.Count; i++)
                {
                    if (bodyList[i] != null)
                    {
                        bodyList[i].mGameObject.SetActive(false);
                    }
                }
                bodyList.Clear();
                clientList.Clear();
            }

            if (isLocalPlayer)
            {
                PlayerSelf.Instance.isPlayerAlive = false;
            }
            base.OnNetworkDestroy();
		}
		/// <summary>
		/// Culls against the camera bounds. A segment whose point is inside gets its marker and
		/// object turned on and is rotated toward the previous point. Outside, only the marker is
		/// hidden. Dividing radians by Deg2Rad (pi/180) gives degrees. The head is skipped because
		/// _RepositionBodyPartC turns it.
		/// </summary>
		private void RepositionBodyPartClientExt1()
		{
			updateIndex++;
			Bounds bounds = CameraController.bounds;
			float halfWidth = bounds.size.x / 2f;
			float halfHeight = bounds.size.y / 2f;
			float bX = bounds.center.x, bY = bounds.center.y;
			for (int i = 0; i < clientList.Count; i++)
			{
				Vector2 p = clientList[i];
				SnakeBody sb = bodyList[i];
				float x = Mathf.Abs(bX - p.x);
				float y = Mathf.Abs(bY - p.y);
				if (x < halfWidth && y < halfHeight)
				{
                    if (!sb.mPointGameObject.activeSelf)
                        sb.mPointGameObject.SetActive(true);
					
                    if (!sb.gameObject.activeSelf)
                        sb.gameObject.SetActive(true);
                    if (i != 0)
					{
						Vector2 diff = clientList[i - 1] - p;
						float angle = Mathf.Atan2(diff.y, diff.x) / Mathf.Deg2Rad;
						sb.bodyTransform.localEulerAngles = new Vector3(0, 0, angle);
					}
				}
				else
				{
					if (sb.mPointGameObject.activeSelf)
						sb.mPointGameObject.SetActive(false);
				}
			}

		}

		public float GetCurrentSnakeScale()
		{
			return realScale;
		}

        /// <summary>
        /// Floored modulo, so a positive b gives a result in 0..b. Example: nfmod(-30, 360) = -30 -
        /// 360 * floor(-0.083) = 330, where C# % would return -30.
        /// </summary>
        private float nfmod(float a, float b)
        {
            return a - b * Mathf.Floor(a / b);
        }
        /// <summary>
        /// Needs lastCount and the list size to be at least 2, since indexes lastCount-1 and
        /// lastCount-2 are read. The local list shadows the field; ClientUpdate passes the field
        /// itself.
        /// </summary>
        private void _RepositionBodyPartC(List<Vector2> poss, bool bCLient, Vector2 headDir, float headMoveValue = 0,float t = 0)
        {
            List<Vector2> clientList = poss;



            int listSize = clientList.Count;
            Vector2 p = transform.position;
            // A stationary head also skips the culling pass at the end.
            if (Mathf.Approximately(0f, headMoveValue))
            {
                return;
            }

            // Handles a body that shrank since the last frame.
            if(lastCount > clientList.Count)
            {
                lastCount = clientList.Count;
                lastInterval = GameConfig.baseSnakeSeparate * serverSize;
            }

			// Positions of the last two laid-out segments before this frame, used below to measure
			// how far they moved.
			Vector2 posA = clientList[lastCount - 1];
			Vector2 posB = clientList[lastCount - 2];
            {
                float minDis = GameConfig.baseSnakeSeparate * serverSize;
				clientList[0] = transform.position;
				bodyList[0].mTransform.position = transform.position;
				float originAngle = bodyList[0].bodyTransform.localEulerAngles.z;
				// The head turns only a fraction t of the shortest angle toward the travel
				// direction. Example: at 350 degrees heading to 10, DeltaAngle is 20, t 0.25 gives
				// 5, and the new angle is 355.
				float targetAngle = Mathf.Atan2(headDir.normalized.y, headDir.normalized.x) * 180 / Mathf.PI;
				float delta = Mathf.DeltaAngle(originAngle, targetAngle);
				float deltaValue = Mathf.Lerp(0, delta, t);
				float res = originAngle + deltaValue;
				res = nfmod(res, 360f);
				bodyList[0].bodyTransform.localEulerAngles = Quaternion.AngleAxis(res, Vector3.forward).eulerAngles;
                // Follow-the-leader: each middle segment is pulled onto the line to the previous
                // one at exactly minDis and faces it.
                for (int i = 1; i < lastCount - 1; i++)
                {
                    try
                    {
                        Vector2 pt = clientList[i];
                        Vector2 diff = p - pt;
						pt = p - diff.normalized * minDis;

                        bodyList[i].mTransform.position = pt;
						bodyList[i].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right,diff.normalized).eulerAngles.z);
						clientList[i] = pt;
                        p = pt;
                    }
                    catch (Exception)
                    {
                        // Logs the index and body size, then rethrows the exception.
                        Debug.Log("!!!!!!!!!! = " + i + "/" + bodyList.Count);
                        throw;
                    }

                }
				Vector2 aPoint = clientList[lastCount - 1];
				// The last laid-out segment moves by at most tailV per second instead of snapping
				// to the chain.
				float needMoveDistance = GameConfig.tailV * Time.deltaTime;
				float posADistance = Vector2.Distance(aPoint, posA);
				float posBDistance = Vector2.Distance(clientList[lastCount - 2], posB);
				float posMoveDistance = Vector2.Distance(clientList[lastCount - 2], posA);
                // When the second-last segment moved far enough, the tail keeps spacing. Where
                // stacked segments remain and the gap exceeds minDis, the tail is pinned at minDis
                // and lastCount grows by one, unfolding a stacked segment.
                if (posBDistance >= needMoveDistance)
                {
					if (lastCount < clientList.Count)
					{
						if(posMoveDistance > minDis)
						{
							lastInterval = posMoveDistance - minDis;
							p = clientList[lastCount - 2];
							Vector2 pt = clientList[lastCount - 1];
							Vector2 diff1 = p - pt;
							pt = p - diff1.normalized * minDis;

							bodyList[lastCount - 1].mTransform.position = pt;
							bodyList[lastCount - 1].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right, diff1.normalized).eulerAngles.z);
							clientList[lastCount - 1] = pt;
							lastCount++;
						}
						else
						{
							clientList[lastCount - 1] = bodyList[lastCount - 1].mTransform.position;
							lastInterval = posMoveDistance;
						}
					}
					else
					{
						p = clientList[lastCount - 2];
						Vector2 pt = clientList[lastCount - 1];
						Vector2 diff1 = p - pt;
						pt = p - diff1.normalized * minDis;

						bodyList[lastCount - 1].mTransform.position = pt;
						bodyList[lastCount - 1].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right, diff1.normalized).eulerAngles.z);
						clientList[lastCount - 1] = pt;
					}
                }
                else
                {
					// When the chain barely moved and more than 80 segments are laid out, the tail
					// closes in by needMoveDistance. If the gap is smaller than that, lastCount
					// drops by one and the new last segment is placed at the leftover interval.
					if (lastCount > 80)
					{
						if (posMoveDistance > needMoveDistance)
						{
							lastInterval = posMoveDistance - needMoveDistance;
							p = clientList[lastCount - 2];
							Vector2 pt = clientList[lastCount - 1];
							Vector2 diff1 = p - pt;
							pt = p - diff1.normalized * lastInterval;

							bodyList[lastCount - 1].mTransform.position = pt;
							bodyList[lastCount - 1].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right, diff1.normalized).eulerAngles.z);
							clientList[lastCount - 1] = pt;
						}
						else
						{
							lastInterval = minDis - (needMoveDistance - posMoveDistance);
							lastCount = lastCount - 1;
							p = clientList[lastCount - 2];
							Vector2 pt = clientList[lastCount - 1];
							Vector2 diff1 = p - pt;
							pt = p - diff1.normalized * lastInterval;

							bodyList[lastCount - 1].mTransform.position = pt;
							bodyList[lastCount - 1].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right, diff1.normalized).eulerAngles.z);
							clientList[lastCount - 1] = pt;
						}
					}
					else
					{
						p = clientList[lastCount - 2];
						Vector2 pt = clientList[lastCount - 1];
						Vector2 diff1 = p - pt;
						pt = p - diff1.normalized * minDis;

						bodyList[lastCount - 1].mTransform.position = pt;
						bodyList[lastCount - 1].bodyTransform.localEulerAngles = new Vector3(0, 0, Quaternion.FromToRotation(Vector3.right, diff1.normalized).eulerAngles.z);
						clientList[lastCount - 1] = pt;
					}
                }
                // Segments past lastCount stay stacked on the last laid-out one.
                for (int i = lastCount; i < clientList.Count; i++)
                {
                    clientList[i] = clientList[lastCount - 1];
                    bodyList[i].mTransform.position = bodyList[lastCount - 1].mTransform.position;
                    bodyList[i].bodyTransform.localEulerAngles = bodyList[lastCount - 1].mTransform.localEulerAngles;
                }
            }
            RepositionBodyPartClientExt1();
		}

		private void UNetVersion()
        {
        }

        /// <summary>
        /// Writing through this setter raises dirty bit 1; userId uses bit 2 and region bit 4,
        /// matching OnSerialize.
        /// </summary>
        public SnakeState Networkstate
        {
            get
            {
                return state;
            }
            [param: In]
            set
            {
                SetSyncVar<SnakeState>(value, ref state, 1u);
            }
        }

        public int NetworkuserId
        {
            get
            {
                return userId;
            }
            [param: In]
            set
            {
                SetSyncVar<int>(value, ref userId, 2u);
            }
        }

        public string Networkregion
        {
            get
            {
                return region;
            }
            [param: In]
            set
            {
                SetSyncVar<String>(value, ref region, 4u);
            }
        }

        /// <summary>
        /// With forceAll, all three fields are written without a mask. Otherwise the dirty mask is
        /// written once, then each changed field in bit order 1, 2, 4. Example: only region is
        /// dirty, so the mask 4 is followed by the string. With nothing dirty, the bare mask is
        /// written and false is returned.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool result;
            if (forceAll)
            {
                writer.Write((int)state);
                writer.WritePackedUInt32((uint)userId);
                writer.Write(region);
                result = true;
            }
            else
            {
                bool flag = false;
                if ((syncVarDirtyBits & 1u) != 0u)
                {
                    if (!flag)
                    {
                        writer.WritePackedUInt32(syncVarDirtyBits);
                        flag = true;
                    }
                    writer.Write((int)state);
                }
                if ((syncVarDirtyBits & 2u) != 0u)
                {
                    if (!flag)
                    {
                        writer.WritePackedUInt32(syncVarDirtyBits);
                        flag = true;
                    }
                    writer.WritePackedUInt32((uint)userId);
                }
                if ((syncVarDirtyBits & 4u) != 0u)
                {
                    if (!flag)
                    {
                        writer.WritePackedUInt32(syncVarDirtyBits);
                        flag = true;
                    }
                    writer.Write(region);
                }
                if (!flag)
                {
                    writer.WritePackedUInt32(syncVarDirtyBits);
                }
                result = flag;
            }
            return result;
        }
        /// <summary>
        /// Must read in the exact order OnSerialize writes.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                state = (SnakeState)reader.ReadInt32();
                userId = (int)reader.ReadPackedUInt32();
                region = reader.ReadString();
                return;
            }
            int dirtyBits = (int)reader.ReadPackedUInt32();
            if ((dirtyBits & 1) != 0)
            {
                state = (SnakeState)reader.ReadInt32();
            }
            if ((dirtyBits & 2) != 0)
            {
                userId = (int)reader.ReadPackedUInt32();
            }
            if ((dirtyBits & 4) != 0)
            {
                region = reader.ReadString();
            }
		}

		#region 记录蛇身状态

		public HashSet<SnakeController> snakeObserver = new HashSet<SnakeController>();//当前这条蛇的观察者  
		public SnakeStat stat = new SnakeStat();


		//----------------------------------
		// 临时的状态数据
		//----------------------------------
		private int updateIndex = 0;
		public bool logPos = false;
		/// <summary>
		/// Gap between the last two laid-out segments, kept by _RepositionBodyPartC.
		/// </summary>
		public float lastInterval = 0.9f;

		private long ServerFrame;
		
		public SnakeController watherTarget;//看的人
		public int watcherId = 0;//看的人的ID

		//---------------------------------------
		// UserSelf的数据 和个人信息相关的
		//---------------------------------------
		public int skinId;
		public bool isMachine;
		public bool isWatcher;

		private float serverAccTimer;
		private float serverAccConsume;

		public float defenceTime = 0f;
		public float bsTime = 0f;
		/// <summary>
		/// Draws buff visuals each frame from ClientUpdate at high quality.
		/// </summary>
		public SnakeEffect effect = new SnakeEffect();

		//服务端的数据
		public int HeadIndex;
		public string HeadUrl;
		public int teamid;
		/// <summary>
		/// Number of leading segments laid out along the path; any beyond it sit stacked on segment
		/// lastCount-1.
		/// </summary>
		public int lastCount;
		public int ShareAwardNum = 0;
		public SnakeBuffState bState = new SnakeBuffState();
		#endregion
	}
}
