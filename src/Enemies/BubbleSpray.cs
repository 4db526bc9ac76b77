/*
 * A follower shot with its own five-colour palette. SprayBase makes it a 23-pixel vertical streak
 * moving up 16 pixels per tick.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Enemies {
    class BubbleSpray : SprayBase
    {
        public BubbleSpray(Vector2 start) : base(start, new List<Color>
        {
            new Color(184, 201, 202),
            new Color(163, 176, 169),
            new Color(123, 148, 136),
            new Color(91, 114, 104),
            new Color(55, 60, 52)
        })
        {
        }
    }
}
