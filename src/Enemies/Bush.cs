/*
 * Enemy that is a SprayBase with a fixed five-colour green palette; all of its behaviour comes
 * from the base.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Enemies
{
    class Bush:SprayBase
    {
        public Bush(Vector2 start):base(start, new List<Color>(){new Color(192, 210, 129),new Color(172, 179, 98),new Color(117, 143, 60),new Color(73, 98, 20),new Color(58, 79, 0)})
        {
        }
    }
}
