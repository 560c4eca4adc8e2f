/*
 * Keeps a 125 by 125 grid of food cells for one map area on the server, sends changes to the
 * clients that can see the area, and draws the matching food sprites on each client. On the
 * server, RefreshFoodArea and AddFoodToArea fill cells, and AddNewFoodToQueue batches the changed
 * cells. Update or a full queue then flushes that batch to observers, while eats collected in
 * eatMap go out through SendEatFoodInfoToClient. On the client, OnClientInitFood takes the full
 * snapshot from getCurrentFoodInfo, AddFoods applies later additions, and OnClientEatFood removes
 * eaten cells. Cells travel as packed integers: the cell byte in bits 16 to 23, x in bits 8 to 15
 * and y in bits 0 to 7. FoodImpl decodes that cell byte to pick the sprite's size and colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;



namespace Game
{
    /// <summary>
    /// A networked area object that holds the authoritative food grid on the server and the spawned
    /// food objects on clients. Cells are addressed by integer x and y from 0 to foodRectNum - 1,
    /// so each index fits in one byte of the packed formats.
    /// </summary>
    public class FoodAreaImpl : NetworkBehaviour
    {
        /// <summary>
        /// Width of one cell in world units. getFoodPos multiplies by it and getIndex divides by
        /// it.
        /// </summary>
        private const float foodRadius = 2;
        /// <summary>
        /// Offset added to a cell's corner so that getFoodPos returns the cell's centre.
        /// </summary>
        private const float halfFoodRadius = 1;

        /// <summary>
        /// Side length of the grid. At 125, every index fits in 8 bits, which the packing with x
        /// &lt;&lt; 8 and y in the low byte needs.
        /// </summary>
        public const int foodRectNum = 125;

        /// <summary>
        /// Set by the server and synced to clients. OnStartClient splits it into the area's grid
        /// column and row.
        /// </summary>
        [SyncVar]
        public int syncAreaIndex;


        /// <summary>
        /// The food byte for each cell: the type in the low nibble and the colour index in the next
        /// nibble. Zero means the cell is empty, and every "is there food" test depends on that.
        /// </summary>
        short[,] insideFood = new short[foodRectNum, foodRectNum];
        /// <summary>
        /// How many times food has been put into each cell. AddFoodToArea uses it to switch a
        /// crowded cell to a different colour.
        /// </summary>
        short[,] insideFoodNum = new short[foodRectNum, foodRectNum];

        int areax;
        int areay;

        public Camera mCamera;

        public HashSet<SnakeController> snakeObserver = new HashSet<SnakeController>();

        /// <summary>
        /// Target count that RefreshFoodArea keeps topping the area up to.
        /// </summary>
        private int localmaxFood = 200;

        /// <summary>
        /// Upper bound for AddFoodToArea: one food per cell.
        /// </summary>
        private int maxFood = foodRectNum * foodRectNum;


        private Vector2 anchor;
        private Vector2 center;


        public int foodCount;

        public bool requested = false;

        /// <summary>
        /// Server queue of packed cells waiting to go to clients. It is flushed every 0.2 seconds
        /// by Update, or as soon as it holds more than 20 entries.
        /// </summary>
        List<uint> needAddedFood = new List<uint>();

        /// <summary>
        /// Counts calls to OnClientInitFood so that a second snapshot is ignored.
        /// </summary>
        int clientInitFoodTimers = 0;

        float syncVisionTimer;

        float sendNewFoodTimer;
        float clientSyncVisionTimer;


        /// <summary>
        /// Client food objects keyed by x + y * foodRectNum, which gives each cell a unique key.
        /// Used to avoid duplicate spawns and to find a food when it is eaten.
        /// </summary>
        Dictionary<int, FoodImpl> clientFood = new Dictionary<int, FoodImpl>();


        /// <summary>
        /// ushort: high byte x, low byte y of the place where the food stays
        /// </summary>
        Dictionary<NetworkInstanceId, List<ushort>> eatMap = new Dictionary<NetworkInstanceId, List<ushort>>();


        //simulation food refresh
        public void RefreshFoodArea(bool isInit = false)
        {
            // A negative count would make the loop below add more than localmaxFood foods, so it
            // is logged and clamped to zero.
            if (foodCount < 0)
            {
                Debug.LogError("RefreshFoodArea foodCount = " + foodCount);
                foodCount = 0;
            }

            while (foodCount < localmaxFood)
            {
                int randomX = UnityEngine.Random.Range(0, foodRectNum);
                int randomY = UnityEngine.Random.Range(0, foodRectNum);

                // Picks new random cells until an empty one turns up. This relies on the area
                // holding far fewer foods than its 15625 cells.
                while (insideFood[randomX, randomY] != 0)
                {
                    randomX = UnityEngine.Random.Range(0, foodRectNum);
                    randomY = UnityEngine.Random.Range(0, foodRectNum);
                }

                // Builds the cell byte: a random type in the low nibble plus a random colour index
                // shifted into the high nibble. For example, type 2 and colour 5 give 0x52.
                insideFood[randomX, randomY] = (byte)GameConfig.getRandomFoodIndexType();
                insideFood[randomX, randomY] += (byte)(ColorPool.current.getRandomFoodColorIndex() << 4);

                insideFoodNum[randomX, randomY]++;

                foodCount++;

                // During the first fill from OnStartServer nothing is queued, because clients get
                // the whole grid through getCurrentFoodInfo.
                if(!isInit)
                    AddNewFoodToQueue((uint)randomX, (uint)randomY, (byte)insideFood[randomX, randomY]);
            }

        }

        /// <summary>
        /// Packs a cell into bits 16 to 23 for the food byte, 8 to 15 for x and 0 to 7 for y. For
        /// example, x 3, y 7 and food 0x52 give 0x520307.
        /// </summary>
        public void AddNewFoodToQueue(uint x, uint y, byte foodInfo)
        {
            uint packedFood = (uint)foodInfo << 16;
            packedFood += x << 8;
            packedFood += y;

            needAddedFood.Add(packedFood);

            // Flushes once the queue passes 20 entries, so that no single message grows too large
            // between the 0.2 second timed flushes.
            if(needAddedFood.Count > 20)
            {
                SendNewFoodInfoToClient();
            }

        }


        /// <summary>
        /// Re-reads each queued cell from insideFood before sending, so clients get the cell's
        /// current byte rather than the byte it had when queued.
        /// </summary>
        public void SendNewFoodInfoToClient()
        {
            if (needAddedFood.Count > 0)
            {
                for (int i = 0; i < needAddedFood.Count; i++)
                {
                    uint foodinfo = needAddedFood[i];
                    uint x = (foodinfo & (uint)0xff00) >> 8;
                    uint y = (foodinfo & (uint)0xff);

                    foodinfo = (foodinfo & (uint)0xffff) + (uint)(insideFood[x, y] << 16);

                    // If the cell was emptied after it was queued, the entry becomes 0 and the
                    // FindAll below drops it. A food that was eaten in the meantime is therefore
                    // never sent.
                    if (insideFood[x, y] == 0)
                        foodinfo = 0;

                    needAddedFood[i] = foodinfo;
                }
                AddNewFoodToClient msg = new AddNewFoodToClient();
                msg.netId = base.netId;

                msg.list = needAddedFood.FindAll(delegate (uint p)
                {
                    return p != 0;
                }).ToArray();

                // Sends on channel 2 only to connections that currently observe this area. The
                // queue is cleared even when there are no observers.
                if (GetComponent<NetworkIdentity>().observers != null && GetComponent<NetworkIdentity>().observers.Count > 0)
                {
                    foreach (var subconnection in GetComponent<NetworkIdentity>().observers)
                    {
                        if (subconnection != null)
                        {
                            subconnection.SendByChannel(AddNewFoodToClient.MsgId, msg, 2);
                        }
                    }
                }
                needAddedFood.Clear();

            }
        }

        /// <summary>
        /// Flattens eatMap into three parallel arrays. eaterList[i] ate eatInfo[i] cells, and those
        /// cells lie next to each other in list, in eater order, so the receiver splits list by
        /// walking eatInfo. Each count is stored as a byte.
        /// </summary>
        public void SendEatFoodInfoToClient()
        {
            //send eat food info to other players
            if (eatMap.Keys.Count > 0)
            {

                NetworkInstanceId[] eaterList = new NetworkInstanceId[eatMap.Keys.Count];
                byte[] eatInfo = new byte[eatMap.Keys.Count];

                eatMap.Keys.CopyTo(eaterList, 0);

                List<ushort> list = new List<ushort>(maxFood);
                for (var i = 0; i < eaterList.Length; i++)
                {
                    eatInfo[i] = (byte)eatMap[eaterList[i]].Count;

                    for (var k = 0; k < eatMap[eaterList[i]].Count; k++)
                    {
                        list.Add(eatMap[eaterList[i]][k]);
                    }
                }

                SnakesEatFoodsMsg msg = new SnakesEatFoodsMsg();
                msg.list = list.ToArray();
                msg.eatInfo = eatInfo;
                msg.eaterList = eaterList;

                msg.netId = base.netId;

                foreach (var subconnection in GetComponent<NetworkIdentity>().observers)
                {
                    if (subconnection != null)
                    {
                        subconnection.SendByChannel(SnakesEatFoodsMsg.MsgId, msg, 2);
                    }
                }
                // Clearing the map starts a new batch, so each eat is sent once.
                eatMap.Clear();
            }
        }

        /// <summary>
        /// Puts food into a cell. An empty cell gets the given type and colour and is queued for
        /// clients. A cell that already has food has its insideFoodNum raised, and after more than
        /// 5 drops it switches to a fixed colour index. The method returns false on every path.
        /// </summary>
        public bool AddFoodToArea(int x, int y, byte type, byte colorIndex)
        {
            if (foodCount < maxFood)
            {
                if (insideFood[x, y] == 0)
                {
                    insideFood[x, y] = type;
                    insideFood[x, y] += (byte)(colorIndex << 4);

                    foodCount++;

                    AddNewFoodToQueue((uint)x, (uint)y, (byte)insideFood[x, y]);
                }

            }

            // Counts up only while the cell has food and has been counted 10 times or fewer. The
            // count therefore stops at 11, and past 5 the colour nibble becomes 15 or, at 11, 10.
            if(insideFood[x,y] > 0 && insideFoodNum[x,y] <= 10)
            {
                insideFoodNum[x, y]++;

                //change food type
                if (insideFoodNum[x, y] > 5 && insideFoodNum[x, y] <= 10)
                {
                    insideFood[x, y] = type;
                    insideFood[x, y] += 15 << 4;
                }
                else if (insideFoodNum[x, y] > 10 && insideFoodNum[x, y] <= 15)
                {
                    insideFood[x, y] = type;
                    insideFood[x, y] += 10 << 4;
                }
                else if (insideFoodNum[x, y] > 15 && insideFoodNum[x, y] <= 20)
                {
                    insideFood[x, y] = type;
                    insideFood[x, y] += 21 << 4;
                }
                else if (insideFoodNum[x, y] > 20)
                {
                    insideFood[x, y] = type;
                    insideFood[x, y] += 17 << 4;
                }


            }
           

            return false;
        }

        /// <summary>
        /// Returns the world positions of the food in a square window of cells centred on the given
        /// cell. maxDistance is in cells, and half of it is rounded with Mathf.RoundToInt. For
        /// example, maxDistance 6 gives a half of 3 and a 7 by 7 window. Cells outside the grid are
        /// skipped.
        /// </summary>
        public Vector2[] getAroundedFood(int headx, int heady, float maxDistance)
        {
            int halfDistance = Mathf.RoundToInt(maxDistance / 2);

            List<Vector2> foodlist = new List<Vector2>(50);

            for(int x = -halfDistance ; x <= halfDistance; x++)
            {
                for (int y = -halfDistance; y <= halfDistance; y++)
                {
                    int testx = headx + x;
                    int testy = heady + y;

                    if (testx >= 0 && testx < insideFood.GetLength(0) && testy >= 0 && testy < insideFood.GetLength(1) && insideFood[testx,testy] > 0)
                    {
                        foodlist.Add(getFoodPos(testx, testy));
                    }
                }

            }

            return foodlist.ToArray();
        }

        public void EatChack(int headx, int heady, SnakeController eater, float eatSize)
        {

        }


        /// <summary>
        /// Records that the given network object ate the cell at x, y, packed as x in the high byte
        /// and y in the low byte. SendEatFoodInfoToClient sends these records and then clears them.
        /// </summary>
        public void AddToEatMap(byte x, byte y, NetworkInstanceId _netId)
        {

            if (!eatMap.ContainsKey(_netId))
            {
                eatMap.Add(_netId, new List<ushort>(100));

                eatMap[_netId].Add((ushort)((x << 8) + y));
            }
            else
            {
                eatMap[_netId].Add((ushort)(((x << 8) + y)));
            }
        }


        /// <summary>
        /// client
        /// </summary>
        public void AddFoods(uint[] foodDatas)
        {
            for (int i = 0; i < foodDatas.Length; i++)
            {
                AddFood((int)foodDatas[i]);
            }
        }

        /// <summary>
        /// Decodes one packed cell sent by the server. A zero food byte means there is nothing to
        /// show. An existing entry for the cell is left unchanged rather than updated.
        /// </summary>
        void AddFood(int foodData)
        {

            int x = (foodData & 0xff00) >> 8;
            int y = (foodData & 0xff);

            ushort foodState = (ushort)(foodData >> 16);


            if (foodState <= 0)
            {
                return;
            }

            Vector2 foodPos = getFoodPos(x, y);

            int keyVaue = x + y * foodRectNum;

            if (!clientFood.ContainsKey(keyVaue))
            {
                // Takes a food object from the pool and places it at the cell's centre before
                // InitFood runs, because InitFood checks that position against the camera bounds.
                GameObject foodgameObj = PoolManager.current.spawnFood();
                foodgameObj.transform.position = foodPos;


                var fodimpl = foodgameObj.GetComponent<FoodImpl>();
                fodimpl.InitFood(foodData, gameObject);



                foodgameObj.SetActive(true);

                clientFood.Add(keyVaue, foodgameObj.GetComponent<FoodImpl>());
            }
        }

        void moveover()
        {

        }

        /// <summary>
        /// Removes the client's food for a cell that was eaten. With high quality on and a known
        /// eater, the food flies into the eater and deactivates itself when the tween ends.
        /// Otherwise it is hidden at once. The dictionary entry is removed in every case where the
        /// key exists.
        /// </summary>
        public void OnClientEatFood(byte x, byte y, GameObject eater)
        {
            int keyvalue = x + y * foodRectNum;

            if (clientFood.ContainsKey(keyvalue))
            {
                var fod = clientFood[keyvalue];
                if (fod != null)
                {
                    if (eater != null)
                    {
                        if(PlayerSelf.Instance.highQuality)
                            fod.PlayFollowAnim(eater);
                        else
                            fod.gameObject.SetActive(false);
                    }
                    else
                    {
                        fod.gameObject.SetActive(false);
                    }
                    
                }
                clientFood.Remove(keyvalue);

            }
        }


        /// <summary>
        /// Runs on clients when the server calls it and forwards to OnClientEatFood.
        /// </summary>
        [ClientRpc]
        public void RpcE(byte x, byte y, GameObject eater)
        {
            OnClientEatFood(x, y, eater);
        }

        /// <summary>
        /// Coroutine that pulls a transform toward a target and shrinks it over about 0.4 seconds.
        /// The interpolation factor rises from 0 toward 1 as timer counts down, and the object is
        /// deactivated at the end. It stops early if either transform is null.
        /// </summary>
        IEnumerator followTarget(Transform from, Transform target)
        {
            float sumTime = 0.4f;

            float timer = 0.4f;
            while (timer > 0)
            {
                if(from == null || target == null)
                {
                    break;
                }

                float lerpV = 1 - timer / sumTime;
                from.position = Vector3.Lerp(from.position, target.position, lerpV);
                from.localScale = Vector3.Lerp(from.localScale, Vector3.zero, lerpV);

                yield return new WaitForEndOfFrame();

                timer -= Time.deltaTime;
            }


            from.localScale = Vector3.zero;
            from.gameObject.SetActive(false);

            yield return null;
        }

        /// <summary>
        /// Builds the server's full snapshot: one packed int for each non-empty cell, in the same
        /// layout as the new-food queue. Clients apply it through OnClientInitFood.
        /// </summary>
        public int[] getCurrentFoodInfo()
        {
            List<int> intArray = new List<int>(maxFood);

            for (int x = 0; x < insideFood.GetLength(0); x++)
            {
                for (int y = 0; y < insideFood.GetLength(1); y++)
                {
                    if(insideFood[x,y] > 0)
                    {
                        int state = (insideFood[x, y]) << 16;
                        state += x << 8;
                        state += y;

                        intArray.Add(state);
                    }
                }
            }
            return intArray.ToArray();
        }

        /// <summary>
        /// Applies the full snapshot once. Later calls only log and return, so food that is already
        /// shown is never spawned twice from a repeated reply.
        /// </summary>
        public void OnClientInitFood(int[] foodList)
        {
            clientInitFoodTimers++;

            if (clientInitFoodTimers > 1)
            {
                CLogger.Log("double init foodarea", false);
                return;
            }

            for(int i = 0; i < foodList.Length;i++)
            {
                int x = (foodList[i] & 0xff00) >> 8;
                int y = (foodList[i] & 0xff);


                Vector2 foodPos = getFoodPos(x, y);

                int keyVaue = x + y * foodRectNum;

                if (!clientFood.ContainsKey(keyVaue))
                {
                    GameObject foodgameObj = PoolManager.current.spawnFood();
                    foodgameObj.transform.position = foodPos;


                    var fodimpl = foodgameObj.GetComponent<FoodImpl>();
                    fodimpl.InitFood(foodList[i], gameObject);


                    foodgameObj.SetActive(true);

                    clientFood.Add(keyVaue, foodgameObj.GetComponent<FoodImpl>());
                }            
            }


        }

        #region Networked State

        /// <summary>
        /// The random offset of 0 to 1 second spreads the timed observer rebuilds of different
        /// areas over different frames. The grid is then filled without queueing anything.
        /// </summary>
        public override void OnStartServer()
        {
            base.OnStartServer();

            syncVisionTimer = Time.realtimeSinceStartup + UnityEngine.Random.value;

            RefreshFoodArea(true);
        }

        public override void OnStartClient()
        {
            mCamera = Camera.main;
            base.OnStartClient();

            int areaIndex = syncAreaIndex;
            // Turns the synced linear index into grid coordinates. For example, with a rectNum of
            // 8, index 19 gives areax 3 and areay 2. anchor is then the area's world origin, which
            // getFoodPos adds to every cell position.
            areax = areaIndex % GameConfig.rectNum;
            areay = areaIndex / GameConfig.rectNum;

            anchor = new Vector2(areax, areay) * GameConfig.rectSize;

            // Asks the server for this area's snapshot if the local player already exists. Without
            // a player, no request is sent here.
            if (GameControllerClient.current.player != null)
            {
                GameControllerClient.current.player.GetComponent<NetworkIdentity>().connectionToServer.SendByChannel(C2S_ReqAreaFood.MsgId, new C2S_ReqAreaFood() { netId = base.netId }, 2);
            }
        }

        /// <summary>
        /// Deactivates every food object this area spawned so that nothing stays visible once the
        /// area is gone.
        /// </summary>
        public override void OnNetworkDestroy()
        {
            foreach (var fodimpl in clientFood.Values)
            {
                if (fodimpl != null)
                {
                    fodimpl.gameObject.SetActive(false);
                }
            }
            base.OnNetworkDestroy();
        }

        /// <summary>
        /// Coroutine that checks every 0.2 seconds for the local player, sends one snapshot request
        /// and then stops by setting requested.
        /// </summary>
        IEnumerator OnClientRequestAreaFood()
        {
            while (!requested)
            {
                if (GameControllerClient.current.player != null)
                {
                    requested = true;
                    C2S_ReqAreaFood msg = new C2S_ReqAreaFood();
                    msg.netId = base.netId;
                    GameControllerClient.current.player.GetComponent<NetworkIdentity>().connectionToServer.SendByChannel(C2S_ReqAreaFood.MsgId, msg, 2);
                }

                yield return new WaitForSeconds(0.2f);
            }

            yield return null;
        }

        /// <summary>
        /// Lets a connection observe this area if its first valid player object lies within
        /// visRangeX and visRangeY of the area's transform on both axes. A connection with no
        /// player object is refused.
        /// </summary>
        public override bool OnCheckObserver(NetworkConnection newObserver)
        {
            GameObject go = null;
            foreach (var pc in newObserver.playerControllers)
            {
                if (pc != null && pc.gameObject != null)
                {
                    go = pc.gameObject;
                    break;
                }
            }


            if (go == null)
            {
                return false;
            }


            Vector3 pos = go.transform.position;
            return Mathf.Abs(pos.x - transform.position.x) < GameConfig.visRangeX && Mathf.Abs(pos.y - transform.position.y) < GameConfig.visRangeY;

        }

        /// <summary>
        /// Returning false tells the networking layer that this component does not build its own
        /// observer set.
        /// </summary>
        public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
        {
            return false;
        }

        #endregion

        void Update()
        {

            // Server: rebuilds observers roughly once a second and flushes queued new food every
            // 0.2 seconds.
            if (isServer)
            {
                //get snake in sphereArea
                if (Time.realtimeSinceStartup - syncVisionTimer > 1)
                {
                    syncVisionTimer = Time.realtimeSinceStartup;
                    GetComponent<NetworkIdentity>().RebuildObservers(false);
                }

                //send new food info every 0.2 seconds
                if(Time.realtimeSinceStartup - sendNewFoodTimer > 0.2f)
                {
                    sendNewFoodTimer = Time.realtimeSinceStartup;

                    SendNewFoodInfoToClient();
                }

            }

            if (isClient)
            {
                // Client: every 0.2 seconds, shows the point sprite of each food near the camera
                // and hides the others. The test uses the full bounds size as the half-width. With
                // a view 20 units wide, points stay on up to 20 units from the centre, which is
                // half a view beyond each edge.
                if(Time.realtimeSinceStartup - clientSyncVisionTimer > 0.2f)
                {
                    clientSyncVisionTimer = Time.realtimeSinceStartup;

                    //hide food point or show food opint
                    if (mCamera != null)
                    {
                        Bounds viewBounds = CameraController.bounds;


                        float sizeX = viewBounds.size.x;
                        float sizeY = viewBounds.size.y;

                        foreach (var kv in clientFood)
                        {
                            var food = kv.Value;
                            if (food != null)
                            {
                                float distancex = food.mTransform.position.x - viewBounds.center.x;
                                float distancey = food.mTransform.position.y - viewBounds.center.y;

                                if(distancex < sizeX && distancex > -sizeX  && distancey > -sizeY && distancey < sizeY)
                                {
                                    if (!food.mPointGO.activeSelf)
                                    {
                                        food.mPointGO.SetActive(true);
                                    }
                                }
                                else
                                {
                                    if (food.mPointGO.activeSelf)
                                    {
                                        food.mPointGO.SetActive(false);
                                    }
                                }


                            }
                        }
                    }
                }

            }


        }

        /// <summary>
        /// Centre of cell x, y in world space. For example, cell 3, 7 gives (3 * 2 + 1, 7 * 2 + 1)
        /// = (7, 15) plus anchor.
        /// </summary>
        public Vector2 getFoodPos(int x, int y)
        {

            return new Vector2(x * foodRadius, y * foodRadius) + (Vector2.one) * halfFoodRadius + anchor;
        }

        /// <summary>
        /// Inverse of getFoodPos when offset is measured from anchor. For example, offset (7, 15)
        /// floors to cell 3, 7. Negative offsets give negative indices.
        /// </summary>
        public static void getIndex(Vector2 offset, out int x, out int y)
        {
            x = Mathf.FloorToInt(offset.x / foodRadius);
            y = Mathf.FloorToInt(offset.y / foodRadius);
        }


        /// <summary>
        /// Same as the other overload, but decodes x from bits 8 to 15 and y from bits 0 to 7 of a
        /// packed cell.
        /// </summary>
        public Vector2 getFoodPos(int food)
        {
            int x = (food >> 8) & 0x00ff;
            int y = food & 0x00ff;

            return new Vector2(x * foodRadius, y * foodRadius) + (Vector2.one) * halfFoodRadius + anchor;
        }
    }


    /// <summary>
    /// Client-side look of one pooled food object: its colour, its size by food type, point
    /// visibility and its appear and eaten animations.
    /// </summary>
    public class FoodImpl : MonoBehaviour
    {
        FoodType foodType;
        public SpriteRenderer cover;
        public SpriteRenderer point;

        public SpriteRenderer glow;

        public Animator anim;

        public GameObject parent;

        /// <summary>
        /// Cached in InitFood so that FoodAreaImpl.Update can read positions and toggle points
        /// without calling transform or gameObject lookups again.
        /// </summary>
        public Transform mTransform;

        public GameObject mPointGO;

        int colorIndex = -1;

        /// <summary>
        /// Decodes the packed cell produced by the server. Bits 16 to 19 give the type and bits 20
        /// to 23 the colour index. The point and glow sprites are tinted fully opaque, and the
        /// whole object is scaled to the type's size times 1.5. For example, High gives 0.14 * 1.5
        /// = 0.21, and an unknown type keeps 0.2, which gives 0.3.
        /// </summary>
        public void InitFood(int foodState, GameObject _parent)
        {
            mTransform = transform;
            mPointGO = point.gameObject;

            parent = _parent;


            foodType = (FoodType)((foodState >> 16) & 0xf);

            colorIndex = (foodState >> 20) & 0xf;

            float scale = 0.2f;

            Color C = ColorPool.current.getFoodColorWithIndex(colorIndex);

            C.a = 1;
    

            point.transform.gameObject.SetActive(true);
            point.color = C;

            C.a = 1;
            glow.color = C;


            switch (foodType)
            {
                case FoodType.Low:
                    scale = 0.06f;
                    break;
                case FoodType.Middle:
                    scale = 0.1f;
                    break;
                case FoodType.High:
                    scale = 0.14f;
                    break;
                case FoodType.Special:
                    scale = 0.3f;
                    break;
                case FoodType.High1:
                    scale = 0.24f;
                    break;
                default:
                    break;
            }

            transform.localScale = Vector3.one * scale * 1.5f;


            Bounds b = CameraController.bounds;

            // A food spawned outside the camera bounds gets its point hidden at full scale, ready
            // for Update to show it. Inside the bounds with high quality on, the point starts at
            // zero scale and grows in. Otherwise the point keeps its current scale.
            if (!b.Contains((Vector2)transform.position))
            {
                point.transform.localScale = Vector3.one;

                mPointGO.SetActive(false);
            }
            else
            {
                if (PlayerSelf.Instance.highQuality)
                {
                    point.transform.localScale = Vector3.zero;
                    
                    PlayScaleAnim();
                }
            }
        }

        void delayShowAnim()
        {
        }

        /// <summary>
        /// Grows the point sprite to unit scale over 0.75 seconds with iTween.
        /// </summary>
        void PlayScaleAnim()
        {
            Hashtable ht = new Hashtable();
            ht.Add("time", 0.75f);
            ht.Add("easetype", iTween.EaseType.easeInOutExpo);
            ht.Add("scale", Vector3.one);
            iTween.ScaleTo(point.gameObject, ht);
        }

        /// <summary>
        /// Moves the food to the eater's transform over 0.3 seconds while shrinking it to zero over
        /// 0.25 seconds. When the move finishes, iTween calls moveover on this object, which
        /// deactivates it.
        /// </summary>
        public void PlayFollowAnim(GameObject eater)
        {
            
            Hashtable ht = new Hashtable();
            ht.Add("position", eater.transform);
            ht.Add("time", 0.3f);
            ht.Add("easetype", iTween.EaseType.linear);
            ht.Add("oncomplete", "moveover");
            ht.Add("oncompletetarget", gameObject);

            iTween.MoveTo(gameObject, ht);

            Hashtable ht2 = new Hashtable();
            ht2.Add("time", 0.25f);
            ht2.Add("easetype", iTween.EaseType.linear);
            ht2.Add("scale",Vector3.zero);

            iTween.ScaleTo(gameObject, ht2);
        }

        public void moveover()
        {
            gameObject.SetActive(false);
        }


    }
}
