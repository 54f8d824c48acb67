/*
 * Drives the star map, and jumps made from it, through a GameDriver. Keys open the map, move its
 * view and open the info screen. The tests then read the selected system, the current sector and
 * the labels from the screens' private gui fields. SelectFirstSystem steers the view from the
 * ship's own system to the first system of its sector, so both jump tests share one target. In one
 * jump the ship has enough fuel; in the other it is left with 1 unit, so nothing may change.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Scenery;
using PewEngine.Ships;
using PewEngine.Universe;
using PewPew.Guis;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class StarmapTests
    {
        /// <summary>
        /// Opens the map and moves its view with the arrow keys onto system 0 of the start sector.
        /// </summary>
        private static StarSystem SelectFirstSystem(GameDriver game, Ship ship)
        {
            game.Press(Keys.M);
            StarmapScreen map = game.Screen<StarmapScreen>();
            // When the map opens, the selection starts at the ship's own system.
            Assert.Equal(ship.Location.System.Position, map.SelectedSystem.Position);
            StarSystem target = ship.Location.Sector.GetAllSystems().First();
            Vector2 offset = target.Position - ship.Location.System.Position;
            // Each axis is held for the offset divided by 4 and rounded, so an X offset of 40
            // gives 10 steps right and a zero offset gives 0. The assert below only passes if
            // those steps bring the view exactly onto the target.
            game.Hold(offset.X > 0 ? Keys.Right : Keys.Left, (int)Math.Round(Math.Abs(offset.X) / 4));
            game.Hold(offset.Y > 0 ? Keys.Down : Keys.Up, (int)Math.Round(Math.Abs(offset.Y) / 4));
            game.Step();
            Assert.Equal(target.Position, map.SelectedSystem.Position);
            return target;
        }

        [Fact]
        public void TheMapSelectsTheSystemNearestItsCentreAndIShowsIt()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                game.Press(Keys.M);
                game.Step();
                StarmapScreen map = game.Screen<StarmapScreen>();
                Label name = (Label)GameDriver.Field<StarmapGui>(map, "gui").VisibleControls.Single(label => label.Name == "SystemName");
                // For the start system, the name label shows the star name followed by " (F)".
                Assert.Equal(ship.Location.System.Star.Name + " (F)", name.Text);

                // Fifty held steps up move the view out of the start sector into the one above, y
                // 2081 to 2080, and the selection must follow into that sector.
                game.Hold(Keys.Up, 50);
                game.Step();
                Assert.Equal(new Point(1952, 2080), map.CurrentSector.Coordinates);
                Assert.Equal(map.CurrentSector, map.SelectedSystem.ParentSector);

                game.Press(Keys.I);
                StarSystemInfoScreen info = game.Screen<StarSystemInfoScreen>();
                StarSystemInfoGui gui = GameDriver.Field<StarSystemInfoGui>(info, "gui");
                Label figures = (Label)gui.VisibleControls.Single(label => label.Name == "PlanetInfo");
                Assert.StartsWith(map.SelectedSystem.Star.Name, figures.Text);
                Button icon = gui.VisibleControls.OfType<Button>().First(button => button.Tag is Planet);
                // Clicking a planet icon switches the info label from the star's figures to that
                // planet's.
                game.Click(icon.Position);
                Assert.StartsWith(((Planet)icon.Tag).DisplayName, figures.Text);

                game.Press(Keys.Escape);
                Assert.Null(game.Screen<StarSystemInfoScreen>());
                // Moving the camera by hand to (-1, -1) puts it in sector (-1, -1). The current
                // sector follows the camera's position, even below zero.
                map.Camera.LookAt(new Vector2(-1, -1));
                game.Step();
                Assert.Equal(new Point(-1, -1), map.CurrentSector.Coordinates);
                game.Press(Keys.Escape);
                Assert.Null(game.Screen<StarmapScreen>());
            }
        }

        [Fact]
        public void AJumpWithinRangeTakesTheShipToTheSelectedSystem()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                StarSystem target = SelectFirstSystem(game, ship);
                float fuel = ship.FuelCapacityAvailable;
                game.Press(Keys.J);
                Assert.Null(game.Screen<StarmapScreen>());
                // Waits up to 120 steps for the ship's system index to reach the target's.
                game.StepUntil(() => ship.Location.System.Index == target.Index, 120);
                Assert.Equal(target.Star.Name, ((StarSystemScene)Galaxy.Level.Scene).Star.Name);
                Assert.True(ship.FuelCapacityAvailable < fuel);
            }
        }

        [Fact]
        public void AJumpOutOfRangeChangesNothing()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                // With one unit of fuel the target is out of range. After J and 120 steps, the
                // ship's system, the scene and the fuel must all be as they were.
                ship.FuelCapacityAvailable = 1;
                StarSystem start = ship.Location.System;
                SelectFirstSystem(game, ship);
                game.Press(Keys.J);
                game.Step(120);
                Assert.Same(start, ship.Location.System);
                Assert.Equal(start.Star.Name, ((StarSystemScene)Galaxy.Level.Scene).Star.Name);
                Assert.Equal(1, ship.FuelCapacityAvailable);
            }
        }
    }
}
