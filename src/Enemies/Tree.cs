/*
 * Streak enemy with a brown palette and a VerticalMotion. It passes false as its third base
 * argument, where the other Streak enemies pass true.
 */
using System.Collections.Generic;
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class Tree:Streak
    {
        public Tree(Vector2 start):base(start, 14, false, new List<Color>(){new Color(206, 143, 62),  new Color(184, 121, 49), new Color(163, 111, 47), new Color(142, 101, 46), new Color(132, 89, 37)}, new VerticalMotion(true, 7))
        {
        }
    }
}
