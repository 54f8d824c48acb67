/*
 * Shows the in-flight heads-up display: labels for the player ship's energy, shields, hull,
 * temperature and speed, plus a hidden Game Over banner. The constructor only creates the labels
 * with placeholder text. Each Update finds them again by Name, rewrites them from the player ship
 * reached through Level, and tints low readings with a pulsing warning colour. Draw renders the
 * labels and then the ship computer's display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.UI;
using Microsoft.Xna.Framework.Graphics;
using PewPew.Screens;
using PewPew.Resources;
using static PewEngine.Galaxy;
using PewEngine.Modules.Equipment;

namespace PewPew.Guis {
	/// <summary>
	/// GUI-class for the Gameplay-Gui, handling the displaying of the player's ship-health, power remaining and so forth.
	/// </summary>
	public class GameplayGui : GraphicalUI, IContextUpdatable {
		private GameplayScreen screen;

		public GameplayGui(SessionContext context, GameplayScreen screen)
			: base(context) {
			this.screen = screen;

			this.Enabled = true;
			// Each label's Name is the key Update uses to find it again, so renaming a label here
			// means renaming it in Update too, or the lookups there fail.
			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Energy:",
				Visible = true,
				Name = "Energy",
				Position = new Vector2(16, 16)
			});

			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "x,y",
				Visible = true,
				Name = "shields remaining",
				Position = new Vector2(16, 36)
			});

			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "x,y",
				Visible = true,
				Name = "hull remaining",
				Position = new Vector2(16, 56)
			});

			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "temp",
				Visible = true,
				Name = "temperature",
				Position = new Vector2(16, 76)
			});

			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Small_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "0",
				Visible = true,
				Name = "Speed",
				Position = new Vector2(16, 736)
			});

			// Starts hidden and without a Position; Update centres it and shows it once the screen
			// reports game over.
			this.VisibleControls.Add(new Label() {
				Font = SessionContext.Fonts[Main.Font_Large_Name],
				BackColor = Color.Black,
				ForeColor = Color.White,
				Text = "Game Over!",
				Visible = false,
				Name = "GameOver",
			});
		}

		public override void Update(UpdateContext context) {
			base.Update(context);
			
			// Pulses between white and red: at cos = 1 redMod is 255 and the colour is (255, 0,
			// 0), at cos = 0 it is white, and cos(8t) repeats about every 0.79 s.
			int redMod = Convert.ToInt32(Math.Cos(context.GameTime.TotalGameTime.TotalSeconds * 8d) * 255d);
			Color warnColor = Color.FromNonPremultiplied(255, 255-redMod, 255-redMod, 255);

			Label energyLabel = this.VisibleControls.First(item => item.Name == "Energy") as Label;
			energyLabel.Text = "Energy: " + Level.PlayerShip.PowerAvailable.ToString(",0");
			// Power at or below a quarter of its maximum is a warning: with PowerMax 1000 the text
			// pulses at 250 or below.
			energyLabel.ForeColor = Level.PlayerShip.PowerAvailable > (Level.PlayerShip.PowerMax / 4f) ? Color.White : warnColor;
			
			Label shieldsLabel = this.VisibleControls.First(item => item.Name == "shields remaining") as Label;
			Label hullLabel = this.VisibleControls.First(item => item.Name == "hull remaining") as Label;
			Label temperatureLabel = this.VisibleControls.First(item => item.Name == "temperature") as Label;

			List<Shield> shields = Level.PlayerShip.GetActiveModules<Shield>();
			// Totals across every active shield, so shields at 50/100 and 100/100 read 75.0%.
			float shieldPC = shields.Sum(shield => shield.HealthAvailable) / shields.Sum(shield => shield.HealthMax) * 100f;
			shieldsLabel.Text = "Shields: " + shieldPC.ToString("0.0") + "%";
			shieldsLabel.ForeColor = (shieldPC > 25f) ? Color.White : warnColor;

			float hullPC = (Level.PlayerShip.HullRemaining / Level.PlayerShip.HullMax) * 100f;
			hullLabel.Text = "Hull: " + hullPC.ToString("0.0") + "%";
			hullLabel.ForeColor = (hullPC > 25f) ? Color.White : warnColor;

			temperatureLabel.Text = "Temperature:" + Level.PlayerShip.Temperature.ToString("0.0");
			
			Label speedLabel = this.VisibleControls.First(item => item.Name == "Speed") as Label;
			speedLabel.Text = Level.PlayerShip.Velocity.Length().ToString("0.0");

			// Nothing here hides the banner again, so once shown it stays visible.
			if(screen.IsGameOver) {
				Label gameOverLabel = VisibleControls.Find(control => control.Name == "GameOver") as Label;

				Vector2 size = gameOverLabel.Font.MeasureString(gameOverLabel.Text);

				// A 1024x768 viewport and a 200x40 text give (412, 364).
				gameOverLabel.Position = new Vector2(
					screen.ScreenManager.GraphicsDevice.Viewport.Width / 2 - size.X / 2f,
					screen.ScreenManager.GraphicsDevice.Viewport.Height / 2 - size.Y / 2f);

				gameOverLabel.Visible = true;
			}
		}

		public override void Draw(DrawContext context) {
			base.Draw(context);

			// Runs after base.Draw so the computer's display is painted over the labels.
			Level.PlayerShip.Computer.Draw(context);
		}
	}
}
