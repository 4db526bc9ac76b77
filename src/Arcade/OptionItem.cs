/*
 * Identifies the option menu items that pages look up by id to bind stored settings and controls.
 */
namespace Arcade {
    public enum OptionItem {
        Controls,
        Fullscreen,
        Volume,
        Keyboard,
        Gamepad,
        DefaultControls,
        KeyUp,
        KeyDown,
        KeyLeft,
        KeyRight,
        KeyShoot,
        BtnMove,
        BtnShoot,
        Back,
        None
    }
}
