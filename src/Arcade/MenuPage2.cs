namespace Arcade {
    /// <summary>
    /// Ids of the option pages held by the menu screen.
    /// </summary>
    public enum MenuPage2 {
        Options,
        Controls,
        Keyboard,
        Gamepad
    }
}
