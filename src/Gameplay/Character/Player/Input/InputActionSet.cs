/*
 * An immutable bundle of a Rewired input callback, the event type that fires it, an optional
 * action name and the update loop it runs in. PlayerInputManager reads these values to add and
 * remove delegates.
 */
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.Events;
using Rewired;

namespace Gameplay.Character.Player.Input {
    /// <summary>
    ///     Contains the input callback event, Rired input action. input callback.
    /// </summary>
    public record InputActionSet {
        /// <summary>
        /// Null when the set is built with the constructor that takes no action name.
        /// </summary>
        public string ActionName { get; }
        public InputActionEventType EventType { get; }
        public InputActionEventData.InputActionEventDelegate Callback { get; }
        public UpdateLoopType UpdateLoop { get; }

        /// <summary>
        /// By default the callback fires during Update.
        /// </summary>
        public InputActionSet(InputActionEventData.InputActionEventDelegate callback,
                InputActionEventType eventType,
                string actionName,
                UpdateLoopType updateLoop = UpdateLoopType.Update) {
            ActionName = actionName;
            EventType = eventType;
            Callback = callback;
            UpdateLoop = updateLoop;
        }

        /// <summary>
        /// Leaves ActionName null, which PlayerInputManager treats as a registration without an
        /// action name. The event type defaults to the button's just-pressed event.
        /// </summary>
        public InputActionSet(InputActionEventData.InputActionEventDelegate callback,
                InputActionEventType eventType = InputActionEventType.ButtonJustPressed,
                UpdateLoopType updateLoop = UpdateLoopType.Update) {
            ActionName = null;
            EventType = eventType;
            Callback = callback;
            UpdateLoop = updateLoop;
        }
    }
}
