/*
 * Draws text in a small set of font roles, each with its own default colour, shadow and border,
 * and measures text for layout. Initialize creates the role table and LoadFonts fills it, and both
 * must run before any other member, because the other members look the role up directly.
 * DrawWrappedText draws plain or wrapped text. DrawMarkupText first lifts bracketed key names and
 * marked gamepad button names out of the string, then draws the rest piece by piece with key caps
 * and icons in between. Both align the full size and draw through DrawStyledString.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Arcade
{
    public static class TextRenderer
    {
        private static Dictionary<TextStyle.TextRole, TextStyle> font;

        /// <summary>
        /// Marks the start of a gamepad button name in markup text, as in "Hold °A to jump".
        /// </summary>
        public static readonly char buttonChar = '°';
        /// <summary>
        /// A key name sits between these two characters, as in "Press [E]".
        /// </summary>
        public static readonly char keyOpenChar = '[';
        public static readonly char keyCloseChar = ']';

        public static void Initialize()
        {
            font = new Dictionary<TextStyle.TextRole, TextStyle>();
        }

        public static void LoadFonts()
        {
            // Icons are loaded here so that IconSize is ready when markup segments measure
            // themselves.
            InputManager.Icons.Load();
            RegisterFont(TextStyle.TextRole.HUDText, ContentLoader.Load<SpriteFont>("Fonts/HUDText", true));
            SetDefaultColor(TextStyle.TextRole.HUDText, Palette.Pink);
            RegisterFont(TextStyle.TextRole.HUDValue, ContentLoader.Load<SpriteFont>("Fonts/HUDValue", true));
            SetDefaultColor(TextStyle.TextRole.HUDValue, Palette.White);
            RegisterFont(TextStyle.TextRole.MenuBig, ContentLoader.Load<SpriteFont>("Fonts/MenuBig", true));
            SetDefaultColor(TextStyle.TextRole.MenuBig, Palette.Black);
            RegisterFont(TextStyle.TextRole.Menu, ContentLoader.Load<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextStyle.TextRole.Menu, Palette.White);
        }

        private static void RegisterFont(TextStyle.TextRole role, SpriteFont spriteFont)
        {
            // Registering the same role again replaces its style and drops any defaults set on it
            // before.
            font[role] = new TextStyle(spriteFont);
        }

        public static int MeasureText(TextStyle.TextRole role, string text)
        {
            return font[role].MeasureWidth(text);
        }

        public static int GetFontHeight(TextStyle.TextRole role)
        {
            return font[role].LineHeight;
        }

        public static void SetDefaultColor(TextStyle.TextRole role, Color color)
        {
            // The Dictionary indexer throws KeyNotFoundException for a role that was never
            // registered, and the same holds for every setter and measuring method here.
            font[role].defaultColor = color;
        }

        public static void SetDefaultBorder(TextStyle.TextRole role, Color color, bool enabled = true)
        {
            font[role].defaultBorderColor = color;
            font[role].defaultBorder = enabled;
        }

        /// <summary>
        /// Called with only a role, this turns the border off.
        /// </summary>
        public static void SetBorderEnabled(TextStyle.TextRole role, bool enabled = false)
        {
            font[role].defaultBorder = enabled;
        }

        /// <summary>
        /// The offset is the number of one-pixel shadow copies that DrawStyledString draws, each
        /// one a further step down and to the right.
        /// </summary>
        public static void SetDefaultShadow(TextStyle.TextRole role, Color color, int offset = 1)
        {
            font[role].defaultShadowColor = color;
            TextRenderer.SetShadowOffset(role, offset);
        }

        public static void SetShadowOffset(TextStyle.TextRole role, int offset = 1)
        {
            font[role].defaultShadow = offset;
        }

        public static void SetSpacing(TextStyle.TextRole role, int spacing)
        {
            // Changes the SpriteFont itself, so every later measurement and draw for this role
            // uses the new spacing.
            font[role].Font.Spacing = (spacing);
        }

        /// <summary>
        /// Wraps greedily: a word joins the current line unless the line plus that word measures
        /// wider than maxWidth, in which case the line is ended first. Words are split on single
        /// spaces, so each line keeps a trailing space. A word wider than maxWidth still gets a
        /// line of its own and is never broken.
        /// </summary>
        private static void WrapText(TextStyle.TextRole role, ref string text, int maxWidth)
        {
            string line = "";
            string[] words = text.Split(new char[] {' '});
            text = "";
            foreach (string word in words)
            {
                // The measurement leaves out the space that will follow the word, so that space is
                // not counted against the width.
                if (TextRenderer.font[role].Font.MeasureString(line + word).X > maxWidth)
                {
                    text = text + line + "\n";
                    line = "";
                }
                line = line + word + " ";
            }
            text = text + line;
        }

        private static void ApplyDefaults(TextStyle.TextRole role, ref Color? color, ref int? shadow, ref Color? shadowColor, ref bool? border, ref Color? borderColor)
        {
            // Only null arguments take the role's default, so an explicit value such as shadow 0
            // overrides a default shadow.
            color = color ?? TextRenderer.font[role].defaultColor;
            shadow = shadow ?? TextRenderer.font[role].defaultShadow;
            border = border ?? TextRenderer.font[role].defaultBorder;
            shadowColor = shadowColor ?? TextRenderer.font[role].defaultShadowColor;
            borderColor = borderColor ?? TextRenderer.font[role].defaultBorderColor;
        }

        private static void Align(ref Vector2 position, Vector2 size, TextAlignment alignment, int shadow)
        {
            // The shadow extends the drawn block right and down by its offset, so it is counted in
            // the size being aligned.
            size.X += shadow;
            size.Y += shadow;
            Vector2 offset = Vector2.Zero;
            switch (alignment)
            {
                case TextAlignment.TopCenter:
                case TextAlignment.MiddleCenter:
                case TextAlignment.BottomCenter:
                    // These switches and the checks below only pull the point left or up; left and
                    // top alignments keep an offset of zero. For example, 41 by 12 text with
                    // shadow 1, MiddleCenter at (100, 50), gives a size of 42 by 13, an offset of
                    // (-21, -6.5) and a point of (79, 43.5).
                    offset.X = -size.X / 2f;
                    break;
            }
            switch (alignment)
            {
                case TextAlignment.TopRight:
                case TextAlignment.MiddleRight:
                case TextAlignment.BottomRight:
                    offset.X = -size.X;
                    break;
            }
            if (alignment == TextAlignment.MiddleLeft || alignment == TextAlignment.MiddleCenter || alignment == TextAlignment.MiddleRight)
            {
                offset.Y = -size.Y / 2f;
            }
            if (alignment == TextAlignment.BottomLeft || alignment == TextAlignment.BottomCenter || alignment == TextAlignment.BottomRight)
            {
                offset.Y = -size.Y;
            }
            // Converting through Point truncates to whole pixels, so (79, 43.5) becomes (79, 43).
            position = (position + offset).ToPoint().ToVector2();
        }

        private static void DrawStyledString(SpriteBatch spriteBatch, TextStyle.TextRole role, string text, Vector2 position, Color color, int shadow, Color shadowColor, bool border, Color borderColor)
        {
            // A shadow of 2 draws copies at (1,1) and (2,2); zero or a negative value draws none.
            for (int step = 0; step < shadow; step++)
            {
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(step + 1, step + 1), shadowColor);
            }
            // The border is the text drawn at all eight one-pixel neighbours.
            if (border)
            {
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(-1f, -1f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(1f, -1f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(-1f, 1f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(1f, 1f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(0f, -1f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(1f, 0f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(-1f, 0f), borderColor);
                spriteBatch.DrawString(TextRenderer.font[role].Font, text, position + new Vector2(0f, 1f), borderColor);
            }
            // The main text is drawn last so it sits on top of the shadow and the border.
            spriteBatch.DrawString(TextRenderer.font[role].Font, text, position, color);
        }

        public static void DrawWrappedText(this SpriteBatch spriteBatch, TextStyle.TextRole role, object text, Vector2 position, TextAlignment alignment = TextAlignment.TopLeft, Color? color = default, Color? shadowColor = default, int? shadow = default, Color? borderColor = default, bool? border = default, int maxWidth = 0)
        {
            // Button markers are removed, so markup such as °A prints as the plain name A here.
            string content = text.ToString().Replace(TextRenderer.buttonChar.ToString(), "");
            if (maxWidth > 0)
            {
                TextRenderer.WrapText(role, ref content, maxWidth);
            }
            TextRenderer.ApplyDefaults(role, ref color, ref shadow, ref shadowColor, ref border, ref borderColor);
            TextRenderer.Align(ref position, TextRenderer.font[role].Font.MeasureString(content), alignment, shadow.Value);
            if (content.Contains("\n"))
            {
                // Only right-aligned multi-line text needs placement line by line; for other
                // alignments SpriteFont draws the whole block in one call, with every line
                // starting at the same left edge.
                if (alignment == TextAlignment.BottomRight || alignment == TextAlignment.MiddleRight || alignment == TextAlignment.TopRight)
                {
                    Vector2 size = TextRenderer.font[role].Font.MeasureString(content);
                    // Moves the point to the block's right edge. Each line is then drawn back from
                    // it by its own width, and the next line starts lower by the block height
                    // divided by the line count.
                    position = (position + new Vector2(size.X, 0f)).ToPoint().ToVector2();
                    string[] lines = content.Split(new char[] {'\n'});
                    foreach (string line in lines)
                    {
                        TextRenderer.DrawStyledString(spriteBatch, role, line, position - new Vector2(TextRenderer.font[role].Font.MeasureString(line).X, 0f), color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
                        position.Y += size.Y / lines.Length;
                    }
                    return;
                }
            }
            TextRenderer.DrawStyledString(spriteBatch, role, content, position, color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
        }

        public static void DrawMarkupText(this SpriteBatch spriteBatch, TextStyle.TextRole role, object text, Vector2 position, TextAlignment alignment = TextAlignment.TopLeft, Color? color = default, Color? shadowColor = default, int? shadow = default, Color? borderColor = default, bool? border = default)
        {
            string content = text.ToString();
            // Markup is handled on single lines only. Text with a newline is drawn plainly, with
            // button markers removed and brackets left visible.
            if (content.Contains("\n"))
            {
                TextRenderer.DrawWrappedText(spriteBatch, role, text, position, alignment, color, shadowColor, shadow, borderColor, border, 0);
                return;
            }

            List<TextSegment<string>> keys = new List<TextSegment<string>>();
            // Each bracketed key is cut out and marked with a placeholder, which later turns back
            // into a lone open bracket, so "Press [E] now" becomes "Press [ now" with one key
            // segment. The placeholder stops the loop from finding the same bracket again, and it
            // means input text must not contain ¤.
            while (content.IndexOf(keyOpenChar) > -1 && content.IndexOf(keyCloseChar, content.IndexOf(keyOpenChar)) > -1)
            {
                int start = content.IndexOf(keyOpenChar);
                int length = content.IndexOf(keyCloseChar, start) - start + 1;
                string key = content.Substring(start + 1, length - 2);
                // Any key name containing "mouse" becomes a mouse icon; every other key name is
                // drawn as a key cap.
                if (key.Contains("mouse"))
                {
                    keys.Add(new MouseSegment(key));
                }
                else
                {
                    keys.Add(new KeySegment(key, role));
                }
                content = content.Substring(0, start) + "¤" + content.Substring(start + length);
            }
            content = content.Replace('¤', keyOpenChar);

            List<ButtonSegment> buttons = new List<ButtonSegment>();
            while (content.IndexOf(buttonChar) > -1)
            {
                int start = content.IndexOf(buttonChar);
                // A button name runs from the marker to the next space. If another marker comes
                // first, the name stops there instead, so "°A°B go" yields A and then B. If
                // neither follows, the name runs to the end of the text.
                int length = content.Substring(start).IndexOf(" ");
                bool markerInWord = length < 0
                    ? content.Substring(start + 1).Contains(buttonChar.ToString())
                    : content.Substring(start + 1, length).Contains(buttonChar.ToString());
                if (markerInWord)
                {
                    length = content.Substring(start + 1).IndexOf(buttonChar) + 1;
                }
                if (length < 0)
                {
                    buttons.Add(new ButtonSegment(content.Substring(start + 1)));
                    // With no space after the name, the marker ends the text and everything after
                    // it leaves content.
                    content = content.Substring(0, start) + "¤";
                }
                else
                {
                    buttons.Add(new ButtonSegment(content.Substring(start + 1, length - 1)));
                    // Keeps the space that ended the name, so "Hold °A to jump" becomes "Hold ¤ to
                    // jump" and then "Hold ° to jump".
                    content = content.Substring(0, start) + "¤" + content.Substring(start + length);
                }
            }
            content = content.Replace('¤', buttonChar);

            TextRenderer.ApplyDefaults(role, ref color, ref shadow, ref shadowColor, ref border, ref borderColor);
            // Measures the text with both kinds of marker removed, then adds each segment's width,
            // so the alignment allows for the icons and key caps.
            Vector2 size = TextRenderer.font[role].Font.MeasureString(content.Replace(keyOpenChar.ToString(), "").Replace(buttonChar.ToString(), ""));
            foreach (TextSegment<string> key in keys)
            {
                size.X += key.Width;
            }
            foreach (ButtonSegment button in buttons)
            {
                size.X += button.Width;
            }
            TextRenderer.Align(ref position, size, alignment, shadow.Value);

            int keyIndex = 0;
            int buttonIndex = 0;
            int offset = 0;
            // The button markers and open brackets split the text into pieces. The next key is
            // drawn after every piece except the last in its part, and the next button after every
            // part except the last. offset carries the running x position through each segment's
            // Draw.
            foreach (string part in content.Split(new char[] {buttonChar}))
            {
                string[] pieces = part.Split(new char[] {keyOpenChar});
                // Index one past this part's keys: a part with three pieces holds two keys.
                int lastKey = keyIndex + pieces.Length - 1;
                foreach (string piece in pieces)
                {
                    TextRenderer.DrawStyledString(spriteBatch, role, piece, position + new Vector2(offset, 0f), color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
                    offset += (int)TextRenderer.font[role].Font.MeasureString(piece).X;
                    if (keyIndex < lastKey)
                    {
                        keys[keyIndex].Draw(spriteBatch, position, ref offset);
                        keyIndex++;
                    }
                }
                if (buttonIndex < buttons.Count)
                {
                    buttons[buttonIndex].Draw(spriteBatch, position, ref offset);
                    buttonIndex++;
                }
            }
        }

        /// <summary>
        /// Base for the inline items of markup text. Each subclass sets Width in its constructor
        /// for measuring and moves offset forward by what it draws; the base Draw draws nothing.
        /// </summary>
        private abstract class TextSegment<T>
        {
            protected T name;

            private int width;

            public int Width
            {
                get
                {
                    return this.width;
                }
                protected set
                {
                    this.width = value;
                }
            }

            public virtual void Draw(SpriteBatch spriteBatch, Vector2 position, ref int offset)
            {
            }
        }

        private class ButtonSegment : TextSegment<GamepadButton>
        {
            public ButtonSegment(string buttonName)
            {
                // If the name does not parse, TryParse leaves the enum's zero value, and the icon
                // for that value is drawn.
                Enum.TryParse<GamepadButton>(buttonName, out this.name);
                this.Width = InputManager.Icons.IconSize;
            }

            public override void Draw(SpriteBatch spriteBatch, Vector2 position, ref int offset)
            {
                SpriteExtensions.DrawTexture(spriteBatch, InputManager.Icons.GetButtonIcon(this.name), position + new Vector2(offset, 0f), SpriteEffects.None, null, null, 1f, 0f);
                offset = offset + this.Width;
            }
        }

        private class MouseSegment : TextSegment<string>
        {
            /// <summary>
            /// Keeps the raw name, which becomes a mouse button only at draw time.
            /// </summary>
            public MouseSegment(string buttonName)
            {
                this.name = buttonName;
                this.Width = InputManager.Icons.IconSize;
            }

            public override void Draw(SpriteBatch spriteBatch, Vector2 position, ref int offset)
            {
                SpriteExtensions.DrawTexture(spriteBatch, InputManager.Icons.GetIcon(InputManager.Mouse.ParseButton(this.name)), position + new Vector2(offset, 0f), SpriteEffects.None, null, null, 1f, 0f);
                offset = offset + this.Width;
            }
        }

        private class KeySegment : TextSegment<string>
        {
            private TextStyle.TextRole role;
            private float scale;
            private int stringOffset;

            /// <summary>
            /// A key cap is half an icon of background, then a frame stretched to fit the key name,
            /// then half an icon of separator.
            /// </summary>
            public KeySegment(string keyName, TextStyle.TextRole role)
            {
                this.name = keyName;
                this.role = role;
                this.Width = (int)TextRenderer.font[role].Font.MeasureString(keyName).X;
                // The scale is the key name's width measured in icon widths; the frame is
                // stretched by it.
                this.scale = (float)this.Width / InputManager.Icons.IconSize;
                this.stringOffset = 0;
                // A name narrower than half an icon gets a frame half an icon wide, plus one pixel
                // for odd widths, with the text centred in it. With IconSize 20 and a name 7 wide:
                // scale 0.35, stringOffset 1, scale 0.55, stringOffset 1 + (int)1.5 = 2, and Width
                // round(20 × 1.55) = 31.
                if (this.scale < 0.5f)
                {
                    this.stringOffset = this.Width % 2 != 0 ? 1 : 0;
                    this.scale = 0.5f + (float)this.stringOffset / InputManager.Icons.IconSize;
                    this.stringOffset += (int)((InputManager.Icons.IconSize / 2f - this.Width) / 2f);
                }
                // Adds one icon width for the two half-icon end pieces around the frame.
                this.Width = (int)Math.Round(InputManager.Icons.IconSize * (this.scale + 1f));
            }

            public override void Draw(SpriteBatch spriteBatch, Vector2 position, ref int offset)
            {
                // position is a copy, so this shift only moves what this segment draws; the
                // caller's offset does not include it.
                position.X -= 16f;
                SpriteExtensions.DrawTexture(spriteBatch, InputManager.Icons.BackgroundIcon, position + new Vector2(offset - InputManager.Icons.IconSize / 2, 0f), SpriteEffects.None, null, null, 1f, 0f);
                offset = offset + InputManager.Icons.IconSize / 2;
                // The frame is scaled horizontally only, so it stays one icon tall.
                spriteBatch.Draw(InputManager.Icons.FrameIcon, position + new Vector2(offset, 0f), null, Color.White, 0f, Vector2.Zero, new Vector2(this.scale, 1f), SpriteEffects.None, 0f);
                // Key names are drawn in black at stringOffset and two pixels down, without the
                // role's shadow or border.
                spriteBatch.DrawString(TextRenderer.font[this.role].Font, this.name, position + new Vector2(offset + this.stringOffset, 2f), Color.Black, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 1f);
                // Moves past the stretched frame, rounded the same way as in the constructor.
                offset = offset + (int)Math.Round(this.scale * InputManager.Icons.IconSize);
                SpriteExtensions.DrawTexture(spriteBatch, InputManager.Icons.SeparatorIcon, position + new Vector2(offset, 0f), SpriteEffects.None, null, null, 1f, 0f);
                offset = offset + InputManager.Icons.IconSize / 2;
            }
        }
    }
}
