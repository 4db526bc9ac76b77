/*
 * Base for character shots: a vertical 23-pixel streak centred on the start point and moving up 16
 * pixels per tick.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Enemies {
    abstract class SprayBase : Arcade.Streak
    {
        public SprayBase(Vector2 start, List<Color> palette) : base(start, 23, false, palette, new VerticalMotion(false, 16))
        {
        }
    }
}
