using UnityEngine;

namespace Gameplay.Interaction
{
    /// <summary>
    /// Sits on the player and keeps the interactable whose trigger the player is in; the interact
    /// input is passed on to it.
    /// </summary>
    public class PlayerInteractor : MonoBehaviour
    {
        /// <summary>
        /// Null while the player is in no interactable's trigger.
        /// </summary>
        private IInteractable focusedInteractable;

        private void OnTriggerEnter(Collider other)
        {
            IInteractable interactable = other.GetComponent<IInteractable>();
            if (interactable == null)
            {
                return;
            }

            focusedInteractable?.OnFocusOut();
            focusedInteractable = interactable;
            focusedInteractable.OnFocus();
        }

        private void OnTriggerExit(Collider other)
        {
            if (focusedInteractable == null || other.GetComponent<IInteractable>() != focusedInteractable)
            {
                return;
            }

            ReleaseFocus();
        }

        public void Interact()
        {
            if (focusedInteractable == null)
            {
                return;
            }

            // Only an interaction that can happen destroys the object, so that is asked before it runs.
            bool getsDestroyed = focusedInteractable.IsInteractable() && focusedInteractable is InteractableBase { GetsDestroyed: true };
            focusedInteractable.OnInteract(this);

            // The destroy is deferred to the end of the frame, so the focus is released now: the
            // pooled prompt goes back to its pool before its parent is destroyed.
            if (getsDestroyed)
            {
                ReleaseFocus();
            }
        }

        private void ReleaseFocus()
        {
            focusedInteractable.OnFocusOut();
            focusedInteractable = null;
        }
    }
}
