/*
 * Menu row that cycles through a fixed array of strings and draws the current one beside its
 * label. The selection is only an index into that array. NextItem and PreviousItem wrap at both
 * ends, and the MoveNext and MovePrevious overrides route menu movement to them.
 */
using System;
using Microsoft.Xna.Framework;

namespace Arcade
{
    class ChoiceMenuItem:MenuItem
    {
        /// <summary>
        /// Must hold at least one entry, because SelectedItem and DrawValue index it directly.
        /// </summary>
        private string[] items;
        /// <summary>
        /// Starts at 0, so the first choice is shown until SelectItem or a move changes it.
        /// </summary>
        private int itemNum;

        public int ItemIndex()
        {
            return itemNum;
        }

        public string SelectedItem()
        {
            return items[itemNum];
        }
        
        public ChoiceMenuItem(OptionItem id, string text, string[] choices, Action onPress = null): base(id, text, onPress)
        {
            items = choices;
        }

        /// <summary>
        /// Leaves the index unchanged when no entry equals item, and the first match wins if the
        /// array holds duplicates.
        /// </summary>
        public void SelectItem(string item)
        {
            for(int i=0; i < items.Length; i++)
            {
                if(items[i] == item)
                {
                    itemNum = i;
                    return;
                }
            }
        }
        
        /// <summary>
        /// Wraps forward: with three choices, index 2 goes back to 0.
        /// </summary>
        public void NextItem()
        {
            if (itemNum < items.Length-1)
                itemNum++;
            else
                itemNum = 0;
        }

        /// <summary>
        /// Wraps backward: with three choices, index 0 goes to 2.
        /// </summary>
        public void PreviousItem()
        {
            if (itemNum > 0)
                itemNum--;
            else
                itemNum=items.Length-1;
            
        }

        public override void MoveNext()
        {
            NextItem();
        }

        public override void MovePrevious()
        {
            PreviousItem();
        }

        public override bool DrawValue(ref string text, int y, bool selected, Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            // With an empty label the value is drawn at the row's start with no leading space;
            // otherwise it is drawn 110 pixels right, after a space. MenuItem.Draw ignores the
            // returned value.
            TextRenderer.DrawMarkupText(spriteBatch, TextStyle.TextRole.Menu, (text==""?"":" ")+items[itemNum], new Vector2(MenuScreen.StartPosition.X+(text == "" ? 0 : 110), y));
            return true;
        }
    }
}
