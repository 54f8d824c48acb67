/*
 * Builds the main-menu screen as a set of text labels: a title, two ship names with their key
 * prompts, and the running assembly's file version. Every label's position is computed once in the
 * constructor from the viewport size and the measured text width or height.
 */
using System.Diagnostics;
using System.Reflection;
using Ralvero.Common;
using Ralvero.Common.Screen;
using Ralvero.Common.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PewPew.Resources;

namespace PewPew.Guis {
	class MainMenuGui : GraphicalUI, IContextUpdatable {
		GameScreen screen;

		public MainMenuGui(SessionContext context, GameScreen screen) : base(context) {
			this.screen = screen;

			SpriteFont font = SessionContext.Fonts[Main.Font_Medium_Name];

			// To center text on a vertical line, subtract half its measured width from that line's
			// x. For example, a viewport width of 800 and text 200 wide give 800/2 - 100 = 300.
			VisibleControls.Add(new Label { Font = font, BackColor = Color.Black, ForeColor = Color.White, Text = "Select ship to start", Visible = true, Name = "Select", Position = new Vector2(screen.ScreenManager.GraphicsDevice.Viewport.Width / 2 - font.MeasureString("Select ship to start").X / 2f, screen.ScreenManager.GraphicsDevice.Viewport.Height / 3) });

			// Ship names sit 70 pixels above mid-height and their prompts 50 pixels below. Width /
			// 3 uses integer division, so 800 gives a line at x = 266.
			VisibleControls.Add(new Label { Font = font, BackColor = Color.Black, ForeColor = Color.White, Text = "Eagle", Visible = true, Name = "Eagle", Position = new Vector2(screen.ScreenManager.GraphicsDevice.Viewport.Width / 3 - font.MeasureString("Eagle").X / 2f, screen.ScreenManager.GraphicsDevice.Viewport.Height / 2 - 70) });
			VisibleControls.Add(new Label { Font = font, BackColor = Color.Black, ForeColor = Color.White, Text = "Press 1", Visible = true, Name = "Press1", Position = new Vector2(screen.ScreenManager.GraphicsDevice.Viewport.Width / 3 - font.MeasureString("Press 1").X / 2f, screen.ScreenManager.GraphicsDevice.Viewport.Height / 2 + 50) });

			// The second column divides before multiplying, so 800 / 3 * 2 gives 532 rather than
			// 533.
			VisibleControls.Add(new Label { Font = font, BackColor = Color.Black, ForeColor = Color.White, Text = "Banshee", Visible = true, Name = "Banshee", Position = new Vector2(screen.ScreenManager.GraphicsDevice.Viewport.Width / 3 * 2 - font.MeasureString("Banshee").X / 2f, screen.ScreenManager.GraphicsDevice.Viewport.Height / 2 - 70) });
			VisibleControls.Add(new Label { Font = font, BackColor = Color.Black, ForeColor = Color.White, Text = "Press 2", Visible = true, Name = "Press2", Position = new Vector2(screen.ScreenManager.GraphicsDevice.Viewport.Width / 3 * 2 - font.MeasureString("Press 2").X / 2f, screen.ScreenManager.GraphicsDevice.Viewport.Height / 2 + 50) });

			var assembly = Assembly.GetExecutingAssembly();
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

			// The small font's text height lifts the version label so its bottom meets the
			// viewport's bottom edge.
			int height = (int)SessionContext.Fonts[Main.Font_Small_Name].MeasureString(fileVersionInfo.FileVersion).Y;

			VisibleControls.Add(new Label { Font = SessionContext.Fonts[Main.Font_Small_Name], BackColor = Color.Black, ForeColor = Color.White, Text = "v" + fileVersionInfo.FileVersion, Visible = true, Name = "Select", Position = new Vector2(5, screen.ScreenManager.GraphicsDevice.Viewport.Height - height) });
		}
	}
}
