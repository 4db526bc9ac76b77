/*
 * Loads the input icon sprite sheet and hands out its frames by index. Gamepad buttons use their
 * enum value as the frame index, mouse buttons start at frame 25, and frames 30 to 32 are the
 * three pieces TextRenderer uses to draw a key cap. Load must run before any getter, because the
 * sheet is unset until then.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    public class InputIcons
    {
        private SpriteSheet icons;

        public void Load()
        {
            icons = new SpriteSheet("Fonts/Input", 11, 3, 1f);
            icons.Unregister();
        }

        public Texture2D GetButtonIcon(GamepadButton button)
        {
            return icons.GetFrame((int)button);
        }

        public Texture2D GetIcon(MouseButton button)
        {
            return icons.GetFrame(((int)button) + 25);
        }

        public Texture2D BackgroundIcon
        {
            get
            {
                return icons.GetFrame(30);
            }
        }

        public Texture2D FrameIcon
        {
            get
            {
                return icons.GetFrame(31);
            }
        }

        public Texture2D SeparatorIcon
        {
            get
            {
                return icons.GetFrame(32);
            }
        }

        public int IconSize
        {
            get
            {
                return icons.Width;
            }
        }
    }
}
