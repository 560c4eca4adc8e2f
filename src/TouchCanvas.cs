/*
 * Turns touch or mouse input on a full-screen canvas into joystick movement and acceleration for
 * the player. Init places the stick and the acceleration button from design coordinates. Pointer
 * enter and exit act as press and release, and only one pointer is tracked at a time. Update
 * follows that pointer and feeds SetJoyStickPos, which sends direction to GameControllerClient.
 * Control mode 1 shows the stick and the button, while other modes hide them and use double taps
 * to accelerate. Update reapplies this whenever PlayerSelf.controlMode changes.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using Game;

public class TouchCanvas : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Init positions are given in a 1280x720 design space centred on the origin, whose bottom-left
    /// corner is (-640,-360).
    /// </summary>
    private const float screenWidth = 1280;
    private const float screenHeight = 720;

    public Vector2 JoyStickDesignPos = Vector2.zero;
    public Vector2 btnAccDesignPos = Vector2.zero;

    float scaleX = 1;
    float scaleY = 1;

    private bool m_HasLastClick = false;
    private bool m_IsClickDown = false;
    private float m_LastClickTimer = 0.0f;

    public RectTransform joyStickCenter;
    public RectTransform joyStickPanel;
    public RectTransform btnAcc;
    public Image btnAccImg;
    public RectTransform arrow;

    public SnakeController player;
    public SpriteRenderer bodyArrow;

    private Vector2 joySticBasePos;
    private Vector2 btnAccBasePos;

    private Rect parentRect;
    public static TouchCanvas current;
    bool doubleTouched = false;
    private float m_DoubleClickInterval = 0.3f;

    int m_pointerId = -1;

    int lastCtrMode = 1;

    void Awake()
    {
        current = this;
    }

    public void Init(Vector2 _JoyStickDesignPos, Vector2 _btnAccDesignPos)
    {
        JoyStickDesignPos = _JoyStickDesignPos;
        btnAccDesignPos = _btnAccDesignPos;

        scaleX = Screen.width / screenWidth;
        scaleY = Screen.height / screenHeight;

        // The offset from the design bottom-left corner; for example, JoyStickDesignPos
        // (-440,-160) gives delta (200,200).
        Vector2 delta = JoyStickDesignPos - new Vector2(-640,-360);
        Vector2 delta2 = btnAccDesignPos - new Vector2(-640, -360);

        parentRect = this.GetComponent<RectTransform>().rect;
        // The offset is re-applied from the real rect's corner; with the rect at x -640 and y
        // -360, the stick base is again (-440,-160).
        joySticBasePos = new Vector2(parentRect.x, parentRect.y) + delta;
        joyStickCenter.anchoredPosition = joySticBasePos;
        joyStickPanel.anchoredPosition = joySticBasePos;

        btnAccBasePos = new Vector2(parentRect.x, parentRect.y) + delta2;
        btnAcc.anchoredPosition = btnAccBasePos;

        arrow.gameObject.SetActive(false);

        if (bodyArrow)
        {
            bodyArrow.gameObject.SetActive(false);
        }

        // Remembered so that Update can detect later mode changes.
        lastCtrMode = PlayerSelf.Instance.controlMode;
    }

	void OnEnable()
    {
        if (PlayerSelf.Instance.controlMode == 1)
        {
            btnAcc.gameObject.SetActive(true);
            joyStickCenter.gameObject.SetActive(true);
            joyStickPanel.gameObject.SetActive(true);

            // The base positions come from Init, so Init must already have run for these to be
            // meaningful.
            joyStickCenter.anchoredPosition = joySticBasePos;
            joyStickPanel.anchoredPosition = joySticBasePos;
            btnAcc.anchoredPosition = btnAccBasePos;

            // The button's press and release drive acceleration directly in mode 1.
            btnAcc.GetComponent<UIButton>().onDown = OnAccClick;
            btnAcc.GetComponent<UIButton>().onUp = OnCancleAcc;
        }
        else
        {
            btnAcc.gameObject.SetActive(false);
            joyStickCenter.gameObject.SetActive(false);
            joyStickPanel.gameObject.SetActive(false);
        }
        lastCtrMode = PlayerSelf.Instance.controlMode;
    }

    public void OnAccClick()
    {
        CLogger.Log("OnDown");
        // Shows the pressed colour at once, then returns to normal if SetPlayerAcc refuses.
        btnAccImg.color = btnAcc.GetComponent<Button>().colors.pressedColor;
        bool res = GameControllerClient.current.SetPlayerAcc(true);
        if (!res)
        {
            btnAccImg.color = btnAcc.GetComponent<Button>().colors.normalColor;
        }
    }

    public void OnCancleAcc()
    {
        CLogger.Log("OnUp");
        btnAccImg.color = btnAcc.GetComponent<Button>().colors.normalColor;
        GameControllerClient.current.SetPlayerAcc(false);
    }

    public void OnDoubleClick(PointerEventData data)
    {
        // In Handler_Fix mode a double tap accelerates until the pointer exits. Other modes except
        // 1 switch acceleration on without that flag, and mode 1 ignores double taps.
        if (lastCtrMode == (int)GameControlMode.Handler_Fix)
        {
            doubleTouched = true;
            GameControllerClient.current.SetPlayerAcc(true);
        }
        else if (lastCtrMode != 1)
        {
            CLogger.Log("onDoubleClick");
            GameControllerClient.current.SetPlayerAcc(true);
        }
        
    }

    public void OnClickDown(PointerEventData data)
    {
        Vector2 pos = data.position;
        // Converts screen pixels to the canvas's local space; for example, x 960 on a 1920-wide
        // screen with rect width 1280 and x -640 gives 0.5 * 1280 - 640 = 0.
        pos.x = pos.x / Screen.width * parentRect.width + parentRect.x;
        pos.y = pos.y / Screen.height* parentRect.height + parentRect.y;
        SetJoyStickPos(pos , false);

        // In Handler_Fix mode the stick is redrawn at the origin after the direction is computed
        // from the panel's previous position.
        if (PlayerSelf.Instance.controlMode == (int)GameControlMode.Handler_Fix)
        {
            pos = Vector2.zero;
            joyStickCenter.anchoredPosition = pos;
            joyStickPanel.anchoredPosition = pos;
        }
        

    }

    public void OnClickUp(PointerEventData data)
    {
        ResetJoyStickPos();
    }

    public void OnMove(Vector2 pos)
    {
        pos.x = pos.x / Screen.width * parentRect.width + parentRect.x;
        pos.y = pos.y / Screen.height * parentRect.height + parentRect.y;
        SetJoyStickPos(pos , false);
    }

    void SetJoyStickPos(Vector2 pos , bool isFirst)
    {
        Vector2 stickPanelPos = joyStickPanel.anchoredPosition;

        Vector2 delta = pos - stickPanelPos;
        float rate = delta.magnitude;

        // The raw, unclamped offset goes to SetJoystickPosition; only the drawn knob and the
        // direction use the clamped value.
        GameControllerClient.current.SetJoystickPosition(delta);

        // The knob stays within a radius of 70; for example, an offset of (140,0) becomes (70,0)
        // with direction (1,0).
        if (rate >= 70)
        {
            delta = delta.normalized * 70;
        }

        // A zero offset normalizes to a zero vector, so the player gets no direction.
        Vector2 direction = delta.normalized;

        GameControllerClient.current.SetPlayerDirection(direction);

        joyStickCenter.anchoredPosition = stickPanelPos + delta;
    }

    void ResetJoyStickPos()
    {
        if (bodyArrow)
        {
            bodyArrow.gameObject.SetActive(false);
        }

        GameControllerClient.current.ResetJoyStickPos();
    }

    public void OnPointerEnter(PointerEventData data)
    {
        // m_HasLastClick survives only m_DoubleClickInterval seconds. An enter at 10.0 s and
        // another at 10.2 s counts as a double click; a second enter at 10.4 s does not.
        if (m_HasLastClick)
        {
            //双击
            OnDoubleClick(data);
        }
        // Only the first pointer becomes the tracked one; later pointers still count toward double
        // taps but do not move the stick.
        if (m_pointerId == -1)
        {
            m_pointerId = data.pointerId;
            OnClickDown(data);
        }

        m_HasLastClick = true;
        m_IsClickDown = true;
        m_LastClickTimer = Time.realtimeSinceStartup;
    }

    public void OnPointerExit(PointerEventData data)
    {
        // Only the tracked pointer releases the stick. Any exit ends a Handler_Fix double-tap
        // acceleration.
        if (m_pointerId == data.pointerId)
        {
            m_pointerId = -1;
            m_IsClickDown = false;
            OnClickUp(data);
        }

        if (doubleTouched)
        {
            doubleTouched = false;
            GameControllerClient.current.SetPlayerAcc(false);
        }
    }

    void Update()
    {
        // Expires the pending first tap once the double-click window has passed.
        if (m_HasLastClick && Time.realtimeSinceStartup - m_LastClickTimer > m_DoubleClickInterval)
        {
            m_HasLastClick = false;
            m_LastClickTimer = 0.0f;
        }

        // On desktop players and the Windows editor, the stick follows the mouse every frame and
        // double-click detection is cleared, so double clicks never fire there.
        if (Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            OnMove(Input.mousePosition);

            m_HasLastClick = false;
            m_LastClickTimer = 0.0f;
        }
        else
        {
            // Only the tracked finger moves the stick, and the loop is skipped while none is
            // tracked.
            for (int i = 0; m_pointerId != -1 && i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == m_pointerId)
                {
                    Vector2 pos = Input.touches[i].position;

                    OnMove(pos);
                }
            }

            // Mode changes are only picked up on this non-desktop branch, where they repeat the
            // show or hide work done in OnEnable.
            if (PlayerSelf.Instance.controlMode != lastCtrMode)
            {
                lastCtrMode = PlayerSelf.Instance.controlMode;

                if (lastCtrMode == 1)
                {
                    btnAcc.gameObject.SetActive(true);
                    joyStickCenter.gameObject.SetActive(true);
                    joyStickPanel.gameObject.SetActive(true);

                    joyStickCenter.anchoredPosition = joySticBasePos;
                    joyStickPanel.anchoredPosition = joySticBasePos;
                    btnAcc.anchoredPosition = btnAccBasePos;

                    btnAcc.GetComponent<UIButton>().onDown = OnAccClick;
                    btnAcc.GetComponent<UIButton>().onUp = OnCancleAcc;
                }
                else
                {
                    btnAcc.gameObject.SetActive(false);
                    joyStickCenter.gameObject.SetActive(false);
                    joyStickPanel.gameObject.SetActive(false);
                }
            }
        }
    }
}
