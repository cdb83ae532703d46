namespace Gameplay.Interaction {
    /// <summary>
    ///     This interface allows the player to interact with objects.
    /// </summary>
    public interface IInteractable {
        /// <summary>
        /// Callers can branch on this kind instead of testing the concrete class.
        /// </summary>
        InteractableType Type { get; }
        /// <summary>
        ///     Function is called when an IInteractable object is in focus within the player combat system.
        /// </summary>
        void OnFocus();

        /// <summary>
        ///     Function is called when an IInteractable object is in focus within the player combat system.
        /// </summary>
        void OnFocusOut();
        
        /// <summary>
        /// Whether the Interactable could be interacted or not 
        /// </summary>
        bool IsInteractable();

        /// <summary>
        ///     Function is called when the player interacts with an object while focused.
        /// </summary>
        void OnInteract(PlayerInteractor interactor);
    }
}
