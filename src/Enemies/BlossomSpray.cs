/*
 * A player shot with a five-colour palette. SprayBase makes it a 23-pixel vertical streak moving
 * up 16 pixels per tick.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Enemies {
    class BlossomSpray : SprayBase
    {
        public BlossomSpray(Vector2 start) : base(start, new List<Color>
        {
            new Color(214, 151, 138),
            new Color(177, 141, 121),
            new Color(138, 95, 80),
            new Color(122, 49, 35),
            new Color(94, 33, 18)
        })
        {
        }
    }
}
