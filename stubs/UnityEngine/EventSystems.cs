// Stand-in for UnityEngine.EventSystems: pointer events, and a click that reaches the handlers on an object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// Plain stored value in this stub, unlike Unity, where selectedObject reads and sets the
        /// event system's current selection.
        /// </summary>
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, ISelectHandler, IUpdateSelectedHandler
    {
        /// <summary>
        /// Every callback here has an empty body and there is no triggers list, unlike Unity's
        /// EventTrigger, which runs the matching entries of its triggers list.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }

    // Sends a pointer's enter, down, up, click and exit to the handlers of the object hit, as the event system does.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public static void Press(GameObject go, Vector2 position)
        {
            PointerEventData data = Data(go, position);
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<ISelectHandler>(go, h => h.OnSelect(data));
        }

        public static void Release(GameObject go, Vector2 position, bool click)
        {
            PointerEventData data = Data(go, position);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (click)
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        public static void Click(GameObject go)
        {
            Vector2 p = go.transform.position;
            Press(go, p);
            Release(go, p, true);
        }

        static PointerEventData Data(GameObject go, Vector2 position)
        {
            return new PointerEventData { position = position, pressPosition = position, clickCount = 1, pointerPress = go, selectedObject = go };
        }

        // The first object upwards from the one hit that handles the event gets it; what a handler throws is logged.
        static void Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                        handlers.Add((T)(object)c);
                if (handlers.Count == 0)
                    continue;
                foreach (T h in handlers)
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }
    }
}
