using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    /// <summary>
    /// Option menu row; a row with no action draws pink under its normal colour.
    /// </summary>
    class MenuItem
    {
        public const int Height = 25;
        private OptionItem element;
        private string text;
        protected Action onPress;

        public bool HasAction()
        {
            return onPress != null;
        }

        public OptionItem Parent()
        {
            return element;
        }

        private void SetParent(OptionItem ai)
        {
            element = ai;
        }
        
        public MenuItem(OptionItem ai, string @as, Action by = null)
        {
            SetParent(ai);
            text = @as;
            onPress = by;
        }

        /// <summary>
        /// Spacer row: no text and no action.
        /// </summary>
        public MenuItem(OptionItem ai) : this(ai, "")
        {
        }

        public virtual void Activate()
        {
            onPress?.Invoke();
        }

        public virtual void MoveNext()
        {
        }

        public virtual void MovePrevious()
        {
        }

        /// <summary>
        /// The base row shows no value. Subclasses draw their value and may read the label through
        /// ai.
        /// </summary>
        public virtual bool DrawValue(ref string ai, int @as, bool by, SpriteBatch @do)
        {
            return false;
        }

        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch ai, int @as, bool by)
        {
            string @do = text;
            DrawValue(ref @do, @as, by, ai);
            if (!HasAction())
                TextRenderer.DrawWrappedText(ai, TextStyle.TextRole.Menu, @do, new Vector2(MenuScreen.StartPosition.X, @as), TextAlignment.TopLeft, Palette.Pink);
            TextRenderer.DrawWrappedText(ai, TextStyle.TextRole.Menu, @do, new Vector2(MenuScreen.StartPosition.X, @as), TextAlignment.TopLeft, Palette.GetToggleColor(by));
        }
    }
}
