/*
 * Builds and animates a 30-segment display snake for a chosen skin. InitSnake destroys earlier
 * segments and reads the skin from DataCache.skinMap. It resolves the three loop colours and
 * pictures, then places each segment through addBody, 0.45 units further left each time. addBody
 * picks a prefab or a tint per segment from the skin's loopType, sets a shadow alpha, and pushes
 * sorting order and layer down the segment's hierarchy. Update moves the segments' y along a
 * travelling sine wave.
 */
using UnityEngine;

public class ShopSnake : MonoBehaviour
{
    public GameObject headPrefab;
    public GameObject bodyPrefab;
    public GameObject tailPrefab;
    public GameObject[] bgList = new GameObject[3];
    [HideInInspector]
    public SnakeBody snakeHead;
    [HideInInspector]
    public SnakeBody snakeTail;
    [HideInInspector]
    public int snakeSkinID = 1;

    /// <summary>
    /// Fixes the length of bodyList, and so the number of segments and the wave spacing in Update.
    /// </summary>
    private static int SnakeLength = 30;
    private SnakeSkin skinData;
    private SnakeBody[] bodyList = new SnakeBody[SnakeLength];
    private Color[] snakeBodyColors = new Color[4];
    private string[] snakeBodyPictures = new string[3];

    private float moveTimer = 0;
    private float bgMove = 0; // 背景移动的缩放
    private int bgHeadIndex = 0;

    // Use this for initialization
    public void InitSnake(int skinId)
    {
        // Clears the segments of the previous skin, so InitSnake can be called again to switch
        // skins.
        foreach (SnakeBody body in bodyList)
        if (body != null) Destroy(body.gameObject);
        skinData = DataCache.skinMap[skinId];
        string colorId = "17";
        for (int i = 0; i < 3; i++)
        {
            switch (i)
            {
                case 0: colorId = skinData.color_one; break;
                case 1: colorId = skinData.color_two; break;
                case 2: colorId = skinData.color_three; break;
            }
            // An empty colour id gives white; any other id must parse as an integer index into
            // ColorPool.current.snakeColor.
            if (string.IsNullOrEmpty(colorId))
                snakeBodyColors[i] = Color.white;
            else
                snakeBodyColors[i] = ColorPool.current.snakeColor[int.Parse(colorId)];
        }
        colorId = skinData.first_color;
        snakeBodyColors[3] = ColorPool.current.snakeColor[int.Parse(colorId)];

        for (int i = 0; i < 3; i++)
        {
            switch (i)
            {
                case 0: snakeBodyPictures[0] = skinData.picture_one; break;
                case 1: snakeBodyPictures[1] = skinData.picture_two; break;
                case 2: snakeBodyPictures[2] = skinData.picture_three; break;
            }
        }
        Vector3 position = transform.position;

        // Each step moves 0.9 × 0.5 = 0.45 units left, so segment 2 sits 0.9 units left of this
        // transform.
        for (int i = 0; i < bodyList.Length; i++)
        {
            addBody(i, position);
            position += Vector3.left * 0.9f * 0.5f;
        }
        RefreshSnake();
    }

    void RefreshSnake()
    {
    }

    void addBody(int depth, Vector3 position)
    {
        GameObject prefab;
        GameObject headGO = headPrefab;
        GameObject bodyGO = bodyPrefab;
        if (!string.IsNullOrEmpty(skinData.picture_head))
        {
            headGO = DataCache.loadPrefab("Skin/" + skinData.picture_head);
        }
        if (!string.IsNullOrEmpty(skinData.picture_Body))
        {
            bodyGO = DataCache.loadPrefab("Skin/" + skinData.picture_Body);
        }
        Color snakeColor = Color.white;
        // loopType repeats along the snake; with {1, 2}, even depths use slot 0 and odd depths
        // slot 1. Each entry must be 1–3, since it indexes arrays with entry − 1.
        int loopIndex = depth % skinData.loopType.Length;
        int loopCycle = skinData.loopType[loopIndex];
        // A picture overrides the tint: a segment built from a picture keeps white as its colour.
        if (!string.IsNullOrEmpty(snakeBodyPictures[loopCycle - 1]))
        {
            bodyGO = DataCache.loadPrefab("Skin/" + snakeBodyPictures[loopCycle - 1]);
        }
        else
        {
            snakeColor = snakeBodyColors[loopCycle - 1];
        }

        if (depth == 0)
        {
            prefab = headGO;
        }
        else
        {
            prefab = bodyGO;
        }

        position.z = 0;
        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        go.transform.parent = transform;

        //计算阴影颜色
        float alpha = (depth % (skinData.shadow_interval * 2)) * 1f / skinData.shadow_interval;
        if (alpha > 1f)
        {
            alpha = 2 - alpha;
        }
        alpha = alpha * 0.8f;        //0.8是最大深度

        snakeColor.a = alpha;
        SetOrder(go.gameObject, depth);

        go.GetComponent<SnakeBody>().Init(depth, Vector3.zero, snakeColor, string.Empty, false, false, string.Empty, 1f);
        // The head prefab must carry an EyeController; its eyes are set to face right, the
        // direction the body trails away from.
        if (depth == 0)
            go.GetComponent<EyeController>().setHeadDirection(Vector3.right);
        bodyList[depth] = go.GetComponent<SnakeBody>();
        SetLayer(go.gameObject, LayerMask.NameToLayer("SnakeForShop"));
    }

    void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
            SetLayer(go.transform.GetChild(i).gameObject, layer);
    }

    /// <summary>
    /// Adds "Cover" to every renderer's sorting layer name and lowers its order by 4 per depth, so
    /// depth 3 gets −12 and later segments draw behind earlier ones. Child objects are handled the
    /// same way.
    /// </summary>
    void SetOrder(GameObject go, int depth)
    {
        foreach (Renderer r in go.GetComponents<Renderer>())
        {
            r.sortingLayerName = r.sortingLayerName + "Cover";
            r.sortingOrder = r.sortingOrder + depth * -4;
        }

        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform tr = go.transform.GetChild(i);
            SetOrder(tr.gameObject, depth);
        }
    }

    void AddTail(int depth)
    {
    }

    // Update is called once per frame
    void Update()
    {
        moveTimer += Time.deltaTime;
        float bodyNum = bodyList.Length;
        for (int i = 0; i < bodyNum; i++)
        {
            // Returns at the first empty slot, so nothing moves before InitSnake has filled every
            // segment.
            if(bodyList[i] == null)
            {
                return;
            }
            SnakeBody body = bodyList[i];
            Vector3 pos = body.transform.localPosition;
            float r = 3f;       //振动蛇移动的偏移量
            float Speed = 0.5f; //振动蛇移动速度
            float angle = (2 * Mathf.PI) / bodyNum;
            float frequency = 1.0f; //振幅控制参数

            // Amplitude grows along the body, reaching 1.5 at segment 15. The phase advances 2π/30
            // per segment and one full cycle per second of moveTimer, and x is left unchanged.
            float y = (i * 1.0f / bodyNum) * r * Mathf.Sin(i * angle - (moveTimer % 1) * 2 * Mathf.PI * frequency);

            pos.y = y;
            body.transform.localPosition = pos;
        }
    }
}
