/*
 * Selectable UI element that routes event-system callbacks into overridable hooks. Pointer enter
 * and exit become focus and focus out. Select and deselect run the base Selectable behaviour first
 * and then call the element hooks. Both submit input and pointer click go through OnElementSubmit,
 * which raises ClickEvent with the element itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.Common
{
    public abstract class UISelectableElementBase : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public Action<UISelectableElementBase> ClickEvent;
        private RectTransform rectTransform;
        public RectTransform RectTransform => rectTransform;
        protected override void Awake()
        {
            // base.Awake runs first, so Selectable's own setup is done before subclass setup. An
            // override of Initialize that skips the base call leaves RectTransform null.
            base.Awake();
            Initialize();
        }
        protected virtual void Initialize()
        {
            rectTransform = GetComponent<RectTransform>();
        }
        public virtual void OnElementFocus() { }
        public virtual void OnElementFocusOut() { }
        public virtual void OnElementSelect()
        {
        }
        public virtual void OnElementDeselect()
        {
        }
        public virtual void OnElementSubmit()
        {
            ClickEvent?.Invoke(this);
        }
        public void OnSubmit(BaseEventData eventData)
        {
            OnElementSubmit();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            OnElementSubmit();
        }
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            OnElementSelect();
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            OnElementDeselect();
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnElementFocus();
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            OnElementFocusOut();
        }
    }
}
