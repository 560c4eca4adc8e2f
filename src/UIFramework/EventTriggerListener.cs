/*
 * Turns Unity EventSystem pointer and selection events on one object into plain delegate calls
 * that pass the object, and adds long-press and double-click detection on top. Pointer down and up
 * set the press state that Update times each frame. A long press fires once after the hold
 * threshold and then repeats at the interval until release. OnPointerDown detects a double click
 * by whether an earlier press fell inside the double-click window, and a double click or Update
 * closes that window.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIFramework
{
    public class EventTriggerListener : MonoBehaviour,
        IPointerClickHandler,
        IPointerDownHandler,
        IPointerEnterHandler,
        IPointerExitHandler,
        IPointerUpHandler,
        ISelectHandler,
        IUpdateSelectedHandler
    {
        public delegate void VoidDelegate(GameObject go);
 
        public VoidDelegate onClick;
        public VoidDelegate onDown;
        public VoidDelegate onEnter;
        public VoidDelegate onExit;
        public VoidDelegate onUp;
        public VoidDelegate onSelect;
        public VoidDelegate onUpdateSelect;
        public VoidDelegate onLongPressed;
        public VoidDelegate onDoubleClick;

        //双击判定时长
        private float m_DoubleClickJudge = 0.4f;
        //长按判定时长
        private float m_LongPressJudge = 1f;
        //长按间隔
        private float m_LongPressInterval = 0.2f;

        /// <summary>
        /// True for 0.4 seconds after a press, or until a double click; the window is timed from
        /// the first press, not from release.
        /// </summary>
        private bool m_LastClick = false;
        private float m_ClickEllapsed = 0f;
        private float m_PressEllapsed = 0f;
        private bool m_IsPressed = false;
        private bool m_IsLongPressed = false;

        #region Public API

        /// <summary>
        /// Returns the existing listener or adds one, so repeated calls on the same object share
        /// one set of delegates.
        /// </summary>
        static public EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null) listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        /// <summary>
        /// judge is the hold time in seconds before the first long press, and interval is the gap
        /// between repeats.
        /// </summary>
        public void SetLongPressData(float judge = 1f,float interval = 0.2f)
        {
            m_LongPressJudge = judge;
            m_LongPressInterval = interval;
        }

    #endregion


        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject);
            }
            // This check runs before m_LastClick is set, so a first press only opens the window,
            // and a second press inside it fires onDoubleClick after onDown and closes the window.
            if(m_LastClick && onDoubleClick != null)
            {
                onDoubleClick(gameObject);
                m_LastClick = false;
                m_ClickEllapsed = 0f;
            }
            else
            {
                m_LastClick = true;
            }
            m_IsPressed = true;
            m_IsLongPressed = false;
            m_PressEllapsed = 0f;
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                onUp(gameObject);
            }
            // Releasing ends both the hold and any repeating long press.
            m_IsPressed = false;
            m_IsLongPressed = false;
            m_PressEllapsed = 0f;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null)
            {
                onEnter(gameObject);
            }
        }
    
        public void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null)
            {
                onExit(gameObject);
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (onSelect != null)
            {
                onSelect(gameObject);
            }
        }

        public void OnUpdateSelected(BaseEventData eventData)
        {
            if (onUpdateSelect != null)
            {
                onUpdateSelect(gameObject);
            }
        }

        void Update()
        {
            // With the defaults, holding for 1.5 seconds fires onLongPressed about 1.0, 1.2 and
            // 1.4 seconds in; the timer restarts at each fire, so frame time can push repeats
            // slightly later.
            if (m_IsPressed && !m_IsLongPressed)
            {
                m_PressEllapsed += Time.deltaTime;
                if(m_PressEllapsed >= m_LongPressJudge)
                {
                    m_IsLongPressed = true;
                    m_PressEllapsed = 0;
                    if (onLongPressed != null)
                    {
                        onLongPressed(gameObject);
                    }
                }
            }
            if (m_IsLongPressed)
            {
                m_PressEllapsed += Time.deltaTime;
                if (m_PressEllapsed >=  m_LongPressInterval)
                {
                    if (onLongPressed != null)
                    {
                        onLongPressed(gameObject);
                    }
                    m_PressEllapsed = 0;
                }
            }

            if(m_LastClick)
            {
                m_ClickEllapsed += Time.deltaTime;
                if (m_ClickEllapsed > m_DoubleClickJudge)
                {
                    m_LastClick = false;
                    m_ClickEllapsed = 0f;
                }
            }
        }
    }
}
