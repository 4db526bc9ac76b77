/*
 * Lists mouse buttons, with the wheel directions treated as buttons and None last.
 */
namespace Arcade {
    public enum MouseButton {
        Left,
        Right,
        Middle,
        Extra1,
        Extra2,
        WheelUp,
        WheelDown,
        None
    }
}
