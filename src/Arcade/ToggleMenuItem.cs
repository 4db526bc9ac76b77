using System;
using Microsoft.Xna.Framework;

namespace Arcade
{
    /// <summary>
    /// Yes/No row. Activate runs the row's action, which flips it along with what it stands for;
    /// MovePrevious only flips it, while MoveNext does nothing.
    /// </summary>
    class ToggleMenuItem: MenuItem
    {
        private bool isOn;
        public bool IsOn()
        {
            return isOn;
        }

        private void SetOn(bool on)
        {
            isOn = on;
        }

        public ToggleMenuItem(OptionItem id, string text, Action onPress = null, bool on = false) : base(id, text, onPress)
        {
            SetOn(on);
        }

        public void SetValue(bool on)
        {
            SetOn(on);
        }

        public void Toggle()
        {
            SetOn(!IsOn());
        }

        public override bool DrawValue(ref string text, int y, bool selected, Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            // The value is drawn 110 pixels right of the label.
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, IsOn() ? "[YES]" : "[NO]", new Vector2(MenuScreen.StartPosition.X + 110, y), TextAlignment.TopLeft, Palette.GetToggleColor(selected));
            return true;
        }

        public override void MovePrevious()
        {
            Toggle();
        }
    }
}
