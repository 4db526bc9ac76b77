/*
 * Holds text, shape and animation drawing helpers. TextStyle wraps a SpriteFont with a measured
 * line height and default colours. ShapeDrawing draws lines, outlines, circles and fills by
 * stretching and tinting one white pixel texture, which LoadPixel must create before any of those
 * calls. SpriteSheet slices a texture into equal frames and steps through them at a fractional
 * speed. It keeps every sheet in a static list, so sheets built from the same file and grid reuse
 * one set of frame textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Arcade
{
    /*
     * TextStyle
     * Functions to handle bitmap fonts
     * 
     */
    public class TextStyle
    {
        //Variables
        private Microsoft.Xna.Framework.Graphics.SpriteFont font;
        private int height;

        public Color defaultColor;
        public Color defaultShadowColor;
        public Color defaultBorderColor;
        public int defaultShadow;
        public bool defaultBorder;

        //Properties
        public Microsoft.Xna.Framework.Graphics.SpriteFont Font { get => font; private set => font = value; }
        public int LineHeight { get => height; private set => height = value; }

        //Methods
        public TextStyle(Microsoft.Xna.Framework.Graphics.SpriteFont font)
        {
            Font = font;
            // The line height is the measured height of "0", truncated to whole pixels.
            LineHeight = (int)font.MeasureString("0").Y;

            defaultColor = Color.White;
            defaultShadowColor = Color.Black;
            defaultBorderColor = Color.Black;
            defaultShadow = 0;
            defaultBorder = false;
        }

        public int MeasureWidth(String text)
        {
            // TextRenderer.buttonChar is measured as if it were a space.
            return (int)Font.MeasureString(text.Replace(TextRenderer.buttonChar, ' ')).X;
        }

        /// <summary>
        /// TextRenderer.DrawWrappedText takes one of these roles; HudPanel uses HUDText for labels
        /// and HUDValue for values.
        /// </summary>
        public enum TextRole
        {
            Menu,
            MenuBig,
            HUDText,
            HUDValue
        }
    }

    /*
     * 
     *              Custom SpriteBatch Draw Functions
     * 
     */
    public static class ShapeDrawing //  Extended SpriteBatch
    {
        //Lines
        private static Dictionary<string, List<Vector2>> circleCache;
        private static Texture2D pixel;

        /// <summary>
        /// Resets the circle cache and builds the 1x1 white texture that every drawing method below
        /// stretches. It reads MainGame.GraphicsManager, so the graphics device must already exist.
        /// </summary>
        public  static void LoadPixel()
        {
            circleCache = new Dictionary<string, List<Vector2>>();

            pixel = new Texture2D(MainGame.GraphicsManager.GraphicsDevice, 1, 1);
            pixel.SetData<Color>(new Color[] { Color.White });
        }

        public static void DrawLine(this SpriteBatch spriteBatch, float x1, float y1, float x2, float y2, Color color, int width = 1)
        {
            spriteBatch.DrawLine(new Vector2(x1, y1), new Vector2(x2, y2), color, width);
        }

        public static void DrawLine(this SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, Color color, int width = 1)
        {
            // The length is the distance between the points and the angle comes from Atan2: (0, 0)
            // to (3, 4) gives length 5 at about 0.93 radians.
            spriteBatch.DrawLineAngle(point1, Vector2.Distance(point1, point2), (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X), color, width);

        }

        public static void DrawLineAngle(this SpriteBatch spriteBatch, Vector2 point, float length, float angle, Color color, int width = 1)
        {
            // The pixel is scaled to length by width and rotated about its top-left corner, so the
            // thickness lies on one side of the line rather than centred on it.
            spriteBatch.Draw(pixel, point, null, color, angle, Vector2.Zero, new Vector2(length, width), SpriteEffects.None, 0);
        }

        public static void DrawPolyline(this SpriteBatch spriteBatch, Vector2 position, List<Vector2> points, Color color, int width = 1)
        {
            // Fewer than two points draw nothing; n points draw n - 1 segments, each offset by
            // position.
            if (points.Count < 2)
                return;

            for (int i = 1; i < points.Count; i++)
            {
                spriteBatch.DrawLine(position + points[i - 1], position + points[i], color, width);
            }
        }

        public static void DrawRectangleOutline(this SpriteBatch spriteBatch, Rectangle rectangle, Color color, int width = 1)
        {
            // Integer division makes this shift zero for width 1; width 2 moves the rectangle one
            // pixel right and one pixel up.
            rectangle.Location += new Point(width / 2, -width / 2); //Bug Fix

            spriteBatch.DrawLine(new Vector2(rectangle.X, rectangle.Y), new Vector2(rectangle.Right, rectangle.Y), color, width);
            spriteBatch.DrawLine(new Vector2(rectangle.X + 1, rectangle.Y), new Vector2(rectangle.X + 1, rectangle.Bottom + width - 1), color, width);
            spriteBatch.DrawLine(new Vector2(rectangle.X, rectangle.Bottom - 1), new Vector2(rectangle.Right, rectangle.Bottom - 1), color, width);
            spriteBatch.DrawLine(new Vector2(rectangle.Right, rectangle.Y), new Vector2(rectangle.Right, rectangle.Bottom + width - 1), color, width);
        }

        public static void DrawBox(this SpriteBatch spriteBatch, Vector2 point, Vector2 size, Color color, int width = 1)
        {
            spriteBatch.DrawRectangleOutline(new Rectangle((int)point.X, (int)point.Y, (int)size.X, (int)size.Y), color, width);
        }

        /// <summary>
        /// Results are cached under the radius and side count as text, such as "10x8". The cached
        /// list itself is returned, so changing it alters later circles of that size.
        /// </summary>
        private static List<Vector2> GetCirclePoints(double radius, int sides)
        {
            string key = radius.ToString() + "x" + sides.ToString();

            if (circleCache.ContainsKey(key))
                return circleCache[key];

            List<Vector2> points = new List<Vector2>();
            double step = MathHelper.TwoPi / sides;
            for (double theta = 0.0; theta < MathHelper.TwoPi; theta += step)
            {
                points.Add(new Vector2((float)(radius * Math.Cos(theta)), (float)(radius * Math.Sin(theta))));
            }
            // The first point is appended again so the polyline closes the ring.
            points.Add(new Vector2((float)(radius * Math.Cos(0)), (float)(radius * Math.Sin(0))));

            circleCache.Add(key, points);

            return points;
        }

        public static void DrawCircle(this SpriteBatch spriteBatch, Vector2 point, float radius, int sides, Color color, int width = 1)
        {
            // width / 2 is integer division: width 3 enlarges the radius by 1, while width 1
            // leaves it unchanged.
            spriteBatch.DrawPolyline(point, GetCirclePoints(radius + width / 2, sides), color, width);
        }

        public static void DrawCircle(this SpriteBatch spriteBatch, float x, float y, float radius, int sides, Color color, int width = 1)
        {
            spriteBatch.DrawPolyline(new Vector2(x, y), GetCirclePoints(radius + width / 2, sides), color, width);
        }

        public static void FillRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            spriteBatch.Draw(pixel, rectangle, color);
        }

        public static void FillRectangle(this SpriteBatch spriteBatch, Rectangle rectangle, Color color, float rotation)
        {
            // Rotation turns the rectangle about its top-left corner.
            spriteBatch.Draw(pixel, rectangle, null, color, rotation, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// point2 is the scale of the pixel, not an end point: (4, 2) draws a 4 by 2 rectangle at
        /// point1.
        /// </summary>
        public static void DrawLineScaled(this SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, Color color, float rotation = 0)
        {
            spriteBatch.Draw(pixel, point1, null, color, rotation, Vector2.Zero, point2, SpriteEffects.None, 0);

        }

        /// <summary>
        /// x2 and y2 become that scale as well; a call whose last argument is an int binds to the
        /// width overload instead.
        /// </summary>
        public static void DrawLine(this SpriteBatch spriteBatch, float x1, float y1, float x2, float y2, Color color, float rotation = 0)
        {
            spriteBatch.DrawLineScaled(new Vector2(x1, y1), new Vector2(x2, y2), color, rotation);
        }
    }

    /*
     * SpriteSheet
     * 
     * Loads an image and slices into pieces that can be shown step by step
     * 
     */
    public class SpriteSheet
    {
        private Texture2D[] frames;
        private int totalFrames;

        public int Width => frames[0].Width;
        public int Height => frames[0].Height;
        /// <summary>
        /// FrameIndex truncates the fractional position, so 2.5 reads as frame 2.
        /// </summary>
        public int FrameIndex => (int)_currentFrame;

        private float _currentFrame;
        private float _speed;

        public Texture2D GetFrame(int index)
        {
            // A negative index gives null; an index at or past the frame count throws from the
            // array.
            if (index <= -1)
                return null;

            return frames[index];
        }

        public Texture2D GetCurrentTexture()
        {
            return frames[(int)_currentFrame];
        }

        private string _signature;

        /// <summary>
        /// Frames are reused from any registered sheet with the same file, columns and rows
        /// signature. Otherwise the texture's pixels are copied into one new texture per frame, row
        /// by row. Every new sheet is registered, including those that share frames.
        /// </summary>
        public SpriteSheet(string fileName, int columns, int rows, float speed = 1f)
        {
            _speed = speed;
            _currentFrame = 0;
            totalFrames = columns * rows;

            _signature = fileName + ":" + columns.ToString() + ":" + rows.ToString();

            foreach (SpriteSheet sheet in sheets)
            {
                if (sheet._signature == _signature)
                {
                    frames = sheet.frames;
                    break;
                }
            }

            if (frames == null)
            {
                Texture2D tempTexture = ContentLoader.Load<Texture2D>(fileName, false);

                // Frame size uses integer division, so pixels beyond columns * width or rows *
                // height are left out: a 100-wide texture in 3 columns gives 33-pixel frames.
                int width = tempTexture.Width / columns;
                int height = tempTexture.Height / rows;

                frames = new Texture2D[totalFrames];
                Color[] tempColor = new Color[tempTexture.Width * tempTexture.Height];
                tempTexture.GetData(tempColor);

                for (int y = 0; y < rows; y++)
                {
                    for (int x = 0; x < columns; x++)
                    {
                        if (y * columns + x == totalFrames)
                            return;

                        frames[y * columns + x] = new Texture2D(tempTexture.GraphicsDevice, width, height);

                        Color[] array = new Color[width * height];

                        for (int j = 0; j < height; j++)
                        {
                            for (int i = 0; i < width; i++)
                            {
                                // The source index is the pixel's row in the full texture times
                                // its width, plus its column. For a 64x32 texture cut into 16x16
                                // frames, frame (1, 1) pixel (0, 0) reads 0 + 1*16*64 + 0 + 16 =
                                // 1040, which is row 16, column 16.
                                array[j * width + i] = tempColor[j * tempTexture.Width + y * height * tempTexture.Width + i + x * width];
                            }
                        }

                        frames[y * columns + x].SetData(array);
                    }
                }
            }

            sheets.Add(this);
        }

        /// <summary>
        /// Removing a sheet stops later sheets from finding it for reuse and keeps DisposeAll from
        /// reaching its frames through this entry.
        /// </summary>
        public void Unregister()
        {
            sheets.Remove(this);
        }

        /// <summary>
        /// Disposes the frames of every registered sheet and empties the list; any sheet still
        /// holding one of those arrays keeps references to disposed textures.
        /// </summary>
        public static void DisposeAll()
        {
            foreach (SpriteSheet sheet in sheets)
            {
                foreach (Texture2D texture in sheet.frames)
                    texture?.Dispose();
            }

            sheets.Clear();
        }

        private static List<SpriteSheet> sheets = new List<SpriteSheet>();

        public void Advance()
        {
            // With 4 frames and speed 1.5, the position runs 0, 1.5, 3, then 4.5 wraps to 0, so
            // any overshoot is dropped rather than carried over.
            _currentFrame += _speed;

            if (_currentFrame >= totalFrames)
                _currentFrame = 0;
        }

        /// <summary>
        /// This is true at construction and right after each wrap, since the wrap sets the position
        /// to exactly 0.
        /// </summary>
        public bool IsAtFirstFrame => _currentFrame == 0;
    }
}
