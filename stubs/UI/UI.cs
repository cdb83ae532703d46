// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: graphics (colour and a fading canvas alpha),
// selectables, buttons, sliders, layout groups, and an EventSystem whose selection calls the select and deselect
// handlers. Nothing is drawn: the host prints what is visible.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color colorValue = Color.white;
        [NonSerialized] private float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeDuration;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>The canvas alpha that CrossFadeAlpha moves, apart from the colour.</summary>
        public float canvasAlpha => fadeDuration <= 0 ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeDuration);

        /// <summary>
        /// The ignoreTimeScale argument is ignored and the fade always runs on Time.time, unlike
        /// Unity, where passing true makes the fade run on unscaled time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasAlpha;
            fadeTo = alpha;
            fadeStart = Time.time;
            fadeDuration = duration;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool interactableValue = true;

        public bool interactable { get => interactableValue; set => interactableValue = value; }

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }

        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData) => OnSubmit(eventData);

        public void OnSubmit(BaseEventData eventData)
        {
            // Only this button's own flag is checked here, unlike Unity, where an enclosing
            // CanvasGroup whose interactable is off also keeps the click from reaching onClick.
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }

        private bool IsActive() => isActiveAndEnabled;
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float valueField;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>A change is clamped to the range and reported to the listeners.</summary>
        public float value
        {
            get => valueField;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != valueField)
                {
                    valueField = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public abstract class LayoutGroup : MonoBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>The host submits, clicks and points through it as the player's device would.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem currentValue;
        public static EventSystem current { get => currentValue ? currentValue : null; set => currentValue = value; }

        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject pointerOver { get; private set; }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            GameObject previous = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            BaseEventData data = new BaseEventData(this);
            if (previous)
            {
                Execute<IDeselectHandler>(previous, h => h.OnDeselect(data));
            }
            if (selected)
            {
                Execute<ISelectHandler>(selected, h => h.OnSelect(data));
            }
        }

        public void Submit()
        {
            if (currentSelectedGameObject)
            {
                Execute<ISubmitHandler>(currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(this)));
            }
        }

        /// <summary>The pointer moves onto the object, then clicks it.</summary>
        public void Click(GameObject target)
        {
            // No pointer-down or pointer-up event reaches the target, and a click always follows
            // the enter, unlike Unity, where a click needs a press and a release on the same
            // object.
            PointerEventData data = new PointerEventData(this);
            if (pointerOver != target)
            {
                if (pointerOver)
                {
                    Execute<IPointerExitHandler>(pointerOver, h => h.OnPointerExit(data));
                }
                pointerOver = target;
                Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            }
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        private static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            foreach (T handler in target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled))
            {
                Engine.Call(() => call(handler));
            }
        }
    }
}
