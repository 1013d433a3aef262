// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, pointer event data,
// the pointer handler interfaces (called by the host's part or a test) and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        /// <summary>As in Unity, a disabled or destroyed event system is no longer the current one.</summary>
        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>As in Unity, the selected object gets OnUpdateSelected once a frame.</summary>
        private void Update()
        {
            if (current == this && currentSelectedGameObject != null)
            {
                foreach (IUpdateSelectedHandler handler in currentSelectedGameObject.GetComponents<IUpdateSelectedHandler>())
                {
                    handler.OnUpdateSelected(new BaseEventData(this));
                }
            }
        }

        /// <summary>As in Unity, the object selected before gets OnDeselect.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            GameObject previous = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (previous != null && previous != selected)
            {
                foreach (IDeselectHandler handler in previous.GetComponents<IDeselectHandler>())
                {
                    handler.OnDeselect(new BaseEventData(this));
                }
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>-1 left, -2 right, -3 middle mouse button; touches count from 0.</summary>
        public int pointerId { get; set; } = -1;
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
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

    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        UpdateSelected = 8
    }

    /// <summary>Runs each entry's callback when the host's part raises that event on the object, or the event system its UpdateSelected.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IUpdateSelectedHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback?.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Execute(EventTriggerType.UpdateSelected, eventData);
    }
}
