/*
 * Base UI element with empty focus, select and initialize hooks for subclasses; submitting invokes
 * ClickEvent with the element itself, so one handler can serve many elements.
 */
using UnityEngine;

namespace UI.Common
{
    public class UIElementBase : MonoBehaviour
    {
        public System.Action<UIElementBase> ClickEvent;
        
        protected virtual void Initialize()
        {
          
        }

        public virtual void OnElementFocus()
        {
        }

        public virtual void OnElementFocusOut()
        {
        }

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
    }
}
