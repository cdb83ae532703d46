namespace Gameplay.Character.Player.Input {
    /// <summary>
    /// Proceed is first, so it is the default value.
    /// </summary>
    public enum Action {
        Proceed,
        Interact,
    }
}
