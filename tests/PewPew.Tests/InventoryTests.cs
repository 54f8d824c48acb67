/*
 * Opens the inventory during a Banshee game and reads the plain labels of its gui field through
 * GameDriver.Field. It checks the weapon list, the ammo counts, the ship's figures and the
 * software section, and that the gameplay screen underneath is marked covered while the inventory
 * is open and uncovered once Escape closes it.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using PewPew.Guis;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class InventoryTests
    {
        [Fact]
        public void IShowsTheBansheesFitAndFiguresAndEscapeCloses()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartGame(Keys.D2);
                game.Press(Keys.I);
                InventoryScreen inventory = game.Screen<InventoryScreen>();
                Assert.True(game.Screen<GameplayScreen>().CoveredByOtherScreen);
                // Button derives from Label, so buttons are filtered out to leave only text
                // labels.
                Label[] labels = GameDriver.Field<InventoryGui>(inventory, "gui").VisibleControls.OfType<Label>().Where(label => !(label is Button)).ToArray();
                string weapons = labels.Single(label => label.Name == "Weapons and Shields label").Text;
                // The empty second entry and the trailing empty entry mean the text has a blank
                // line after the heading and ends with a newline.
                Assert.Equal(new[] { "Weapons", "", "Vulcan Mk I", "Standard Missile Rack", "Standard Missile Rack", "" }, weapons.Split(System.Environment.NewLine));
                // One ammo label per ammo weapon, in list order: the Vulcan's 200 rounds, then
                // each missile rack's 4.
                Assert.Equal(new[] { "200/200", "4/4", "4/4" }, labels.Where(label => label.Name.StartsWith("AmmoRemaining")).Select(label => label.Text));
                string ship = labels.Single(label => label.Name == "Ship label").Text;
                Assert.Contains("Max Power: 100", ship);
                Assert.Contains("Software", labels.Single(label => label.Name == "Software Label").Text);
                // Counts the non-empty lines and takes one off for the "Software" heading, so four
                // software entries are expected.
                Assert.Equal(4, labels.Single(label => label.Name == "Software Label").Text.Split(System.Environment.NewLine).Count(line => line.Length > 0) - 1);

                game.Press(Keys.Escape);
                Assert.Null(game.Screen<InventoryScreen>());
                Assert.False(game.Screen<GameplayScreen>().CoveredByOtherScreen);
            }
        }
    }
}
