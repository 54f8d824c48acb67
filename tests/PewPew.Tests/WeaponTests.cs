/*
 * Tests firing from the player ship: the plasma cannon held on Shift, the ammo-fed Vulcan fitted
 * by the 2 key start, shots hitting a still target ship, and an anti-radiation missile seeking
 * one. PlaceShip takes a ship from the level's pool, initializes it, clears its controller and
 * sets it at a chosen place with angle 0. Shots are found in the projectile pool by owner or by
 * name.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using Xunit;

namespace PewPew.Tests
{
    public class WeaponTests
    {
        /// <summary>
        /// A ship from the level's pool, put in play at the given place, flown by nobody.
        /// </summary>
        internal static Ship PlaceShip(Vector2 position)
        {
            Ship ship = Galaxy.Level.ShipPool.GetFirstAvailableActor<Ship>();
            ship.Initialize();
            ship.Controller = null;
            ship.Position = position;
            ship.Angle = 0;
            return ship;
        }

        [Fact]
        public void HoldingShiftFiresThePlasmaCannonAtItsRate()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                game.Hold(Keys.LeftShift, 60);
                Weapon cannon = (Weapon)ship.MountPoints[0].Module;
                int shots = Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().Count(shot => shot.Owner == ship);
                // The test reads RateOfFire as the number of shots in 60 held steps, allowing one
                // either way. Firing must also raise the ship's temperature.
                Assert.InRange(shots, cannon.RateOfFire - 1, cannon.RateOfFire + 1);
                Assert.True(ship.Temperature > 0);
            }
        }

        [Fact]
        public void AnEmptyAmmoWeaponDoesNotFireAndALoadedOneSpendsItsRounds()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D2);
                AmmoWeapon vulcan = (AmmoWeapon)ship.MountPoints[0].Module;
                game.Hold(Keys.LeftShift, 30);
                // Each round spent is one projectile in play, so capacity minus loaded must equal
                // the count of Standard Round (AP) shots.
                int fired = vulcan.AmmoCapacity - vulcan.AmmoLoaded;
                Assert.Equal(fired, Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().Count(shot => shot.Name == "Standard Round (AP)"));
                Assert.True(fired > 0);

                game.Press(Keys.D4);
                AmmoWeapon empty = StoreItems.GetByName<AmmoWeapon>("Vulcan Mk I");
                ship.MountPoints[0].InstallModule(empty);
                game.Step(60);
                game.Hold(Keys.LeftShift, 30);
                Assert.DoesNotContain(Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>(), shot => shot.Owner == ship);
            }
        }

        [Fact]
        public void AShotThatHitsAShipDamagesItAndIsSpent()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                Ship target = PlaceShip(ship.Position + new Vector2(200, 0));
                Shield shield = target.GetActiveModules<Shield>().Single();
                game.Hold(Keys.LeftShift, 1);
                Projectile shot = Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().Single(projectile => projectile.Owner == ship);
                game.StepUntil(() => !shot.Enabled, 60);
                // The shot that hits is spent, and its full damage comes off the shield, checked
                // to one decimal place.
                Assert.Equal(shield.HealthMax - shot.Damage, shield.HealthAvailable, 1);

                shield.HealthAvailable = 0;
                // With the shield at 0 and the hull one point above zero, a single shot must
                // destroy the target, leaving 0 hull and an Explosion effect.
                target.TakeDamage((int)target.HullMax - 1);
                game.Hold(Keys.LeftShift, 1);
                game.StepUntil(() => !target.Enabled, 60);
                Assert.Equal(0, target.HullRemaining);
                Assert.Contains(Galaxy.Level.EffectsPool.GetEnabledActors<Ralvero.Common.ReusableAnimatedActor>(), effect => effect.Name == "Explosion");
            }
        }

        [Fact]
        public void AnAntiRadiationMissileTurnsTowardAShipWithItsScannerOn()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D2);
                // The target sits 600 units along x and 300 toward negative y.
                Ship target = PlaceShip(ship.Position + new Vector2(600, -300));
                game.Press(Keys.LeftControl);
                Projectile missile = Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().First(projectile => projectile.Owner == ship);
                Assert.IsType<AntiRadiationMissile>(missile);
                Assert.Same(target, missile.Target);
                // At launch the missile already has this ship as its target and points at a
                // negative angle.
                Assert.True(missile.Angle < 0);
                Shield shield = target.GetActiveModules<Shield>().Single();
                // Within 200 steps the shield must take damage, and a Smoke effect must be in
                // play.
                game.StepUntil(() => shield.HealthAvailable < shield.HealthMax, 200);
                Assert.Contains(Galaxy.Level.EffectsPool.GetEnabledActors<Ralvero.Common.ReusableAnimatedActor>(), effect => effect.Name == "Smoke");
            }
        }
    }
}
