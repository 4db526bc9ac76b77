/*
 * Fixed interface colours, plus two lookups that pick a colour from a numeric index or from a
 * toggle state.
 */
using Microsoft.Xna.Framework;

namespace Arcade
{
    internal static class Palette
    {
        public static readonly Color PinkBG = new Color(217, 82, 129);
        /// <summary>
        /// Despite its name, this is a light grey of 198 in every channel, not pure white.
        /// </summary>
        public static readonly Color White = new Color(198, 198, 198);
        public static readonly Color Pink = new Color(227, 154, 198);
        public static readonly Color PinkWhite = new Color(241, 207, 220);
        public static readonly Color Black = new Color(24, 12, 43);
        public static readonly Color Purple = new Color(121, 85, 163);
        public static readonly Color Line = new Color(199, 149, 213);

        public static readonly Color ButtonInactive = new Color(61, 30, 96);
        public static readonly Color ButtonActive = new Color(54, 4, 28);
        public static readonly Color ButtonPress = new Color(244, 215, 227);

        /// <summary>
        /// Only indices 1 to 3 have their own colours; 0, negative numbers and anything above 3 all
        /// fall back to black.
        /// </summary>
        public static Color GetIndexedColor(int index)
        {
            switch (index)
            {
                case 1:
                    return new Color(68, 84, 49);

                case 2:
                    return new Color(136, 134, 50);

                case 3:
                    return new Color(34, 36, 36);
            }
            return Color.Black;
        }

        /// <summary>
        /// Active toggles use Pink and inactive ones use the grey White.
        /// </summary>
        public static Color GetToggleColor(bool active)
        {
            if (active)
            {
                return Pink;
            }
            return White;
        }
    }
}
