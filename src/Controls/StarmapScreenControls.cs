/*
 * Sets up the starmap screen's bindings. The arrow keys pan the camera 4 units on every held tick.
 * The other keys start a jump, close the screen through its exit flag or open a system info
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PewEngine.Ships;
using PewPew.Screens;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Ralvero.Common;
using PewEngine.Universe;
using PewEngine.Computers;

namespace PewPew.Controls
{
	public class StarmapScreenControls : List<KeyBinding>
	{
		public StarmapScreenControls(StarmapScreen screen)
			: base()
		{
			Add(new KeyBinding(Keys.Up, null, () => screen.Camera.Position += new Vector2(0, -4), null));
			Add(new KeyBinding(Keys.Down, null, () => screen.Camera.Position += new Vector2(0, 4), null));
			Add(new KeyBinding(Keys.Left, null, () => screen.Camera.Position += new Vector2(-4, 0), null));
			Add(new KeyBinding(Keys.Right, null, () => screen.Camera.Position += new Vector2(4, 0), null));
			Add(new KeyBinding(Keys.J, null, null,
				() =>
				{
					// Jumps to the selected system's index within the current sector and then sets
					// exit. Unlike Escape, this runs even when another screen covers the starmap.
					screen.ship.InitializeJump(new SystemLocation(screen.CurrentSector.Coordinates, screen.SelectedSystem.Index));
					screen.exit = true;
				}
			));
			Add(new KeyBinding(Keys.Escape, null, null,
				() =>
				{
					if (!screen.CoveredByOtherScreen)
						screen.exit = true;
				}
			));
			// This runs on hold, not on release. The CoveredByOtherScreen check limits it to times
			// when the starmap is on top.
			Add(new KeyBinding(Keys.I, null,
				() =>
				{
					if (!screen.CoveredByOtherScreen)
						screen.ScreenManager.AddScreen(new StarSystemInfoScreen(screen.SessionContext, screen.SelectedSystem));
				}, null));
		}
	}
}
