/*
 * Lands the player at the start system's populated planet and trades at the starport by clicking
 * its menus: modules, ammunition, trade goods and ships. Land and Open give each test the port
 * screen and the enabled gui behind a named menu button. ClickTwice sends two clicks at one
 * control, which the module and ammo tests use for each purchase or sale. Every test starts from
 * the 10000 money of a fresh game. Each then sets Monies by hand to check that a purchase beyond
 * the money changes nothing.
 */
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Scenery;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using PewPew.Guis;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class StarportTests
    {
        /// <summary>
        /// Flies the ship onto the start system's populated planet and lands.
        /// </summary>
        private static StarportScreen Land(GameDriver game, Ship ship)
        {
            // The ship is moved straight onto the planet's position and stepped once, so that L
            // lands it there.
            ship.Position = ((StarSystemScene)Galaxy.Level.Scene).Planets.First(planet => planet.Population > 0).Position;
            game.Step();
            game.Press(Keys.L);
            return game.Screen<StarportScreen>();
        }

        private static T Open<T>(GameDriver game, StarportScreen port, string button) where T : GraphicalUI
        {
            // The port's first gui holds the left menu. Clicking the named button must enable
            // exactly one gui of type T; Single fails if none or several are enabled.
            ListControl menu = GameDriver.Field<ListControl>(port.guis[0], "leftListControl");
            game.Click(menu.Controls.Single(control => control.Name == button).Position);
            return port.guis.OfType<T>().Single(gui => gui.Enabled);
        }

        private static void ClickTwice(GameDriver game, VisibleControl control)
        {
            game.Click(control.Position);
            game.Click(control.Position);
        }

        [Fact]
        public void AModuleIsBoughtIntoAFreeSlotAndSoldForEightyPercent()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                StarportScreen port = Land(game, ship);
                PlanetModuleGui modules = Open<PlanetModuleGui>(game, port, "ModulesBuyButton");
                Button repair = GameDriver.Field<ListControl>(modules, "listControl").Controls.OfType<Button>().Single(button => button.Name == "ButtonHull Repair System");
                // Two clicks on the list entry fit a Hull Repair System in mount point 5. The
                // money falls from 10000 to 4000, so the module costs 6000.
                ClickTwice(game, repair);
                Assert.IsType<HullRepairSystem>(ship.MountPoints[5].Module);
                Assert.Equal(4000, ship.Controller.Monies);

                Button fitted = modules.VisibleControls.OfType<Button>().Single(button => button.Tag == ship.MountPoints[5]);
                // Two clicks on the fitted module's button sell it back. Eighty percent of 6000 is
                // 4800, and 4000 + 4800 gives 8800.
                ClickTwice(game, fitted);
                Assert.False(ship.MountPoints[5].IsOccupied);
                Assert.Equal(8800, ship.Controller.Monies);

                ship.Controller.Monies = 100;
                // With only 100 money the purchase is refused: the slot stays empty and the money
                // is unchanged.
                ClickTwice(game, repair);
                Assert.False(ship.MountPoints[5].IsOccupied);
                Assert.Equal(100, ship.Controller.Monies);
            }
        }

        [Fact]
        public void AGroupOfAmmoIsLoadedAndPaidRoundByRound()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                // Mount point 0 gets an empty Vulcan Mk I, so the ammo depot has a weapon to load.
                ship.MountPoints[0].UninstallModule();
                AmmoWeapon vulcan = StoreItems.GetByName<AmmoWeapon>("Vulcan Mk I");
                ship.MountPoints[0].InstallModule(vulcan);
                StarportScreen port = Land(game, ship);
                PlanetConsumableGui depot = Open<PlanetConsumableGui>(game, port, "AmmoBuyButton");
                Button rounds = GameDriver.Field<ListControl>(depot, "listControl").Controls.OfType<Button>().Single(button => button.Name == "ButtonStandard Round (AP)");
                // Two clicks load 50 rounds for 100 money, so one round costs 2.
                ClickTwice(game, rounds);
                Assert.Equal(50, vulcan.AmmoLoaded);
                Assert.Equal(10000 - 100, ship.Controller.Monies);
                game.Step();
                // After one step, the label for mount point 0 that is not a button reads loaded
                // rounds over capacity.
                Assert.Equal("50/200", depot.VisibleControls.OfType<Label>().Single(label => label.Tag == ship.MountPoints[0] && !(label is Button)).Text);

                ship.Controller.Monies = 100;
                // A third click with only 100 money buys as many rounds as it pays for. 100 / 2
                // gives 50 more, so 100 are loaded and 0 money is left.
                game.Click(rounds.Position);
                Assert.Equal(100, vulcan.AmmoLoaded);
                Assert.Equal(0, ship.Controller.Monies);
            }
        }

        [Fact]
        public void GoodsAreBoughtAndSoldWithinTheHoldAndTheMoney()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                StarportScreen port = Land(game, ship);
                PlanetTradeGoodsGui exchange = Open<PlanetTradeGoodsGui>(game, port, "TradeGoodsBuyButton");
                var row = GameDriver.Field<ListControl>(exchange, "listControl").Controls;
                // The row is read by offsets from the Alloys entry: +2 is the amount label, +3
                // buys one unit and +4 sells one.
                int alloys = row.FindIndex(control => control.Name == "Alloys");
                Goods goods = TradeGoods.GetGoodsByName("Alloys");
                game.Click(row[alloys + 3].Position);
                Assert.Equal(1, ship.GetGoodsCargoAmount(goods));
                // One unit costs exactly the goods' average price.
                Assert.Equal(10000 - goods.PriceAverage, ship.Controller.Monies);
                Assert.Equal("1", ((Label)row[alloys + 2]).Text);
                game.Click(row[alloys + 4].Position);
                // The second sale finds nothing in the hold, so the cargo stays at 0. The money is
                // back at 10000, so the unit sold for what it cost.
                game.Click(row[alloys + 4].Position);
                Assert.Equal(0, ship.GetGoodsCargoAmount(goods));
                Assert.Equal(10000, ship.Controller.Monies);

                ship.Controller.Monies = goods.PriceAverage - 1;
                // Money one short of the price buys nothing.
                game.Click(row[alloys + 3].Position);
                Assert.Equal(0, ship.GetGoodsCargoAmount(goods));
                ship.Controller.Monies = 10000;
                while (ship.CargoCapacityAvailable > 0) ship.LoadCargo(TradeGoods.GetGoodsByName("Wood"));
                game.Click(row[alloys + 3].Position);
                Assert.Equal(0, ship.GetGoodsCargoAmount(goods));
                Assert.Equal(10000, ship.Controller.Monies);
            }
        }

        [Fact]
        public void AShipIsBoughtAtItsTradeInPrice()
        {
            using (GameDriver game = new GameDriver())
            {
                Ship ship = FlightTests.StartAlone(game, Keys.D1);
                StarportScreen port = Land(game, ship);
                PlanetShipyardGui shipyard = Open<PlanetShipyardGui>(game, port, "ShipyardBuyButton");
                var rows = GameDriver.Field<ListControl>(shipyard, "listControl").Controls;
                int mako = rows.FindIndex(control => control.Name == "ButtonMako Mk I");
                // The trade-in price is parsed, in the current culture, from the label two entries
                // after the Mako button.
                float tradeIn = float.Parse(((Label)rows[mako + 2]).Text, NumberStyles.Number, CultureInfo.CurrentCulture);
                game.Click(rows[mako].Position);
                VisibleControl purchase = shipyard.VisibleControls.Single(control => control.Name == "PurchaseShip");
                // One under the price, the purchase leaves both the player ship and the money as
                // they were.
                ship.Controller.Monies = tradeIn - 1;
                game.Click(purchase.Position);
                Assert.Same(ship, Galaxy.Level.PlayerShip);
                Assert.Equal(tradeIn - 1, ship.Controller.Monies);
                ship.Controller.Monies = tradeIn + 10000;
                // With the price plus 10000, the Mako replaces the player ship, keeps its location
                // and ends with 10000 money, within rounding.
                game.Click(purchase.Position);

                Ship bought = Galaxy.Level.PlayerShip;
                Assert.Equal("Mako Mk I", bought.Name);
                Assert.Equal(10000, bought.Controller.Monies, 0);
                Assert.Same(ship.Location, bought.Location);
                // The new ship comes with two installed programs.
                Assert.Equal(2, bought.Computer.GetInstalledSoftware().Count);
                Assert.True(port.guis[0].Enabled);
                Open<PlanetShipyardGui>(game, port, "ShipyardBuyButton");
                // Clicking purchase again for the same ship takes no money.
                game.Click(purchase.Position);
                Assert.Equal(10000, bought.Controller.Monies, 0);
                game.Press(Keys.Escape);
                game.Press(Keys.Escape);
                float angle = bought.Angle;
                // After two Escapes leave the port, holding Right turns the bought ship, showing
                // it now takes the player's controls.
                game.Hold(Keys.Right, 10);
                Assert.True(bought.Angle > angle);
            }
        }
    }
}
