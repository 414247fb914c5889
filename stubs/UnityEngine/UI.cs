// Stand-in for the Unity engine (not Unity's code): events, the UI as a plain 2D model and the
// event system. Components keep the values the code sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() => Listeners.Clear();
        protected abstract List<Delegate> Listeners { get; }
        /// <summary>
        /// The calls a prefab holds (a value file's "@path/Type.Method", or "@path/Type.Method arg"
        /// with the call's one argument): a public method of a component, run before the listeners
        /// added in code; RemoveAllListeners keeps them.
        /// </summary>
        internal readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        protected void InvokePersistent()
        {
            foreach (var (target, method) in persistent.ToList())
            {
                if (!target) continue;
                var call = method.Split(' ', 2);
                if (call.Length == 1) { ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method))(); continue; }
                var m = target.GetType().GetMethods().First(x => x.Name == call[0] && x.GetParameters().Length == 1);
                m.Invoke(target, new[] { Convert.ChangeType(call[1], m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) });
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        protected override List<Delegate> Listeners => listeners;
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { InvokePersistent(); foreach (UnityAction l in listeners.ToList()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        protected override List<Delegate> Listeners => listeners;
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector3 worldPosition { get; set; }
        public Vector2 screenPosition { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>The first handler of the event's kind, from the object up through its parents.</summary>
        internal static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var h = t.gameObject.components.OfType<T>().FirstOrDefault(c => !(c is Behaviour b) || b.isActiveAndEnabled);
                if (h != null) return h;
            }
            return null;
        }

        /// <summary>A tap on the object at a screen point: down, up, click, as the input module sends them.</summary>
        internal static void Click(GameObject go, Vector2 screen)
        {
            // An object that takes no tap itself (a container) passes it to what is drawn under the point inside it.
            if (Handler<IPointerDownHandler>(go) == null && Handler<IPointerClickHandler>(go) == null && Raycast(screen, go.transform) is GameObject under) go = under;
            var data = new PointerEventData(current) { position = screen, pressPosition = screen };
            data.pointerCurrentRaycast = data.pointerPressRaycast = Hit(go, screen);
            Input.Press(screen);
            var down = Handler<IPointerDownHandler>(go);
            down?.OnPointerDown(data);
            var click = Handler<IPointerClickHandler>(go);
            data.pointerPress = (click as Component)?.gameObject;
            Handler<IPointerUpHandler>(go)?.OnPointerUp(data);
            click?.OnPointerClick(data);
            if (down == null && click == null) Debug.Log($"[Player] nothing on {go.name} takes a click");
        }

        /// <summary>
        /// A drag pressed on the object, through the points in turn (steps moves each leg); as the
        /// pointer moves, the current raycast is what lies under it.
        /// </summary>
        internal static void Drag(GameObject go, IList<Vector2> points, int steps)
        {
            var from = points[0];
            var data = new PointerEventData(current) { position = from, pressPosition = from, dragging = true };
            data.pointerCurrentRaycast = Hit(go, from);
            Input.Press(from);
            Input.Hold(true);
            Handler<IPointerDownHandler>(go)?.OnPointerDown(data);
            var begin = Handler<IBeginDragHandler>(go);
            data.pointerDrag = (begin as Component)?.gameObject ?? go;
            begin?.OnBeginDrag(data);
            var prev = from;
            for (int leg = 1; leg < points.Count; leg++)
                for (int i = 1; i <= steps; i++)
                {
                    var p = Vector2.Lerp(points[leg - 1], points[leg], (float)i / steps);
                    data.delta = p - prev;
                    data.position = p;
                    data.pointerCurrentRaycast = Hit(Raycast(p), p);
                    Input.mousePosition = p;
                    prev = p;
                    Handler<IDragHandler>(go)?.OnDrag(data);
                }
            data.dragging = false;
            Handler<IEndDragHandler>(go)?.OnEndDrag(data);
            Handler<IPointerUpHandler>(go)?.OnPointerUp(data);
            Input.Hold(false);
        }

        static RaycastResult Hit(GameObject go, Vector2 screen) =>
            new RaycastResult { gameObject = go, screenPosition = screen, worldPosition = Camera.main.ScreenToWorldPoint(screen) };

        /// <summary>
        /// The graphic raycaster: the topmost active raycast-target graphic under the screen point
        /// (later roots and later children are drawn over earlier ones), or null; within: only in that object.
        /// </summary>
        internal static GameObject Raycast(Vector2 screen, Transform within = null)
        {
            GameObject hit = null;
            void Visit(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                if (t.gameObject.components.OfType<UI.Graphic>().Any(g => g.raycastTarget && g.isActiveAndEnabled)
                    && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, screen, Camera.main)) hit = t.gameObject;
                foreach (var c in t.children.ToList()) Visit(c);
            }
            foreach (var root in within != null ? new[] { within } : Engine.SceneObjects().Select(r => r.transform)) Visit(root);
            return hit;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Filled = 3 }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap }
        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
        /// <summary>Interactable, and no parent CanvasGroup turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (on && group != null) foreach (var t in group.toggles.Where(t => t != this)) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable() && !(isOn && group != null && !group.allowSwitchOff)) isOn = !isOn;
        }
        protected override void OnEnable() { if (group != null && !group.toggles.Contains(this)) group.toggles.Add(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }
        public string text
        {
            get => value;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (this.value == v) return;
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public enum MovementType { Elastic = 1, Clamped }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        Vector2 prevPosition;

        /// <summary>
        /// How far the content reaches past the view on each axis, its top left on the view's at
        /// (0, 0): its rect, grown to the children laid out in it, as the prefab's size fitter sizes it.
        /// </summary>
        Vector2 Overflow()
        {
            var view = viewport != null ? viewport.rect.size : ((RectTransform)transform).rect.size;
            var r = content.rect;
            float right = r.xMax, bottom = r.yMin;
            foreach (RectTransform c in content.children.Where(c => c.gameObject.activeSelf))
            {
                right = Mathf.Max(right, c.anchoredPosition.x + c.rect.xMax * c.localScale.x);
                bottom = Mathf.Min(bottom, c.anchoredPosition.y + c.rect.yMin * c.localScale.y);
            }
            return new Vector2(Mathf.Max(0, right - r.xMin - view.x), Mathf.Max(0, r.yMax - bottom - view.y));
        }

        /// <summary>The nearest position that keeps the content over the view, along the scrolling axes.</summary>
        Vector2 InRange(Vector2 p)
        {
            var over = Overflow();
            return new Vector2(horizontal ? Mathf.Clamp(p.x, -over.x, 0) : p.x, vertical ? Mathf.Clamp(p.y, 0, over.y) : p.y);
        }

        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null) return new Vector2(0, 1);
                var over = Overflow();
                var p = content.anchoredPosition;
                return new Vector2(over.x > 0 ? -p.x / over.x : 0, over.y > 0 ? 1 - p.y / over.y : 1);
            }
            set
            {
                if (content == null) return;
                var over = Overflow();
                content.anchoredPosition = new Vector2(-over.x * value.x, over.y * (1 - value.y));
            }
        }
        public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition = new Vector2(value, normalizedPosition.y); }

        /// <summary>
        /// As Unity's each frame: content that code (or a drag) left out of range goes back into
        /// it (at once here), and a move since the last frame is told to onValueChanged.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (content == null) return;
            content.anchoredPosition = InRange(content.anchoredPosition);
            if (content.anchoredPosition == prevPosition) return;
            prevPosition = content.anchoredPosition;
            onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>
        /// A drag moves the content with the pointer along the scrolling axes (kept in range when
        /// Clamped) and tells onValueChanged.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var p = content.anchoredPosition + new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
            content.anchoredPosition = prevPosition = movementType == MovementType.Clamped ? InRange(p) : p;
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { FixedColumnCount = 1, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        /// <summary>
        /// The canvas's layout pass (Engine.Frame, each frame): the active children
        /// (but those that ignore layout) take cells row by row from the upper left, aligned by
        /// childAlignment.
        /// </summary>
        internal void Layout()
        {
            var items = transform.children.Where(c => c.gameObject.active && !c.gameObject.components.OfType<LayoutElement>().Any(e => e.ignoreLayout))
                .Cast<RectTransform>().ToList();
            if (items.Count == 0) return;
            var rect = ((RectTransform)transform).rect;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(items.Count / (float)constraintCount)
                : Mathf.Max(1, Mathf.FloorToInt((rect.width - padding.left - padding.right + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            int rows = Mathf.CeilToInt(items.Count / (float)columns);
            var used = new Vector2(columns * cellSize.x + (columns - 1) * spacing.x + padding.left + padding.right,
                rows * cellSize.y + (rows - 1) * spacing.y + padding.top + padding.bottom);
            float left = rect.xMin + padding.left + (rect.width - used.x) * ((int)childAlignment % 3) * 0.5f;
            float top = rect.yMax - padding.top - (rect.height - used.y) * ((int)childAlignment / 3) * 0.5f;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                item.sizeDelta = cellSize;
                item.anchoredPosition = new Vector2(left + i % columns * (cellSize.x + spacing.x) + cellSize.x * item.pivot.x,
                    top - i / columns * (cellSize.y + spacing.y) - cellSize.y * (1 - item.pivot.y));
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ScaleWithScreenSize = 1 }
        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ScaleWithScreenSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class Mask : UIBehaviour { }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class RectTransformUtility
    {
        /// <summary>The point local to the rect: the screen point through the camera (none: the screen point as the world's).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var rt = (RectTransform)child;
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            var min = root.InverseTransformPoint(corners[0]);
            var max = root.InverseTransformPoint(corners[2]);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
