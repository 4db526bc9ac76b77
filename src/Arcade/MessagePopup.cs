/*
 * Modal message box with an OK line under the text. Update closes it on cancel, or on confirm with
 * the mouse inside the box. IsDone reports that closure once and then clears it. Draw rebuilds the
 * box every call and stores it, so Update tests the mouse against the box from the last Draw.
 * Before the first Draw that box is an empty rectangle.
 */
using Microsoft.Xna.Framework;

namespace Arcade
{
    class MessagePopup:IPopup
    {
        private OptionItem name;
        private string message;
        private int numberOfLines;
        private Rectangle frame;
        
        private bool _closed;
        /// <summary>
        /// Read-and-clear: it returns true once per closure.
        /// </summary>
        public bool IsDone()
        {
            bool closed = _closed;
            _closed = false;
            return closed;
        }

        private void SetClosed(bool closed)
        {
            _closed = closed;
        }

        public MessagePopup(OptionItem id, string text, int lines = 1)
        {
            message = text;
            name = id;
            numberOfLines = lines;
            frame = new Rectangle();
        }

        public void Update()
        {
            // IsConfirmPressed receives whether the mouse lies inside the last drawn frame.
            if (InputManager.IsCancelPressed() || InputManager.IsConfirmPressed(frame.Contains(InputManager.Mouse.Position)))
                SetClosed(true);
        }

        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            // Dims the whole window with 40% black behind the box.
            ShapeDrawing.FillRectangle(spriteBatch, new Rectangle(0, 0, WindowHost.Width, WindowHost.Height), new Color(Color.Black,0.4f));
            int margin = 160;
            // The box has 160-pixel side margins and is as tall as five plus numberOfLines
            // Menu-font lines. With a 20-pixel font and one line it is 120 tall, and the next line
            // moves its top to Middle - 60.
            frame = new Rectangle(margin, WindowHost.Middle, WindowHost.Width - margin * 2, TextRenderer.GetFontHeight(TextStyle.TextRole.Menu) * (5+numberOfLines));
            frame.Y -= frame.Height / 2;
            ShapeDrawing.FillRectangle(spriteBatch, frame, Palette.Purple);
            ShapeDrawing.DrawRectangleOutline(spriteBatch, frame, Palette.Pink, 7);
            // A single line is centred; several lines are top-aligned and wrapped at the frame
            // width minus 40.
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, message, new Vector2(WindowHost.Center, WindowHost.Middle - TextRenderer.GetFontHeight(TextStyle.TextRole.Menu)), numberOfLines==1?TextAlignment.MiddleCenter:TextAlignment.TopCenter, Palette.White, null, null, null, null, frame.Width - 40);
            TextRenderer.DrawWrappedText(spriteBatch, TextStyle.TextRole.Menu, "OK", new Vector2(WindowHost.Center, frame.Bottom - TextRenderer.GetFontHeight(TextStyle.TextRole.Menu)), TextAlignment.BottomCenter);
        }
    }
}
