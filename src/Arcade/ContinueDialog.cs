/*
 * Dialog that shows a multi-line message and, once a delay of Program.FPS ticks has run out, a
 * prompt to continue. Confirming starts a shorter timer whose callback marks the dialog closed.
 * Callers poll ConsumeClosed, which reports that closure once. Update must run every frame so both
 * timers advance, and Draw reads their state to decide whether the prompt shows and in which
 * colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Arcade
{
    public class ContinueDialog:Dialog
    {
        private bool _closed;
        /// <summary>
        /// Read-and-clear: it returns true once per closure, so a second call right after returns
        /// false.
        /// </summary>
        public bool ConsumeClosed()
        {
            bool closed = _closed;
            _closed = false;
            return closed;
        }

        protected void SetClosed(bool closed)
        {
            _closed = closed;
        }

        private string[] message;
        private Timer showContinue;
        private Timer selectContinue;

        public ContinueDialog(string title, string text):base(title)
        {
            message = text.Split('\n');
            // Position is a fixed offset from GameScreen.RenderPos; only the size depends on the
            // text.
            center = GameScreen.RenderPos+(new Vector2(208))+new Vector2(0, 3);
            width = TextRenderer.MeasureText(TextStyle.TextRole.Menu, text)+20+60;
            // Line count is the number of newlines plus one, so "a\nb" gives two Menu-font lines,
            // added to the title font height and fixed margins.
            height = TextRenderer.GetFontHeight(TextStyle.TextRole.MenuBig)+20+TextRenderer.GetFontHeight(TextStyle.TextRole.Menu)*(text.Length-text.Replace("\n", "").Length+1)+60+45;
            // Both sizes are rounded up to even numbers so the integer halving in Draw places all
            // four sides symmetrically.
            if (width % 2 != 0)
                width++;
            if (height % 2 != 0)
                height++;
            // showContinue runs first and hides the prompt; selectContinue stays stopped until
            // confirm is pressed.
            showContinue = new Timer(Program.FPS, null);
            showContinue.Start();
            // Closes the dialog after Program.FPS/5 ticks, while the prompt is drawn black.
            selectContinue = new Timer(Program.FPS/5, OnContinueSelected);
            selectContinue.Stop();
        }
        
        private void OnContinueSelected()
        {
            SetClosed(true);
            // Restarting showContinue hides the prompt again if the same dialog is shown once
            // more.
            showContinue.Start();
            selectContinue.Stop();
        }

        public override void Update()
        {
            showContinue.Tick();
            selectContinue.Tick();

            // Confirm is ignored while showContinue is still running, so the prompt can't be
            // skipped before it appears.
            if (!showContinue.IsRunning() && InputManager.IsConfirmPressed(InputManager.Mouse.IsOnScreen))
            {
                selectContinue.Start();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            TextRenderer.SetSpacing(TextStyle.TextRole.Menu, 0);
            for (int line = 0; line < message.Length; line++)
                TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, message[line], center - new Vector2((width / 2-30), 7 - line * (TextRenderer.GetFontHeight(TextStyle.TextRole.Menu) + 7) + height / 2 - 30 - TextRenderer.GetFontHeight(TextStyle.TextRole.MenuBig)-20));
            // The prompt is black while selectContinue runs and white otherwise.
            if (!showContinue.IsRunning())
                TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, "Press SELECT to continue... ", center - new Vector2(0, -height / 2 + 50), TextAlignment.TopCenter, selectContinue.IsRunning() ? Palette.Black : Palette.White);
        }
    }
}
