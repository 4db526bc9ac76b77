/*
 * Base menu row holding an id, a label and an optional action. Draw first lets a subclass draw its
 * value through the virtual DrawValue, then draws the label in the selection colour. A row without
 * an action first gets a pink pass under that label. MoveNext and MovePrevious do nothing here,
 * and Activate runs the action when one was given.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    class MenuItem
    {
        public const int Height = 25;
        private OptionItem id;
        private string text;
        protected Action onPress;

        /// <summary>
        /// Decides whether Draw adds the pink underlay.
        /// </summary>
        public bool HasAction()
        {
            return onPress != null;
        }

        public OptionItem GetId()
        {
            return id;
        }

        private void SetId(OptionItem id)
        {
            this.id = id;
        }
        
        public MenuItem(OptionItem id, string text, Action onPress = null)
        {
            SetId(id);
            this.text = text;
            this.onPress = onPress;
        }

        /// <summary>
        /// Spacer row: no text and no action.
        /// </summary>
        public MenuItem(OptionItem id) : this(id, "")
        {
        }

        /// <summary>
        /// Does nothing when the row has no action.
        /// </summary>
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
        /// text.
        /// </summary>
        public virtual bool DrawValue(ref string text, int y, bool selected, SpriteBatch spriteBatch)
        {
            return false;
        }

        public void Draw(SpriteBatch spriteBatch, int y, bool selected)
        {
            // Passes a copy, so a DrawValue override that replaces the label through ref changes
            // only this frame's text, not the stored one.
            string label = text;
            DrawValue(ref label, y, selected, spriteBatch);
            // For actionless rows the same label is drawn twice at one spot: pink first, then the
            // toggle colour on top.
            if (!HasAction())
                TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, label, new Vector2(MenuScreen.StartPosition.X, y), TextAlignment.TopLeft, Palette.Pink);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, label, new Vector2(MenuScreen.StartPosition.X, y), TextAlignment.TopLeft, Palette.GetToggleColor(selected));
        }
    }
}
