/*
 * Shows star map details in a column of labels at the top left: the current sector, and the name,
 * faction, population and planets of the selected system. The constructor creates the labels, each
 * with a fixed Name. Update finds each label again by that Name every frame and rewrites its text
 * from the screen's current state.
 */
using System;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.UI;
using Ralvero.Common.Asset;
using PewPew.Screens;
using PewEngine.Universe;

namespace PewPew.Guis
{
    public class StarmapGui : GraphicalUI, IContextUpdatable
    {
        /// <summary>
        /// Read on every Update for the current sector and selected system.
        /// </summary>
        private StarmapScreen screen;

        /// <summary>
        /// The sector label's text reads screen.CurrentSector with no null check, so the sector
        /// must be set before construction.
        /// </summary>
        public StarmapGui(SessionContext context, StarmapScreen screen)
            : base(context)
        {
            this.screen = screen;
            this.Enabled = true;
            this.Visible = true;

            // The labels are stacked 16 pixels apart from y 16. The sector text here is the raw
            // coordinates until the first Update offsets them.
            VisibleControls.Add(new Label() { Name = "SectorNumber", Text = "Sector: " + screen.CurrentSector.Coordinates.X + "," + screen.CurrentSector.Coordinates.Y, Position = new Microsoft.Xna.Framework.Vector2(16, 16), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true });
            VisibleControls.Add(new Label() { Name = "SystemName", Text = string.Empty, Position = new Microsoft.Xna.Framework.Vector2(16, 32), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true });
            VisibleControls.Add(new Label() { Name = "SystemFaction", Text = string.Empty, Position = new Microsoft.Xna.Framework.Vector2(16, 48), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true });
            VisibleControls.Add(new Label() { Name = "SystemPopulation", Text = string.Empty, Position = new Microsoft.Xna.Framework.Vector2(16, 64), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true });
            VisibleControls.Add(new Label() { Name = "SystemPlanets", Text = string.Empty, Position = new Microsoft.Xna.Framework.Vector2(16, 80), Font = SessionContext.Fonts[PewPew.Resources.Main.Font_Small_Name], BackColor = Microsoft.Xna.Framework.Color.Black, ForeColor = Microsoft.Xna.Framework.Color.White, Visible = true });
        }

        /// <summary>
        /// Update depends on the label names given in the constructor; a renamed label makes Find
        /// return null and the text assignment fails.
        /// </summary>
        public override void Update(UpdateContext context)
        {
            // The shown sector is the coordinates minus the offsets, so (1952, 2081) is shown as
            // "Sector: 2,1".
            if (screen.CurrentSector != null)
                (VisibleControls.Find(label => label.Name == "SectorNumber") as Label).Text = "Sector: " + (screen.CurrentSector.Coordinates.X - 1950) + "," + (screen.CurrentSector.Coordinates.Y - 2080);
            // With no selection the system labels keep their last text. The population format
            // "###,0" shows 1234567 as "1,234,567" and 0 as "0".
            if (screen.SelectedSystem != null)
            {
                (VisibleControls.Find(label => label.Name == "SystemName") as Label).Text = screen.SelectedSystem.Star.Name + " (" + screen.SelectedSystem.Star.Type + ")";
                (VisibleControls.Find(label => label.Name == "SystemFaction") as Label).Text = screen.SelectedSystem.Faction.ToString();
                (VisibleControls.Find(label => label.Name == "SystemPopulation") as Label).Text = "Population: " + screen.SelectedSystem.Population.ToString("###,0");
                // Each satellite becomes its own line, " Name(Type)", and the list goes below a
                // "Planets:" line.
                StringBuilder builder = new StringBuilder();
                foreach (Planet p in screen.SelectedSystem.Star.Satellites)
                {
                    builder.Append(" ");
                    builder.Append(p.DisplayName);
                    builder.Append("(");
                    builder.Append(p.PlanetaryType);
                    builder.AppendLine(")");
                }
                (VisibleControls.Find(label => label.Name == "SystemPlanets") as Label).Text = "Planets: " + Environment.NewLine + builder;
            }
        }
    }
}
