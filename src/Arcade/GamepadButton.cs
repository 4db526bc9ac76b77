/*
 * Lists gamepad inputs, including each direction of the D-pad and both sticks, with None as the
 * final entry.
 */
namespace Arcade {
    public enum GamepadButton {
        A,
        B,
        X,
        Y,
        Back,
        Start,
        LB,
        RB,
        LT,
        RT,
        DPad,
        DUp,
        DLeft,
        DDown,
        DRight,
        LS,
        LSUp,
        LSLeft,
        LSDown,
        LSRight,
        RS,
        RSUp,
        RSLeft,
        RSDown,
        RSRight,
        None
    }
}
