/*
 * Names the nine anchor points used to place text relative to a position.
 */
namespace Arcade {
    public enum TextAlignment {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
