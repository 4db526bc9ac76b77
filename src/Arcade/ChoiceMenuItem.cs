using System;
using Microsoft.Xna.Framework;

namespace Arcade
{
    /// <summary>
    /// Row that cycles through a fixed list and wraps at both ends.
    /// </summary>
    class ChoiceMenuItem:MenuItem
    {
        private string[] items;
        private int itemNum;

        public int ItemIndex()
        {
            return itemNum;
        }

        public string SelectedItem()
        {
            return items[itemNum];
        }
        
        public ChoiceMenuItem(OptionItem ai, string @as, string[] by, Action @do = null): base(ai, @as, @do)
        {
            items = by;
        }

        /// <summary>
        /// If no entry matches, the current index stays as it is.
        /// </summary>
        public void SelectItem(string ai)
        {
            for(int @as=0; @as < items.Length; @as++)
            {
                if(items[@as] == ai)
                {
                    itemNum = @as;
                    return;
                }
            }
        }
        
        public void NextItem()
        {
            if (itemNum < items.Length-1)
                itemNum++;
            else
                itemNum = 0;
        }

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

        public override bool DrawValue(ref string ai, int @as, bool by, Microsoft.Xna.Framework.Graphics.SpriteBatch @do)
        {
            // An empty label puts the value at the row start; otherwise it goes 110 pixels right
            // with a leading space.
            TextRenderer.DrawMarkupText(@do, TextStyle.TextRole.Menu, (ai==""?"":" ")+items[itemNum], new Vector2(MenuScreen.StartPosition.X+(ai == "" ? 0 : 110), @as));
            return true;
        }
    }
}
