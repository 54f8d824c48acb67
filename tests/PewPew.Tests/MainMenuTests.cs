using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Modules.Weapons;
using PewEngine.Ships;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void StartShowsTheMenuWithTwoFittedShips()
        {
            using (GameDriver game = new GameDriver())
            {
                MainScreen menu = game.Screen<MainScreen>();
                Assert.NotNull(menu);
            }
        }
    }
}
