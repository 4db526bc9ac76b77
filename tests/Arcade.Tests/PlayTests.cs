using System.Collections.Generic;
using System.Linq;
using Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Arcade.Tests
{
    public class PlayTests
    {
        private static List<Actor> Entities(GameScreen stage) => (List<Actor>)Host.Field(stage, "entities");

        private static PlayerState Stats(GameScreen stage) => (PlayerState)Host.Field(stage, "stats");

        [Fact]
        public void AStageLoadsItsLevelFileAndTheLeaderMovesAndSprays()
        {
            GameScreen stage = Host.Stage(1);
            Assert.True(Host.Get(() => ((LevelTileMap)Host.Field(stage, "background")).Scrolling));
            Host.Frames(12);
            float x = Host.Get(() => stage.Leader.GetWorldPosition().X);
            Host.Press(Keys.Left, 6);
            Assert.True(Host.Get(() => stage.Leader.GetWorldPosition().X) < x - 10);

            Host.Do(() => Entities(stage).Clear());
            Host.Press(Keys.Space);
            Assert.Single(Host.Get(() => Entities(stage).OfType<BlossomSpray>().ToList()));
            Host.Press(Keys.Space);
            Assert.Single(Host.Get(() => Entities(stage).OfType<BlossomSpray>().ToList()));
        }
    }
}
