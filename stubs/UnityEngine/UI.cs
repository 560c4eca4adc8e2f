// Stand-in for UnityEngine.UI: the widgets keep their state and fire their events as Unity does; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;

        public Color color = Color.white;
        public bool raycastTarget = true;
        Material m_Material;

        // The graphic's own material, or the default one all graphics share when it has none.
        public Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (s_DefaultMaterial == null)
                    s_DefaultMaterial = new Material((Shader)null);
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>
        /// Sets the alpha of color at once and ignores duration and ignoreTimeScale, whereas Unity
        /// tweens the canvas renderer's alpha over time and leaves color alone.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            color.a = alpha;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool supportRichText = true;

        // Half a font size for a half-width character, a whole one for a full-width one.
        public float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (char c in text ?? "")
                    w += c < 0x100 ? fontSize * 0.5f : fontSize;
                return w;
            }
        }

        /// <summary>
        /// Gives fontSize times the line count, so "a\nb" at 14 gives 28; Unity measures with the
        /// font, wrapping included.
        /// </summary>
        public float preferredHeight
        {
            get { return fontSize * (1 + (text ?? "").Split('\n').Length - 1); }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.normalColor = Color.white;
                c.highlightedColor = new Color(0.96f, 0.96f, 0.96f);
                c.pressedColor = new Color(0.78f, 0.78f, 0.78f);
                c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
                c.colorMultiplier = 1f;
                c.fadeDuration = 0.1f;
                return c;
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;

        public bool IsInteractable()
        {
            return interactable && isActiveAndEnabled;
        }

        /// <summary>
        /// Does nothing here, whereas Unity makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Reacts to any pointer button, whereas Unity's Button invokes onClick only for the left
        /// one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        [SerializeField]
        bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (value && group != null)
                    group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Like Button, ignores which pointer button was used, whereas Unity toggles only on the
        /// left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;
            if (isOn && group != null && !group.allowSwitchOff)
                return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal void TurnOffOthers(Toggle on)
        {
            foreach (Toggle t in transform.root.GetComponentsInChildren<Toggle>(true))
                if (t != on && t.group == this)
                    t.isOn = false;
        }

        public void SetAllTogglesOff()
        {
            foreach (Toggle t in transform.root.GetComponentsInChildren<Toggle>(true))
                if (t.group == this)
                    t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        [SerializeField]
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                    v = v.Substring(0, characterLimit);
                if (m_Text == v)
                    return;
                m_Text = v;
                if (textComponent != null)
                    textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }

        // What the person types ends the edit, as leaving the field does.
        public void Type(string value)
        {
            text = value;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField]
        float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (m_Value == v)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// These three fields are independent and move nothing, whereas in Unity normalizedPosition
        /// combines the other two and setting any of them scrolls content.
        /// </summary>
        public Vector2 normalizedPosition;
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}
