/*
 * Identifies the option menu pages that the menu screen keeps keyed by id.
 */
namespace Arcade {
    public enum MenuPageId {
        Options,
        Controls,
        Keyboard,
        Gamepad
    }
}
