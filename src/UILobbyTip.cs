/// <summary>
/// Scrolls queued tip messages right to left across a banner. While idle (m_State 0), Update polls
/// WorldTip each frame, and a non-empty tip starts a slide (state 1) from the banner's right edge.
/// Each frame then moves the text left by MoveSpeed units per second until it has passed fully out,
/// goes back to idle, and hides the banner only if no tips are queued. OnShowAfterAni has to run
/// first so that m_MaxLength holds the banner width.
/// </summary>
public class UILobbyTip : UIFramework.UIBase {
    public UnityEngine.UI.Image m_Bg;
    public UnityEngine.UI.Text m_TipText;

    private float m_MaxLength;

    private int m_State;//0 idle ,1 slide

    private UnityEngine.RectTransform m_TipRectTr;

    private static float MoveSpeed = 100;

    public override void InitWindowOnAwake()
    {
        UIType = UIFramework.UIType.SystemTip;
        UIId = UIFramework.UIId.UILobbyTip;
        base.InitWindowOnAwake();

        m_TipRectTr = m_TipText.GetComponent<UnityEngine.RectTransform>();
    }

    public override void OnShowBeforeAni()
    {
        m_Bg.gameObject.SetActive(false);
    }

    public override void OnShowAfterAni()
    {
        m_MaxLength = m_Bg.GetComponent<UnityEngine.RectTransform>().rect.width;
        m_TipText.text = string.Empty;
        m_TipText.gameObject.SetActive(false);

        m_State = 0;
    }

    void ShowTip(string tip)
    {
        CLogger.Log("Show tip " + tip);
        m_TipText.text = tip;
        m_State = 1;
        m_Bg.gameObject.SetActive(true);
        m_TipText.gameObject.SetActive(true);
        // Starts at x = banner width so the text enters from the right edge.
        m_TipText.GetComponent<UnityEngine.RectTransform>().anchoredPosition3D = new UnityEngine.Vector3(m_MaxLength, 0, 0);
        CLogger.Log("ShowTip true");
    }

    void OnSlide(float time)
    {
        float pos_x = m_TipRectTr.anchoredPosition.x;
        pos_x -= MoveSpeed * time;
        m_TipRectTr.anchoredPosition3D = new UnityEngine.Vector3(pos_x, 0, 0);
        // Ends once x reaches minus the text's width; with a 400-wide banner and 200-wide text at
        // 100 units/s, that takes 6 seconds.
        if (pos_x <= -m_TipText.preferredWidth)
        {
            OnSlideComplete();
        }
    }

    void OnSlideComplete()
    {
        m_State = 0;
        m_TipText.gameObject.SetActive(false);
        // Leaves the banner visible when more tips are queued, so the next Update shows the next
        // one on it.
        if (WorldTip.Instance.GetCount() <= 0)
        {
            m_Bg.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (m_State == 0)
        {
            string text = WorldTip.Instance.GetTip();
            if (!string.IsNullOrEmpty(text))
            {
                ShowTip(text);
            }
        }
        else
        {
            OnSlide(UnityEngine.Time.deltaTime);
        }
    }

}
