namespace Arcade
{
    public struct PlayerState
    {
        public int level;
        public int score;
        public int bonus;
        public int multiplier;
        public int life;
        public bool nextGirlIsLeft;

        /// <summary>
        /// Arguments are level, score, multiplier and lives; bonus always starts at 11920.
        /// </summary>
        public PlayerState(int ai, int @as, int by, int @do, bool @if = true)
        {
            level = ai;
            score = @as;
            multiplier = by;
            life = @do;
            this.bonus = 11920;

            this.nextGirlIsLeft = @if;
        }
    }
}
