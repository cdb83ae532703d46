/*
 * Raises SlotSelectedEvent whenever the EventSystem selects this slot, so inspector-wired
 * listeners can react to selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UI.Common
{
    public class SlotBase : MonoBehaviour, ISelectHandler
    {
        public UnityEvent SlotSelectedEvent;
        
        public virtual void OnSelect(BaseEventData eventData)
        {
            SlotSelectedEvent?.Invoke();
        }
    }
}
