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

        private void SetOn(bool ai)
        {
            isOn = ai;
        }

        public ToggleMenuItem(OptionItem ai, string @as, Action by = null, bool @do = false) : base(ai, @as, by)
        {
            SetOn(@do);
        }

        public void SetValue(bool ai)
        {
            SetOn(ai);
        }

        public void Toggle()
        {
            SetOn(!IsOn());
        }

        public override bool DrawValue(ref string ai, int @as, bool by, Microsoft.Xna.Framework.Graphics.SpriteBatch @do)
        {
            // The value is drawn 110 pixels right of the label.
            TextRenderer.DrawWrappedText(@do, TextStyle.TextRole.Menu, IsOn() ? "[YES]" : "[NO]", new Vector2(MenuScreen.StartPosition.X + 110, @as), TextAlignment.TopLeft, Palette.GetToggleColor(by));
            return true;
        }

        public override void MovePrevious()
        {
            Toggle();
        }
    }
}
