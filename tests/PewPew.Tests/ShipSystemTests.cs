/*
 * Checks the ship's subsystems: power recharge, and thrust failing without power; an engine
 * cooling system; hull repair; and an infra-red jammer against a missile launched by a ship placed
 * through WeaponTests.PlaceShip. Each test starts a game through FlightTests.StartAlone and, where
 * it needs an extra module, installs it on mount point 5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Projectiles;
using PewEngine.Ships;
using Xunit;

namespace PewPew.Tests
{
    public class ShipSystemTests
    {
        [Fact]
        public void PowerRechargesToItsMaximumAndNothingWorksWithoutIt()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                game.Step(30);
                // With nothing drawing power, thirty more Steps must leave power exactly at
                // PowerMax.
                Assert.Equal(ship.PowerMax, ship.PowerAvailable);

                ship.PowerAvailable = 0;
                game.Hold(Keys.Up, 1);
                // With power forced to zero, a one-step thrust must leave the velocity exactly
                // zero.
                Assert.Equal(Vector2.Zero, ship.Velocity);
            }
        }

        [Fact]
        public void ACoolingSystemTakesTheHeatAwayFaster()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                ship.MountPoints[5].InstallModule(StoreItems.GetByName<CoolingSystem<Engine>>("Engine Cooling System"));
                ship.AddHeat(typeof(Engine), 50);
                game.Step(60);
                // uncooled is how far the temperature fell from 50 over sixty Steps without
                // cooling.
                float uncooled = 50 - ship.Temperature;

                game.Press(Keys.C);
                // Adds back only the heat that was lost, so the second run starts from 50 again.
                ship.AddHeat(typeof(Engine), 50 - ship.Temperature);
                game.Step(60);
                // After C the same sixty Steps must take off more than twice as much, e.g. a drop
                // of 5 without cooling needs more than 10 with it.
                Assert.True(50 - ship.Temperature > uncooled * 2);
            }
        }

        [Fact]
        public void TheRepairSystemRestoresTheHullUpToItsMaximum()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D2);
                ship.TakeDamage(54);
                game.Step(30);
                // Of the 54 damage the hull shows a loss of 4, and it is still 4 below HullMax
                // after thirty Steps, so it does not recover before R is pressed.
                Assert.Equal(ship.HullMax - 4, ship.HullRemaining);

                game.Press(Keys.R);
                // Steps until the hull is full, at most 300 times; the extra thirty Steps then
                // check that the hull stays at HullMax.
                game.StepUntil(() => ship.HullRemaining == ship.HullMax, 300);
                game.Step(30);
                Assert.Equal(ship.HullMax, ship.HullRemaining);
            }
        }

        [Fact]
        public void TheJammerBreaksAnInfraRedMissilesLock()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                ship.MountPoints[5].InstallModule(StoreItems.GetByName<Jammer>("Infra-red Jammer"));
                // The enemy is placed 400 units behind the player along X, and the missile is
                // launched from it.
                Ship enemy = WeaponTests.PlaceShip(ship.Position - new Vector2(400, 0));
                InfraRedMissile missile = Galaxy.Level.ProjectilePool.GetFirstAvailableActor<InfraRedMissile>();
                missile.Launch(enemy, enemy.Position);
                game.Step();
                // One Step after launch the missile must have locked onto the player's ship.
                Assert.Same(ship, missile.Target);

                game.Press(Keys.X);
                Assert.Null(missile.Target);
                // Jamming clears the missile's Target but leaves the missile enabled.
                Assert.True(missile.Enabled);
            }
        }
    }
}
