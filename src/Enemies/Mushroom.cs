/*
 * Streak enemy with a purple palette and a horizontal motion whose direction comes from right; the
 * other arguments are fixed.
 */
using System.Collections.Generic;
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class Mushroom:Streak
    {
        public Mushroom(Vector2 start, bool right) : base(start, 14, true, new List<Color>(){new Color(74, 57, 132), new Color(122, 92, 172), new Color(154, 96, 182), new Color(116, 79, 181), new Color(97, 63, 162)}, new HorizontalMotion(right, 4))
        {
        }
    }
}
