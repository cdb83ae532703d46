namespace Gameplay.Character.Player.Input {
    /// <summary>
    /// Proceed is the only action and also the default value.
    /// </summary>
    public enum Action {
        Proceed,
    }
}
