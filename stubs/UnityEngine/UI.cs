// Stand-in for Unity's UI, EventSystems and Events: the state a run reads back (texts, sprites,
// colours, toggles, listeners). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public override void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>
        /// Internal here, so only this assembly can raise the event; Unity's UnityEvent.Invoke is
        /// public.
        /// </summary>
        internal void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public override void RemoveAllListeners() { listeners.Clear(); }

        internal void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;

        public Color color { get { return graphicColor; } set { graphicColor = value; } }

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        /// <summary>Fades at once: the end alpha is what a run reads back.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        /// <summary>
        /// Applies the colour at once and ignores duration and ignoreTimeScale, where Unity's
        /// CrossFadeColor tweens over duration.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            canvasRenderer.SetColor(targetColor);
            if (useAlpha) canvasRenderer.SetAlpha(targetColor.a);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        public Font font { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Toggle : Selectable
    {
        private bool value;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool> { }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        /// <summary>
        /// Only stored here: nothing moves content, where Unity's ScrollRect applies its velocity
        /// each frame while inertia is on.
        /// </summary>
        public Vector2 velocity { get; set; }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
