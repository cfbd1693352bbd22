// Stand-in for the Unity engine: UnityEvent and UnityAction, the UI components the game's scripts use
// (Canvas, Image, RawImage, Text, Button, Shadow), and the event system with its pointer handlers.
// Nothing is drawn: each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        /// <summary>A call set in the inspector: a method of an object in the scene or prefab, with fixed arguments.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args));

        protected void InvokePersistent()
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                var m = target.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Length == args.Length);
                try { m.Invoke(target, args.Length == 0 ? null : args); }
                catch (System.Reflection.TargetInvocationException e) { Host.Report(e.InnerException); }
            }
        }

        protected UnityEventBase CopyPersistent(IDictionary<object, object> map)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var c) ? (Object)c : p.target, p.method, p.args)).ToList();
            return e;
        }

        internal abstract UnityEventBase CloneFor(IDictionary<object, object> map);

        // A listener whose target lies in a copied hierarchy is pointed at the copy.
        internal static List<D> Rebind<D>(List<D> listeners, IDictionary<object, object> map) where D : Delegate =>
            listeners.Select(d => d.Target is Object o && map.TryGetValue(o, out var copy) ? (D)Delegate.CreateDelegate(typeof(D), copy, d.Method) : d).ToList();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { InvokePersistent(); foreach (var l in listeners.ToList()) l(); }
        internal override UnityEventBase CloneFor(IDictionary<object, object> map) { var e = (UnityEvent)CopyPersistent(map); e.listeners = Rebind(listeners, map); return e; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => gameObject.EnsureRect();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        /// <summary>
        /// This stub does nothing here, unlike Unity, which resizes the RectTransform to match the
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Shadow : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub, whereas Unity keeps it on the event
        /// data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    // The pointer is over the UI while the start or a test presses a UI object (Host.Tap).
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        internal static GameObject pointerTarget;
        internal static bool pointerOverUI => pointerTarget != null;
        /// <summary>
        /// This stub ignores eventData and its position. It yields only the pressed object, or
        /// nothing, whereas Unity casts from eventData.position through every active raycaster.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> results)
        {
            if (pointerOverUI) results.Add(new RaycastResult { gameObject = pointerTarget });
        }
        public bool IsPointerOverGameObject() => pointerOverUI;
        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
