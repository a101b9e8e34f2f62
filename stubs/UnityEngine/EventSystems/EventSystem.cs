// Stand-in for UnityEngine.EventSystems (Unity UI): EventSystem (current, selection), the event
// data classes, the pointer/drag handler interfaces, ExecuteEvents, EventTrigger, UIBehaviour and
// the raycaster base. Pointer input itself is delivered by the stand-in's driver
// (StandIn.Engine.Click/Drag in stubs/StandIn/EngineInput.cs) through ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        internal static void ResetAll() => systems.Clear();

        [NonSerialized] private GameObject m_CurrentSelected;
        public GameObject currentSelectedGameObject => m_CurrentSelected;

        protected override void OnEnable() { systems.Remove(this); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }

        /// <summary>
        /// Only stores the object here. Unity's EventSystem also sends a deselect event to the
        /// object selected before and a select event to the new one, and neither fires in this
        /// stub.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => m_CurrentSelected = selected;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped here, whereas Unity's BaseEventData keeps the event
        /// system it was made for.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here; Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        /// <summary>
        /// Only the hit object is kept; Unity's RaycastResult also carries distance, depth, sorting
        /// and world-position fields.
        /// </summary>
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
    }

    // ---- handler interfaces
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        // a component receives events when it is not a Behaviour, or is active and enabled
        static bool ShouldSend<T>(Component c) => c is T && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

        // every receiving component on the object; an exception is logged and the others still run
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target.components.Where(ShouldSend<T>).ToList();
            foreach (var h in handlers)
            {
                try { functor((T)(object)h, eventData); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return handlers.Count > 0;
        }

        // sends to the nearest object, from root up through its parents, that can handle the event
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var target = GetEventHandler<T>(root);
            if (target != null) Execute(target, eventData, callbackFunction);
            return target;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => go != null && go.components.Any(ShouldSend<T>);

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public enum EventTriggerType
    {
        /// <summary>
        /// Unity's EventTriggerType also has scroll, select, deselect, move, drop, submit, cancel
        /// and further ids in the numbers skipped here. This stub keeps only the pointer and drag
        /// ids, with Unity's values, so EventTrigger answers to those alone.
        /// </summary>
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5,
        BeginDrag = 13, EndDrag = 14
    }

    // Runs the callbacks of its entries whose eventID matches the pointer or drag event received.
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Run(EventTriggerType id, BaseEventData e)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(e);
        }
        public virtual void OnPointerEnter(PointerEventData e) => Run(EventTriggerType.PointerEnter, e);
        public virtual void OnPointerExit(PointerEventData e) => Run(EventTriggerType.PointerExit, e);
        public virtual void OnPointerDown(PointerEventData e) => Run(EventTriggerType.PointerDown, e);
        public virtual void OnPointerUp(PointerEventData e) => Run(EventTriggerType.PointerUp, e);
        public virtual void OnPointerClick(PointerEventData e) => Run(EventTriggerType.PointerClick, e);
        public virtual void OnBeginDrag(PointerEventData e) => Run(EventTriggerType.BeginDrag, e);
        public virtual void OnDrag(PointerEventData e) => Run(EventTriggerType.Drag, e);
        public virtual void OnEndDrag(PointerEventData e) => Run(EventTriggerType.EndDrag, e);
    }
}
