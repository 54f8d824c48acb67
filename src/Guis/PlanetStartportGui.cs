/*
 * Shows the starport's main menu, a single-column list of four buttons: shipyard, modules, ammo
 * and exchange. All four buttons share one click handler, which works out the choice from the
 * button's Name. The handler hides the screen's first GUI, then resets, enables and shows the GUI
 * at the index that goes with that choice. Update passes the frame on to the list after the base
 * update.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.UI;
using Microsoft.Xna.Framework;
using PewPew.Resources;
using PewPew.Screens;

namespace PewPew.Guis
{
	using System;

	using Microsoft.Xna.Framework.Graphics;

	public class PlanetStartportGui : GraphicalUI
	{
		private SessionContext sessionContext;
		private StarportScreen screen;
		private ListControl leftListControl;

		#region Constructors and Destructor

		public PlanetStartportGui(SessionContext context, StarportScreen screen)
			: base(context)
		{
			this.sessionContext = context;
			this.screen = screen;
			// Unlike the sub-screens it opens, this menu is active and visible as soon as it is
			// built.
			this.Enabled = true;
			this.Visible = true;

			// Loaded once; each button gets its own clone of this sprite.
			Sprite sprite = context.Content.Load<Sprite>(@"Sprites\UI\ButtonSmallGeneric");

			// One 300 wide column starting at (50, 400), with no header row.
			this.leftListControl = new ListControl(new Vector2(50, 400), 70, false);
			this.leftListControl.Visible = true;
			this.leftListControl.Enabled = true;
			this.leftListControl.HasHeader = false;
			this.leftListControl.Height = 600;
			this.leftListControl.Width = 600;
			this.leftListControl.AddColumn(300, HoritontalAlignment.Left, VerticalAlignment.Top);

			var shipButton = new Button(sprite.Clone() as Sprite, "Shipyard", SessionContext.Fonts[Main.Font_Medium_Name])
			{
				BackColor = Color.Black,
				ForeColor = Color.White,
				Name = "ShipyardBuyButton",
				Visible = true
			};

			var moduleButton = new Button(sprite.Clone() as Sprite, "Modules", SessionContext.Fonts[Main.Font_Medium_Name])
			{
				BackColor = Color.Black,
				ForeColor = Color.White,
				Name = "ModulesBuyButton",
				Visible = true
			};

			var ammoButton = new Button(sprite.Clone() as Sprite, "Ammo Depot", SessionContext.Fonts[Main.Font_Medium_Name])
			{
				BackColor = Color.Black,
				ForeColor = Color.White,
				Name = "AmmoBuyButton",
				Visible = true
			};

			var tradeButton = new Button(sprite.Clone() as Sprite, "Exchange", SessionContext.Fonts[Main.Font_Medium_Name])
			{
				BackColor = Color.Black,
				ForeColor = Color.White,
				Name = "TradeGoodsBuyButton",
				Visible = true
			};

			shipButton.OnClicked += this.Button_OnClicked;
			moduleButton.OnClicked += this.Button_OnClicked;
			ammoButton.OnClicked += this.Button_OnClicked;
			tradeButton.OnClicked += this.Button_OnClicked;
			this.leftListControl.AddRow(shipButton);
			this.leftListControl.AddRow(moduleButton);
			this.leftListControl.AddRow(ammoButton);
			this.leftListControl.AddRow(tradeButton);
			

			this.VisibleControls.Add(this.leftListControl);
		}

		/// <summary>
		/// Maps Name to a GUI index: modules to 1, exchange to 2, ammo to 3 and shipyard to 4. A
		/// button with any other name does nothing.
		/// </summary>
		private void Button_OnClicked(object sender, EventArgs e)
		{
			var button = sender as Button;
			if (button.Name == "ModulesBuyButton")
			{
				// Index 0 is hidden and disabled before the chosen GUI is shown.
				this.screen.guis[0].Enabled = false;
				this.screen.guis[0].Visible = false;
				// Reset runs before the GUI is shown, so it rebuilds its contents from the current
				// game state first.
				this.screen.guis[1].Reset();
				this.screen.guis[1].Enabled = true;
				this.screen.guis[1].Visible = true;
			}

			if (button.Name == "TradeGoodsBuyButton")
			{
				this.screen.guis[0].Enabled = false;
				this.screen.guis[0].Visible = false;
				this.screen.guis[2].Reset();
				this.screen.guis[2].Enabled = true;
				this.screen.guis[2].Visible = true;
			}

			if (button.Name == "AmmoBuyButton")
			{
				this.screen.guis[0].Enabled = false;
				this.screen.guis[0].Visible = false;
				this.screen.guis[3].Reset();
				this.screen.guis[3].Enabled = true;
				this.screen.guis[3].Visible = true;
			}

			if (button.Name == "ShipyardBuyButton")
			{
				this.screen.guis[0].Enabled = false;
				this.screen.guis[0].Visible = false;
				this.screen.guis[4].Reset();
				this.screen.guis[4].Enabled = true;
				this.screen.guis[4].Visible = true;
			}
		}


		public override void Draw(DrawContext context)
		{
			base.Draw(context);
		}

		public override void Update(UpdateContext context)
		{
			base.Update(context);

			// The list is updated after the base update, so its buttons get this frame's input.
			this.leftListControl.Update(context);
		}

		#endregion
	}
}
