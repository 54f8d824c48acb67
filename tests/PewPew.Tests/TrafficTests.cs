/*
 * Checks the ships the level sends in beside the player. A trader arrives within 120 steps
 * carrying six cargo units and drops them as containers when destroyed. A hostile ship turns
 * toward the player, closes in and fires. Ships, containers and shots all come from the level's
 * pools, and the tests count the enabled actors in them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using Xunit;

namespace PewPew.Tests
{
    public class TrafficTests
    {
        [Fact]
        public void AnAIShipComesWithSixLoadsAndLeavesThemForThePlayer()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartGame(Keys.D1);
                game.StepUntil(() => Galaxy.Level.ShipPool.GetEnabledActors<Ship>().Count == 1, 120);
                Ship trader = Galaxy.Level.ShipPool.GetEnabledActors<Ship>().Single();
                // Total capacity minus available capacity gives the six loads, two of which are
                // Alloys.
                Assert.Equal(6, trader.CargoCapacityTotal - trader.CargoCapacityAvailable);
                Assert.Equal(2, trader.GetGoodsCargoAmount(TradeGoods.GetGoodsByName("Alloys")));

                trader.TakeDamage(10000);
                Assert.False(trader.Enabled);
                CargoContainer[] containers = Galaxy.Level.CargoContainerPool.GetEnabledActors<CargoContainer>().ToArray();
                // Each unit of cargo the trader carried becomes one container.
                Assert.Equal(6, containers.Length);

                Ship player = Galaxy.Level.PlayerShip;
                CargoContainer container = containers.First(item => item.Goods.Name == "Rubber");
                // Putting the Rubber container on the player and stepping once moves one unit into
                // the hold and disables the container.
                container.Position = player.Position;
                game.Step();
                Assert.Equal(1, player.GetGoodsCargoAmount(container.Goods));
                Assert.False(container.Enabled);
            }
        }

        [Fact]
        public void AnAIShipTurnsTowardThePlayerClosesInAndFires()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship player = FlightTests.StartAlone(game, Keys.D1);
                Ship enemy = Galaxy.Level.ShipPool.GetFirstAvailableActor<Ship>();
                enemy.Initialize();
                // The enemy starts 900 units off along y, facing PiOver2. The test passes if,
                // within 400 steps, it fires, faces within 0.3 radians of -PiOver2 and has closed
                // to under 700 units.
                enemy.Position = player.Position + new Vector2(0, 900);
                enemy.Angle = MathHelper.PiOver2;
                game.StepUntil(() => Galaxy.Level.ProjectilePool.GetEnabledActors<Projectile>().Any(shot => shot.Owner == enemy), 400);
                Assert.InRange(MathHelper.WrapAngle(enemy.Angle + MathHelper.PiOver2), -0.3f, 0.3f);
                Assert.True(Vector2.Distance(enemy.Position, player.Position) < 700);
            }
        }
    }
}
