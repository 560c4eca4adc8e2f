/*
 * Holds snake-game tuning as constants plus mutable statics and derives a square grid of map cells
 * from them. init sets the frame rate and picks a preset that writes the map radius, cell size,
 * machine counts and caps, then recomputes the derived grid fields. The map is centred at
 * (mapRadius, mapRadius), so positions span 0 to twice the radius on each axis. The grid,
 * food-cap, scale and food-count helpers read these shared statics, so a preset must run first;
 * rectNum starts at 0.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Game
{
    public class GameConfig
    {
        public const float cameraSize = 8f;

        public const int effTimer = 7;

        public const int effBGTimer = 10;

        public const float foodScale = 0.99f;

        public const float playerScale = 0.95f;

        public const float visRangeX = 64f;

        public const float visRangeY = 36f;

        public const float foodLowE = 1f;

        public const float foodMiddleE = 2.5f;

        public const float foodHightE = 5f;

        public const float foodHightE1 = 10f;

        public const float foodHightE2 = 20f;

        public const float foodSpecialE = 70f;

        public const float lowFoodPro = 0.68f;

        public const float middleFoodPro = 0.31f;

        public const float hightFoodPro = 0.01f;

        public const float specifalFoodPro = 0f;

        public const float baseSnakeSeparate = 0.9f;

        public const float baseSnakeEnergy = 10f;

        public const float baseSnakeSize = 0.295f;

        public const float baseSnakeRadius = 0.61f;

        public const float accLimit = 1.2f;

        public const float accConsume = 1f;

        public const float accConsumConvert = 0.5f;

        public const float maxSnakeScale = 8.69f;

        public const float maxCameraSize = 6f;

        public const float baseSnakes = 15f;

        public const float maxSnakes = 250f;

        public const float SpwanPropMax = 100f;

        public const float SpwanPropInterval = 10f;

        public const float EatPropRadius = 10f;

        public const float BulletSceneInterval = 15f;

        public const float BuffTime = 10f;

        public const float heartbeatTimeout = 5f;
        public const float RoomDaojuTime = 600f;
        public const float RoomDuoqiTime = 300f;
        public const float RoomTimeTime = 300f;
        public const float RoomZdTime = 600f;
        public const int TeamPlayerNum = 5;
        public const float buttonShortDelay = 1f;
        public const float buttonDelayTime = 3f;

        public int[] arr = { 50, 150, 300, 500 };

        public GameConfig()
        {
        }

        /// <summary>
        /// GetRandomPos and getAreaFoodMaxNum treat (mapRadius, mapRadius) as the map centre.
        /// </summary>
        public static float mapRadius = 2500f;

        public static int rectSize = 250;

        public static int baseMachineNum = 150;

        public static int maxMachineNum = 150;

        public static float slowSpeed = 11.25f;

        public static float baseSpeed = 30f;

        public static float accSpeed = 50f;

        public static int maxPlayers = 350;

        public static float baseSnakeLength = 75f;

        public static float machineMaxLength = 0f;

        public static float mapRadiusSq = 0f;

        public static int rectNum = 0;

        public static int halfRectSize = 0;

        public static int rectNumSq = 0;

        public static float ViewAddSize = 0.5f;

        public static float foodDensity = 1.3f;

        public static float rotateSpeed = 3f;

        public static float tailV = 10f;

        public static Color[] colorPool = new Color[]
            {
                new Color(0.78431374f, 0.1254902f, 0.1254902f),
                new Color(1f, 0.44705883f, 0f),
                new Color(1f, 0.8862745f, 0.19215687f),
                new Color(0.13333334f, 0.5686275f, 0.41960785f),
                new Color(0.09803922f, 0.7176471f, 0.92156863f),
                new Color(0.23529412f, 0.37254903f, 0.9411765f),
                new Color(0.3372549f, 0.14509805f, 0.79607844f),
                new Color(0.78431374f, 0.27450982f, 0.27450982f),
                new Color(0.21176471f, 0.20392157f, 0.20392157f),
                new Color(0.23529412f, 0.37254903f, 0.9411765f),
                new Color(0.9019608f, 0.9019608f, 0.9019608f),
                new Color(0.09803922f, 0.7176471f, 0.92156863f),
                new Color(0.78431374f, 0.27450982f, 0.27450982f),
                new Color(0.3372549f, 0.14509805f, 0.79607844f),
                new Color(0.23529412f, 0.37254903f, 0.9411765f),
                new Color(0.80784315f, 0.8117647f, 0.80784315f),
                new Color(1f, 0.8862745f, 0.19215687f),
                new Color(1f, 1f, 1f),
                new Color(0.9607843f, 0.15686275f, 0.15686275f),
                new Color(0.07058824f, 0.38039216f, 0.6039216f),
                new Color(0.9607843f, 1f, 0f),
                new Color(0.91764706f, 0.91764706f, 0.91764706f),
                new Color(0.827451f, 0f, 0f),
                new Color(1f, 0f, 0f, 1),
                new Color(0.99607843f, 0.34117648f, 0.03529412f, 1f),
                new Color(1, 0.9098039f, 0.27450982f, 1),
                new Color(0.13333334f, 0.5686275f, 0.4117647f, 1),
                new Color(0.4f, 0.7921569f, 0.92156863f, 1),
                new Color(0.39215687f, 0.47058824f, 0.17254902f, 1)
            };

        /// <summary>
        /// Sets the frame rate from the quality flag, then picks a preset: ROOM_APP uses init1,
        /// ROOM_TZ uses init3, and ROOM_LIMIT, ROOM_PROPS and ROOM_DUOQI share init2. Any other
        /// type leaves the statics from the previous call in place.
        /// </summary>
        public static void init(int type)
        {
            Application.targetFrameRate = (PlayerSelf.Instance.highQuality ? 60 : 30);
            if (type == Room.ROOM_APP)
            {
                init1();
            }
            else if (type == Room.ROOM_LIMIT)
            {
                init2();
            }
            else if (type == Room.ROOM_PROPS)
            {
                init2();
            }
            else if (type == Room.ROOM_DUOQI)
            {
                init2();
            }
            else if (type == Room.ROOM_TZ)
            {
                init3();
            }
        }

        /// <summary>
        /// The only preset that changes baseSnakeLength (to 15), which then feeds machineMaxLength
        /// and getDeadFood; foodDensity and the speeds keep their earlier values. Grid: 5000 / 500
        /// gives rectNum 10 and rectNumSq 100.
        /// </summary>
        public static void initshuzhi()
        {
            mapRadius = 2500f;
            rectSize = 500;
            baseMachineNum = 0;
            maxMachineNum = 0;
            maxPlayers = 350;
            baseSnakeLength = 15f;
            mapRadiusSq = mapRadius * mapRadius;
            // Cells per side is the map diameter divided by the cell size; the int cast drops any
            // partial cell.
            rectNum = (int)(mapRadius * 2f / (float)rectSize);
            halfRectSize = rectSize / 2;
            rectNumSq = rectNum * rectNum;
            machineMaxLength = baseSnakeLength;
        }

        /// <summary>
        /// 1000 / 250 gives rectNum 4, rectNumSq 16 and halfRectSize 125. baseSpeed and accSpeed
        /// are not reset here.
        /// </summary>
        public static void init2()
        {
            mapRadius = 500f;
            rectSize = 250;
            baseMachineNum = 30;
            maxMachineNum = 30;
            maxPlayers = 200;
            foodDensity = 1.3f;
            mapRadiusSq = mapRadius * mapRadius;
            rectNum = (int)(mapRadius * 2f / (float)rectSize);
            halfRectSize = rectSize / 2;
            rectNumSq = rectNum * rectNum;
            machineMaxLength = baseSnakeLength;
        }

        /// <summary>
        /// Same grid as init2, but with no machines and foodDensity 2.
        /// </summary>
        public static void init3()
        {
            mapRadius = 500f;
            rectSize = 250;
            baseMachineNum = 0;
            maxMachineNum = 0;
            maxPlayers = 200;
            foodDensity = 2;
            mapRadiusSq = mapRadius * mapRadius;
            rectNum = (int)(mapRadius * 2f / (float)rectSize);
            halfRectSize = rectSize / 2;
            rectNumSq = rectNum * rectNum;
            machineMaxLength = baseSnakeLength;
        }

        /// <summary>
        /// 5000 / 250 gives rectNum 20, rectNumSq 400 and mapRadiusSq 6,250,000. This is the only
        /// preset that resets baseSpeed and accSpeed.
        /// </summary>
        public static void init1()
        {
            mapRadius = 2500f;
            rectSize = 250;
            baseMachineNum = 150;
            maxMachineNum = 150;

            baseSpeed = 30f;
            accSpeed = 50f;
            maxPlayers = 350;
            foodDensity = 1.4f;
            mapRadiusSq = mapRadius * mapRadius;
            rectNum = (int)(mapRadius * 2f / (float)rectSize);
            halfRectSize = rectSize / 2;
            rectNumSq = rectNum * rectNum;
            machineMaxLength = baseSnakeLength;
        }

        /// <summary>
        /// AddChannel numbers channels in call order (0 ReliableSequenced, 1 Unreliable, 2
        /// Reliable), so reordering these calls changes what a fixed channel number means. The
        /// timeouts are in milliseconds, here 3 seconds each.
        /// </summary>
        public static ConnectionConfig getConnConfig()
        {
            ConnectionConfig config = new ConnectionConfig();
            config.AddChannel(QosType.ReliableSequenced);
            config.AddChannel(QosType.Unreliable);
            config.AddChannel(QosType.Reliable);

            config.DisconnectTimeout = 3000;
            config.ConnectTimeout = 3000;
            config.PingTimeout = 3000;


            return config;
        }

        /// <summary>
        /// Returns a row-major cell index that is not clamped. Example with rectSize 250 and
        /// rectNum 20: (600, 300) is column 2, row 1, giving index 1 * 20 + 2 = 22.
        /// </summary>
        public static int getAreaIndex(Vector2 pos)
        {
            int x = Mathf.FloorToInt(pos.x / (float)rectSize);
            int y = Mathf.FloorToInt(pos.y / (float)rectSize);
            return y * rectNum + x;
        }

        /// <summary>
        /// Splits index into column and row, subtracts that cell's lower corner, and hands the
        /// local position to FoodAreaImpl.getIndex. Example: index 22 with rectNum 20 gives column
        /// 2, row 1, so (600, 300) becomes (100, 50). A rectNum of 0 makes the modulo throw.
        /// </summary>
        public static void getIndexInnerArea(Vector2 pos, int index, out int offsetX, out int offsetY)
        {
            int x = index % rectNum;
            int y = index / rectNum;

            Vector2 p = new Vector2(pos.x - x * rectSize, pos.y - y * rectSize);
            FoodAreaImpl.getIndex(p, out offsetX, out offsetY);
        }

        /// <summary>
        /// Returns a random point within scale * mapRadius of the centre; scale 1 covers the whole
        /// round map.
        /// </summary>
        public static Vector2 GetRandomPos(float scale)
        {
            return (UnityEngine.Random.insideUnitCircle * scale + Vector2.one) * mapRadius;
        }

        /// <summary>
        /// Caps food by distance from the centre divided by mapRadius, and later checks overwrite
        /// earlier ones: up to 0.7 gives 50, above 0.7 gives 45, above 0.98 gives 20, and past the
        /// edge gives 0. Example with radius 2500: (4500, 2500) has rate 0.8, so the cap is 45.
        /// </summary>
        public static int getAreaFoodMaxNum(Vector2 pos)
        {
            var offset = pos - Vector2.one * mapRadius;
            var rate = offset.magnitude / mapRadius;
            var maxCount = 50;
            if (rate > 0.7f)
            {

                maxCount = 45;
            }
            if (rate > 0.98f)
            {
                maxCount = 20;
            }
            if (rate > 1)
            {
                maxCount = 0;
            }
            return maxCount;
        }

        public static float getCurCameraSize(float snakeScale)
        {
            return Mathf.Min(snakeScale, maxCameraSize);
        }

        /// <summary>
        /// Adds 0.15 per unit of length past baseSnakeLength to 0.08 * baseSnakeLength, then floors
        /// the sum. Example with base 75 and length 275: 200 * 0.15 = 30, plus 6, gives 36.
        /// </summary>
        public static int getDeadFood(float lenght)
        {
            return Mathf.FloorToInt((lenght - GameConfig.baseSnakeLength) * 0.75f / 5.0f + GameConfig.baseSnakeLength * 0.4f / 5.0f);
        }

        /// <summary>
        /// rate runs 0..99 because the int maximum is exclusive, so type 1 gets 15%, type 2 45% and
        /// type 3 40%.
        /// </summary>
        public static int getRandomFoodIndexType()
        {
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate < 15)
            {
                return 1;
            }
            else if (rate < 60)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        public static int getRandomColorIndex()
        {
            return UnityEngine.Random.Range(0, colorPool.Length);
        }

        /// <summary>
        /// A bad index logs an error and falls back to a random colour rather than throwing.
        /// </summary>
        public static Color getColorWithIndex(int index)
        {
            if (index >= 0 && index < colorPool.Length)
            {
                return colorPool[index];
            }
            CLogger.LogError("color index is illegal:" + index, false);
            return colorPool[Random.Range(0, colorPool.Length)];

        }

        public static int getRandomSnakeSkinID1()
        {

            return UnityEngine.Random.Range(0, DataCache.skinMap.Count);
        }

        /// <summary>
        /// With N normal skins among T keys, the result lies in N + 1 .. T; for T 40 and N 10, that
        /// is 11..40.
        /// </summary>
        public static int getRandomSnakeSkinID()
        {
            return UnityEngine.Random.Range(0, DataCache.skinMap.Keys.Count - DataCache.skinNormalMap.Count) + 1 + DataCache.skinNormalMap.Count;
        }

        public static int getRandomSnakeSkinIDNoSkin()
        {
            return UnityEngine.Random.Range(0, 30) + 1;
        }

        /// <summary>
        /// Below length 50, the scale rises linearly from 1 at 15 to 1.1 at 50; Lerp clamps, so
        /// shorter snakes stay at 1. Above 50, t = (L - 50)^2 / 202500 reaches 1 at length 500,
        /// which caps the scale at maxSnakeScale. Example: L 275 gives t 0.25 and a scale of about
        /// 3.0.
        /// </summary>
        public static float getCurSnakeScale(float curSnakeLength)
        {
            float scale = 1f;
            if (curSnakeLength < 50f)
            {
                scale = Mathf.Lerp(1f, 1.1f, (curSnakeLength - 15f) / 35f);
            }
            else
            {
                scale = Mathf.Lerp(1.1f, maxSnakeScale, (curSnakeLength - 50f) * (curSnakeLength - 50f) / 202500);
            }
            return scale;
        }
        /// <summary>
        /// Each full 300-length band counts 300 / (0.5 * band + 0.5), giving 600, 300, 200 and so
        /// on; the remainder uses the next band's rate. The sum is divided by 10, capped at 500 and
        /// rounded up. Example: 700 gives 600 + 300 + 66.7 = 966.7, so the result is 97.
        /// </summary>
        public static int GetCurrentCount(float length)
        {

            float count = 0;
            int interval = 300;
            float addSpeed = 0.5f;
            int num = 0;
            // This local hides the static baseSpeed, so the static does not affect this curve.
            float baseSpeed = 0.5f;
            if (length >= interval)
            {
                for (num = 0; num < (int)(length / interval); num++)
                {
                    count += interval / (num * addSpeed + baseSpeed);
                }

                count += (length - interval * num) / (num * addSpeed + baseSpeed);
            }
            else
            {
                count = length / baseSpeed;
            }


            count /= 10;

            if (count > 500)
            {
                count = 500;
            }
            return Mathf.CeilToInt(count);
        }

        /// <summary>
        /// Recursively sets sortingOrder to 0 on every Renderer under go.
        /// </summary>
        void ResetOrder(GameObject go)
        {
            foreach (Renderer render in go.GetComponents<Renderer>())
            {
                render.sortingOrder = 0;
            }

            for (int i = 0; i < go.transform.childCount; ++i)
            {
                Transform child = go.transform.GetChild(i);
                this.ResetOrder(child.gameObject);
            }
        }
        /// <summary>
        /// Keeps |order| mod 4 as a slot from 0 to 3 and shifts it by -4 per depth level, so the
        /// bands for different depths never overlap. Example: order 2 at depth 3 becomes -10.
        /// </summary>
        public static void SetOrder(GameObject go, int depth)
        {
            foreach (Renderer render in go.GetComponents<Renderer>())
            {
                render.sortingOrder = Mathf.Abs(render.sortingOrder) % 4 + depth * (-4);
            }

            for (int i = 0; i < go.transform.childCount; ++i)
            {
                Transform child = go.transform.GetChild(i);
                GameConfig.SetOrder(child.gameObject, depth);
            }
        }
    }
}
