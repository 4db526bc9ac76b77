/*
 * Value type holding a player's level, score, bonus, multiplier, lives and which side the next
 * girl appears on. The constructor sets bonus to a fixed starting value instead of taking it as a
 * parameter, and nextGirlIsLeft defaults to true.
 */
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

        public PlayerState(int level, int score, int multiplier, int life, bool nextGirlIsLeft = true)
        {
            this.level = level;
            this.score = score;
            this.multiplier = multiplier;
            this.life = life;
            this.bonus = 11920;

            this.nextGirlIsLeft = nextGirlIsLeft;
        }
    }
}
