/// <summary>
/// Draws a minimap of coloured spots on a UI panel, taken from one shared pool. Init(int) reads the
/// panel and sample spot sizes, clears the pool and creates the player's spot plus spots that
/// depend on the room type: ten red ones for single-person mode, five team-coloured ones for team
/// mode, or one flag spot for the ROOM_DUOQI type. The position setters map world coordinates
/// through GetLocalPosition into spot positions. UpdateOthersPos fills the mode's spots in order
/// and hides the rest. Init(int) has to run before any position update, because those updates use
/// the spots it creates. The parameterless Init and setPlayerPos_Old move the separate playerPoint
/// and target objects instead.
/// </summary>
public class UILittleMap : UnityEngine.MonoBehaviour {
    public UIMapSpot m_MapSpotPrefab;
    public UnityEngine.GameObject m_BaseSpotForSize;
    public UnityEngine.RectTransform m_SpotRoot;

    private UIMapSpot m_FlagSpot;
    private UIMapSpot m_MineSpot;
    private UIObjectPool<UIMapSpot> m_MapSpotPool;

    private UIMapSpot[] m_TopTenSpots = new UIMapSpot[10];
    private UIMapSpot[] m_OtherTeammateSpots = new UIMapSpot[5];

    private int m_RoomType;

    /// <summary>
    /// Placeholder radii; Init replaces both with half the widths of the panel and the sample spot.
    /// </summary>
    private float m_MapRadius = 110;
    private float m_SpotRadius = 5;

    private static UnityEngine.Color MineColor = UnityEngine.Color.white;
    private static UnityEngine.Color TeamColor = new UnityEngine.Color(0, 178 / 255f, 214 / 255f);
    private static UnityEngine.Color TopTenColor = UnityEngine.Color.red;
    private static UnityEngine.Color FlagColor = UnityEngine.Color.yellow;

    private float m_MineScale = 1f;

    private void Awake()
    {
        m_MapSpotPool = new UIObjectPool<UIMapSpot>(m_MapSpotPrefab, 11);
    }

    public void Init(int roomType)
    {
        m_BaseSpotForSize.SetActive(false);
        // Half the panel width becomes the radius in local UI units; the sample spot is hidden and
        // used only to measure size.
        m_MapRadius = GetComponent<UnityEngine.RectTransform>().rect.width * 0.5f;
        m_SpotRadius = m_BaseSpotForSize.GetComponent<UnityEngine.RectTransform>().rect.width * 0.5f;

        // Clears the pool first so that a repeated Init starts from only the spots created below.
        m_MapSpotPool.DestroyAll();
        m_MineSpot = m_MapSpotPool.Get();
        m_MineSpot.transform.SetParent(m_SpotRoot.transform);
        UIObjectPoolUtil.ResetTransform(m_MineSpot.transform);
        m_MineSpot.Init(MineColor, false);

        m_RoomType = roomType;

        // Only one branch runs; any other room type gets just the player's own spot.
        if (roomType == (int)UIGameRoom.GameRoomType.SinglePersonModel)
        {
            for (int i = 0; i < m_TopTenSpots.Length; i++)
            {
                m_TopTenSpots[i] = m_MapSpotPool.Get();
                m_TopTenSpots[i].transform.SetParent(m_SpotRoot.transform);
                UIObjectPoolUtil.ResetTransform(m_TopTenSpots[i].transform);
                m_TopTenSpots[i].Init(TopTenColor, false);
            }
        }
        else if (roomType == (int)UIGameRoom.GameRoomType.TeamModel)
        {
            for (int i = 0; i < m_OtherTeammateSpots.Length; i++)
            {
                m_OtherTeammateSpots[i] = m_MapSpotPool.Get();
                m_OtherTeammateSpots[i].transform.SetParent(m_SpotRoot.transform);
                UIObjectPoolUtil.ResetTransform(m_OtherTeammateSpots[i].transform);
                m_OtherTeammateSpots[i].Init(TeamColor, false);
            }
        }
        else if (roomType == Room.ROOM_DUOQI)
        {
            m_FlagSpot = m_MapSpotPool.Get();
            m_FlagSpot.transform.SetParent(m_SpotRoot.transform);
            UIObjectPoolUtil.ResetTransform(m_FlagSpot.transform);
            m_FlagSpot.Init(FlagColor, true);
        }
    }

    public void setPlayerPos(UnityEngine.Vector2 pos)
    {
        m_MineSpot.SyncPos(GetLocalPosition(pos),1, MineColor);
    }

    public void UpdateOthersPos(int[] ids,UnityEngine.Vector2[] pos)
    {
        // spotIndex counts the spots actually filled, separately from i, so skipped entries leave
        // no gaps; ids {0, 7, self, 9} put 7 in slot 0 and 9 in slot 1, and slots 2 onward are
        // hidden after the loop.
        int spotIndex = 0;
        for(int i = 0; i < ids.Length; i++)
        {
            if (spotIndex >= ids.Length || i >= pos.Length)
            {
                UnityEngine.Debug.LogError("同步的其他玩家位置数据过少,错误");
                break;
            }

            // An id of 0 marks an empty entry and takes no spot.
            if(ids[i] == 0)
            {
                continue;
            }

            if (ids[i] != PlayerSelf.Instance.m_PlayerInfo.UserId)
            {
                if (m_RoomType == (int)UIGameRoom.GameRoomType.SinglePersonModel)
                {
                    if (spotIndex >= m_TopTenSpots.Length)
                    {
                        UnityEngine.Debug.LogError("同步的其他玩家位置数据多于10");
                        break;
                    }
                    // Only the first input entry (i == 0) is drawn at scale 1.5, and only when
                    // that entry is another player; later entries use 1.
                    m_TopTenSpots[spotIndex].SyncPos(GetLocalPosition(pos[i]),i == 0 ? 1.5f : 1,TopTenColor);
                    m_TopTenSpots[spotIndex].SyncState(true);
                }
                else if (m_RoomType == (int)UIGameRoom.GameRoomType.TeamModel)
                {
                    if (spotIndex >= m_OtherTeammateSpots.Length)
                    {
                        UnityEngine.Debug.LogError("同步的其他玩家位置数据多于5");
                        break;
                    }
                    m_OtherTeammateSpots[spotIndex].SyncPos(GetLocalPosition(pos[i]), 1, TeamColor);
                    m_OtherTeammateSpots[spotIndex].SyncState(true);
                }
                spotIndex++;
            }
            else 
            {
                if(m_RoomType == (int)UIGameRoom.GameRoomType.SinglePersonModel && i == 0)
                {
                }
            }            
        }

        // Hides every spot from spotIndex onward so that players missing from this update
        // disappear; with no valid ids, all spots are hidden.
        if (m_RoomType == (int)UIGameRoom.GameRoomType.SinglePersonModel)
        {
            for (int i = spotIndex; i < m_TopTenSpots.Length; i++)
            {
                m_TopTenSpots[i].SyncState(false);
            }
        }
        else if (m_RoomType == (int)UIGameRoom.GameRoomType.TeamModel)
        {
            for (int i = spotIndex; i < m_OtherTeammateSpots.Length; i++)
            {
                m_OtherTeammateSpots[i].SyncState(false);
            }
        }
    }

    private float m_MineRadius = 5f;
    private float m_FlagRadius = 5f;

    UnityEngine.Vector3 GetLocalPosition(UnityEngine.Vector2 pos)
    {
        // Maps world coordinates in [0, 2·mapRadius] to [-1, 1] around the centre, then scales so
        // a spot's centre stays one spot radius inside the edge. With GameConfig.mapRadius 100,
        // pos (150, 50), panel radius 110 and spot radius 5, the result is (0.5, -0.5) × 105 =
        // (52.5, -52.5).
        UnityEngine.Vector2 posPercent = (pos - UnityEngine.Vector2.one * Game.GameConfig.mapRadius) / Game.GameConfig.mapRadius;
        return posPercent * (m_MapRadius - m_SpotRadius);
    }




    [UnityEngine.HideInInspector]
    public UnityEngine.GameObject target;
    [UnityEngine.HideInInspector]
    public UnityEngine.RectTransform playerPoint;



    public void Init()
    {
        playerPoint.gameObject.SetActive(false);
        target.SetActive(false);

        m_MapRadius = GetComponent<UnityEngine.RectTransform>().rect.width * 0.5f;
        m_MineRadius = playerPoint.rect.width * 0.5f;
        m_FlagRadius = target.GetComponent<UnityEngine.RectTransform>().rect.width * 0.5f;
    }

    public void setPlayerPos_Old(UnityEngine.Vector2 pos)
    {
        if (!playerPoint.gameObject.activeSelf)
        {
            playerPoint.gameObject.SetActive(true);
        }

        UnityEngine.Vector2 posPercent = (pos - UnityEngine.Vector2.one * Game.GameConfig.mapRadius) / Game.GameConfig.mapRadius;

        // Same mapping as GetLocalPosition, but inset by the player point's own radius.
        playerPoint.localPosition = posPercent * (m_MapRadius - m_MineRadius);
    }

    public void setTargetPos(UnityEngine.Vector2 pos)
    {
        // m_FlagSpot exists only after Init(int) with the flag room type.
        m_FlagSpot.SyncPos(GetLocalPosition(pos), 1, FlagColor);
    }
}
