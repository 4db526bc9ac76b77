/*
 * Fixed-size menu button with three visual states, stacked down the screen by index from
 * StartPosition. The owner sets the state through SetActive, SetInactive and SetPressed, calls
 * Animate once per frame to pulse the text spacing while the button is active, and calls Activate
 * to run its action. Draw picks the background texture and text colour from the state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    class MenuButton
    {
        enum ButtonState { Inactive, Active, Press}
        /// <summary>
        /// Draw puts the button at index i at StartPosition plus i times Size.Y; index 2 lands at y
        /// 278 + 80 = 358.
        /// </summary>
        public static readonly Vector2 StartPosition = new Vector2(511, 278);
        public static readonly Vector2 Size = new Vector2(141, 40);
        private const int maxSpace = 6;
        private Action onPress;
        private ButtonState state;
        private Texture2D bgInactive;
        private Texture2D bgActive;
        private Texture2D bgPress;
        private string text;
        private int spacing;
        private bool animate;

        public bool IsHighlighted()
        {
            return state != ButtonState.Inactive;
        }

        /// <summary>
        /// Activate calls onPress with no null check, so an action must be given.
        /// </summary>
        public MenuButton(string text, Action onPress)
        {
            this.onPress = onPress;
            this.text = text;
            string folder = "Textures/Menu/Button/";
            bgInactive = ContentLoader.Load<Texture2D>(folder + "Inactive", false);
            bgActive = ContentLoader.Load<Texture2D>(folder + "Active", false);
            bgPress = ContentLoader.Load<Texture2D>(folder + "Press", false);
        }

        public void Activate()
        {
            onPress();
        }


        public void SetActive()
        {
            state = ButtonState.Active;
        }

        public void SetInactive()
        {
            state = ButtonState.Inactive;
        }

        public void SetPressed()
        {
            state = ButtonState.Press;
        }

        /// <summary>
        /// While Active, spacing grows by one on every second call and wraps to 0 at 12; any other
        /// state resets it to 0.
        /// </summary>
        public void Animate()
        {
            if (state == ButtonState.Active)
            {
                if (animate)
                    spacing++;
            }
            else
            spacing = 0;

            if (spacing >= maxSpace * 2)
                spacing = 0;

            // Flips on every call, which halves the rate at which spacing advances.
            animate = !animate;
        }
        
        public void Draw(SpriteBatch spriteBatch, int index)
        {
            Vector2 position = StartPosition + new Vector2(0, index * Size.Y);
            Color color = Color.Black;
            switch (state)
            {
                case ButtonState.Inactive:
                    SpriteExtensions.DrawTexture(spriteBatch, bgInactive, position);
                    color = Palette.ButtonInactive;
                    break;
                case ButtonState.Active:
                    SpriteExtensions.DrawTexture(spriteBatch, bgActive, position);
                    color = Palette.ButtonActive;
                    break;
                case ButtonState.Press:
                    SpriteExtensions.DrawTexture(spriteBatch, bgPress, position);
                    color = Palette.ButtonPress;
                    break;
            }
            // Turns spacing into a triangle wave: 0 to 6 are used as they are, and 7 to 11 fall
            // back to 5 to 1. Spacing 9 gives 6 - (9 - 6) = 3.
            TextRenderer.SetSpacing(TextStyle.TextRole.Menu, spacing < maxSpace + 1 ? spacing : maxSpace - (spacing - maxSpace));
            // The text is drawn twice, one pixel apart vertically, to thicken it. It is centred on
            // the inactive texture's width in every state.
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, text, position + new Vector2(bgInactive.Width / 2, 8), TextAlignment.TopCenter, color);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, text, position + new Vector2(bgInactive.Width / 2, 9), TextAlignment.TopCenter, color);
        }
    }
}
