/*
 * Streak enemy with a grey-blue palette, moving by a SpreadMotion whose spread the caller gives;
 * the other arguments are fixed.
 */
using System.Collections.Generic;
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class Cloud:Streak
    {
        public Cloud(Vector2 start, int spread) : base(start, 4, true, new List<Color>(){new Color(70, 72, 108), new Color(90, 93, 120), new Color(106, 108, 139), new Color(114, 113, 143), new Color(85, 86, 117)}, new SpreadMotion(spread, 8))
        {
        }
    }
}
