using System.Collections.Generic;
using Arcade;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class Rock:Streak
    {
        /// <summary>
        /// The start point goes both to the base and to AngledMotion, which also takes the
        /// target point.
        /// </summary>
        public Rock(Vector2 start, Vector2 target):base(start, 4, true, new List<Color>(){new Color(217, 211, 120), new Color(185, 181, 92), new Color(88, 45, 0), new Color(189, 117, 17), new Color(23, 15, 0)}, new AngledMotion(start, target, 4))
        {
        }
    }
}
