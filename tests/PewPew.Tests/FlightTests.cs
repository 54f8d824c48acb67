/*
 * Drives a whole game through GameDriver and checks how the player ship flies: thrust and its
 * power cost, the dampener, the order in which damage hits shield and hull, and the path from
 * losing the hull back to the menu and into a new game. StartAlone is shared with ShipSystemTests,
 * so every test there begins the same way.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Modules.Equipment;
using PewEngine.Ships;
using PewPew.Guis;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class FlightTests
    {
        /// <summary>
        /// Starts a game in the chosen ship with no AI traffic and full power.
        /// </summary>
        internal static Ship StartAlone(GameDriver game, Keys choice)
        {
            game.StartGame(choice);
            // Pushes spawnCountdown as far as an int goes before any further stepping.
            game.Screen<GameplayScreen>().spawnCountdown = int.MaxValue;
            Ship ship = Galaxy.Level.PlayerShip;
            // Waits until PowerAvailable equals PowerMax, so a later drop below PowerMax can only
            // come from what the test itself does.
            game.StepUntil(() => ship.PowerAvailable == ship.PowerMax);
            return ship;
        }

        [Fact]
        public void HoldingUpThrustsForwardAndCostsPower()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = StartAlone(game, Keys.D2);
                float x = ship.Position.X;
                game.Hold(Keys.Up, 30);
                // Motion must lie purely along +X with Y exactly zero, so the ship is expected to
                // start at rest and facing along X.
                Assert.True(ship.Velocity.X > 0 && ship.Velocity.Y == 0);
                Assert.True(ship.Position.X > x);
                Assert.True(ship.PowerAvailable < ship.PowerMax);
                // The engine is Visible right after the held thrust and no longer Visible one Step
                // later.
                Assert.True(ship.GetActiveModules<PewEngine.Modules.Engines.Engine>().Single().Visible);
                game.Step();
                Assert.False(ship.GetActiveModules<PewEngine.Modules.Engines.Engine>().Single().Visible);
                // Finds the label named "Speed" in the single GameplayGui among the screen's
                // drawableObjects; Single throws if there is not exactly one of each.
                Label speed = (Label)game.Screen<GameplayScreen>().drawableObjects.OfType<GameplayGui>().Single().VisibleControls.Single(control => control.Name == "Speed");
                // The label must match the velocity's length formatted with one decimal, e.g. a
                // length of 12.34 gives "12.3".
                Assert.Equal(ship.Velocity.Length().ToString("0.0"), speed.Text);
            }
        }

        [Fact]
        public void TheDampenerBringsTheDriftDownAndDTurnsItOff()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = StartAlone(game, Keys.D1);
                game.Hold(Keys.Up, 20);
                game.Step();
                // Speed is read one Step after the thrust, and the next ten Steps must lower it
                // without any key, so the dampener is expected to be working from the start.
                float speed = ship.Velocity.Length();
                game.Step(10);
                Assert.True(ship.Velocity.Length() < speed);
                game.Press(Keys.D);
                speed = ship.Velocity.Length();
                game.Step(10);
                // Exact float equality after D, so with the dampener off nothing else may change
                // the speed over ten Steps.
                Assert.Equal(speed, ship.Velocity.Length());
            }
        }

        [Fact]
        public void DamageEmptiesTheShieldsBeforeTheHull()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = StartAlone(game, Keys.D1);
                Shield shield = ship.GetActiveModules<Shield>().Single();
                // No Step runs between the two hits, so nothing recharges in between; the first 30
                // must come wholly off the shield, which needs HealthMax of at least 30.
                ship.TakeDamage(30);
                Assert.Equal(shield.HealthMax - 30, shield.HealthAvailable);
                Assert.Equal(ship.HullMax, ship.HullRemaining);
                ship.TakeDamage(30);
                Assert.Equal(0, shield.HealthAvailable);
                // The second 30 empties the shield and only the overflow reaches the hull, e.g.
                // with a HealthMax of 50 the two hits total 60 and the hull loses 10.
                Assert.Equal(ship.HullMax - (60 - shield.HealthMax), ship.HullRemaining);
            }
        }

        [Fact]
        public void LosingTheHullEndsTheGameAndTheMenuStartsAnother()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = StartAlone(game, Keys.D1);
                // The cap of 100 presses keeps the loop from running forever if the ship never
                // dies; the assert below then fails instead.
                for (int i = 0; i < 100 && ship.Enabled; i++)
                {
                    game.Press(Keys.D1);
                }
                Assert.False(ship.Enabled);
                // At least one effect actor must be enabled in the level's EffectsPool once the
                // ship is disabled.
                Assert.NotEmpty(Galaxy.Level.EffectsPool.GetEnabledActors<Ralvero.Common.ReusableAnimatedActor>());
                game.Step();
                Label gameOver = (Label)game.Screen<GameplayScreen>().drawableObjects.OfType<GameplayGui>().Single().VisibleControls.Single(control => control.Name == "GameOver");
                Assert.True(gameOver.Visible);
                // Sixty Steps after game over the gameplay screen must still be there, so the
                // return to the menu does not happen at once.
                game.Step(60);
                Assert.NotNull(game.Screen<GameplayScreen>());
                // Steps, up to 400 times, until the menu is shown and the gameplay screen is gone.
                game.StepUntil(() => game.Screen<MainScreen>() != null && game.Screen<GameplayScreen>() == null, 400);

                // A second game must start cleanly from the menu, with key D2 giving the Banshee
                // and an enabled player ship.
                game.StartGame(Keys.D2);
                Assert.Equal("Banshee Mk I", Galaxy.Level.PlayerShip.Name);
                Assert.True(Galaxy.Level.PlayerShip.Enabled);
            }
        }
    }
}
