/*
 * Names the abstract player actions that keyboard and gamepad bindings map to.
 */
using Microsoft.Xna.Framework.Input;

namespace Arcade {
    public enum ControlAction {
        Up,
        Down,
        Right,
        Left,
        Move,
        Shoot
    }
}
