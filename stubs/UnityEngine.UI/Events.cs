// Stand-in for Unity's UnityEngine.Events and UnityEngine.EventSystems: UnityEvent, UIBehaviour, the
// EventSystem and the pointer event data and handler interfaces. The host sends pointer events itself.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_liListeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) => m_liListeners.Add(_call);
        public void RemoveAllListeners() => m_liListeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in m_liListeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_liListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) => m_liListeners.Add(_call);

        public void Invoke(T0 _arg0)
        {
            foreach (UnityAction<T0> call in m_liListeners.ToArray())
            {
                call(_arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        protected virtual void OnCanvasGroupChanged()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>
        /// Here the latest enabled system becomes current and disabling it leaves none; in Unity
        /// the first enabled one stays current and another takes over when it is disabled.
        /// </summary>
        protected override void OnEnable() => current = this;

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem _eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button { get; set; }

        public PointerEventData(EventSystem _eventSystem) : base(_eventSystem)
        {
        }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData _eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData _eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData _eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData _eventData);
    }
}
