/*
 * Runs a starport trading screen where the player buys or sells one unit of a trade good per
 * click, paying or receiving the good's average price. The constructor builds a scrolling list
 * with a header row and one row per good, plus a money readout, and registers both with the GUI.
 * The buy and sell handlers find the good through the clicked button's Name. They then change the
 * player ship's cargo and money and rewrite that good's cargo label, which they find by a name
 * suffix set in the constructor. Update redraws the money readout every frame.
 */
using System;
using Ralvero.Common.UI;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Universe.Economy;
using PewPew.Screens;

namespace PewPew.Guis
{
    public class PlanetTradeGoodsGui : GraphicalUI, IContextUpdatable
    {
        private StarportScreen screen;
        /// <summary>
        /// Holds the header row and every goods row; both click handlers search its controls by
        /// name to refresh cargo counts.
        /// </summary>
        private ListControl listControl;
        private SessionContext sessionContext;
        /// <summary>
        /// Created with unformatted money text; Update replaces it with a grouped value.
        /// </summary>
        private Label monies;

        public PlanetTradeGoodsGui(SessionContext context, StarportScreen screen)
            : base(context)
        {
            this.sessionContext = context;
            this.screen = screen;
            // The panel starts hidden and inactive and shows nothing until both flags are turned
            // on.
            this.Enabled = false;
            this.Visible = false;

            string[] scrollUp = new string[] { "Sprites\\UI\\ButtonScrollUp" };
            string[] scrollDown = new string[] { "Sprites\\UI\\ButtonScrollDown" };

            listControl = new ListControl(new Microsoft.Xna.Framework.Vector2(15, 100), 25, 0, context.Content, scrollUp, scrollDown, 1000, 600, true);
            listControl.Visible = true;
            listControl.Enabled = true;
            // The first row added below becomes the header.
            listControl.HasHeader = true;

            // Five columns, one for each of the five controls that every row passes to AddRow.
            listControl.AddColumn(400, HoritontalAlignment.Right, VerticalAlignment.Top);
            listControl.AddColumn(150, HoritontalAlignment.Right, VerticalAlignment.Middle);
            listControl.AddColumn(100, HoritontalAlignment.Right, VerticalAlignment.Middle);
            listControl.AddColumn(100, HoritontalAlignment.Right, VerticalAlignment.Middle);
            listControl.AddColumn(100, HoritontalAlignment.Right, VerticalAlignment.Middle);

            // The y position is fixed at construction from the viewport height, so on a 720-pixel
            // viewport the label sits at y 688.
            monies = new Label() { Text = "Monies: " + PewEngine.Galaxy.Level.PlayerShip.Controller.Monies, Visible = true, Name = "Monies", Position = new Microsoft.Xna.Framework.Vector2(15, sessionContext.DrawContext.GraphicsDevice.Viewport.Height - 32), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White };

            Label nameHeader = new Label() { Name = "GoodsName", Text = "Name", Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
            Label priceHeader = new Label() { Name = "GoodsPrice", Text = "Price", Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
            Label cargoHeader = new Label() { Name = "CargoAmount", Text = "Cargo", Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
            Label buyHeader = new Label() { Name = "Buy", Text = "Buy", Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
            Label sellHeader = new Label() { Name = "Sell", Text = "Sell", Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
            // The header row has to be added before the loop so that it stays first in the list.
            listControl.AddRow(new VisibleControl[] { nameHeader, priceHeader, cargoHeader, buyHeader, sellHeader });

            // Prices are written once here from PriceAverage and are not refreshed later; cargo
            // counts change only through the click handlers.
            foreach (Goods item in TradeGoods.GetAllGoods())
            {
                Label nameLabel = new Label() { Name = item.Name, Text = item.Name, Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
                Label priceLabel = new Label() { Name = item.Name + " Price", Text = item.PriceAverage.ToString("N0"), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
                // The " amount" name suffix is the key the handlers use to find this label, so
                // both places must use the same text.
                Label cargoAmountLabel = new Label() { Name = item.Name + " amount", Text = PewEngine.Galaxy.Level.PlayerShip.GetGoodsCargoAmount(item).ToString(), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
                // Both buttons are named after the good, and the handlers pass that name to
                // GetGoodsByName to find which good was clicked.
                Button buyButton = new Button(sessionContext.Content.Load<Sprite>("Sprites\\UI\\ButtonBuy").Clone() as Sprite, string.Empty, SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], null, null, null) { Name = item.Name, BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };
                Button sellButton = new Button(sessionContext.Content.Load<Sprite>("Sprites\\UI\\ButtonBuy").Clone() as Sprite, "Sell", SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], null, null, null) { Name = item.Name, BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true };

                // Every row's buttons share these two handlers; the sender tells them apart.
                buyButton.OnClicked += buyButton_OnClicked;
                sellButton.OnClicked += sellButton_OnClicked;

                listControl.AddRow(new VisibleControl[] { nameLabel, priceLabel, cargoAmountLabel, buyButton, sellButton });
            }

            VisibleControls.Add(monies);
            VisibleControls.Add(listControl);
        }

        /// <summary>
        /// Sells one unit of the clicked good at its average price, then shows the new cargo count.
        /// </summary>
        private void sellButton_OnClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            Goods goods = TradeGoods.GetGoodsByName(button.Name);
            // With no units aboard the sale is skipped, but the label is still refreshed.
            if (PewEngine.Galaxy.Level.PlayerShip.GetGoodsCargoAmount(goods) > 0)
            {
                PewEngine.Galaxy.Level.PlayerShip.UnloadCargo(goods);
                // With a price of 120 and 500 money, one sale leaves 620.
                PewEngine.Galaxy.Level.PlayerShip.Controller.Monies += goods.PriceAverage;
            }

            // The search matches the suffixed label name, not the button or name label that carry
            // the bare good name.
            Label label = listControl.Controls.Find(l => l.Name == goods.Name + " amount") as Label;
            if (label != null)
                label.Text = PewEngine.Galaxy.Level.PlayerShip.GetGoodsCargoAmount(goods).ToString();
        }

        /// <summary>
        /// Buys one unit of the clicked good if the player has cargo space and enough money, then
        /// shows the new count.
        /// </summary>
        private void buyButton_OnClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            Goods goods = TradeGoods.GetGoodsByName(button.Name);
            // Both must hold: with 100 money and a price of 120 nothing changes, while 120 money
            // is enough because the test is >=.
            if (PewEngine.Galaxy.Level.PlayerShip.CargoCapacityAvailable > 0 && PewEngine.Galaxy.Level.PlayerShip.Controller.Monies >= goods.PriceAverage)
            {
                PewEngine.Galaxy.Level.PlayerShip.LoadCargo(goods);
                PewEngine.Galaxy.Level.PlayerShip.Controller.Monies -= goods.PriceAverage;
            }

            Label label = listControl.Controls.Find(l => l.Name == goods.Name + " amount") as Label;
            if (label != null)
                label.Text = PewEngine.Galaxy.Level.PlayerShip.GetGoodsCargoAmount(goods).ToString();
        }

        /// <summary>
        /// Refreshing the money text every frame makes purchases and sales appear on screen without
        /// the handlers touching that label.
        /// </summary>
        public override void Update(Ralvero.Common.UpdateContext context)
        {
            base.Update(context);
            listControl.Update(context);
            // N0 adds group separators and drops decimals, so 12345 appears as "Monies: 12,345" in
            // an English culture.
            monies.Text = "Monies: " + PewEngine.Galaxy.Level.PlayerShip.Controller.Monies.ToString("N0");
        }
    }
}
