/*
 * Checks the main menu shown at start and the failure path when the game cannot start. The first
 * test reads the menu's labels and the two preview ships through GameDriver.Field. The second
 * copies the built game without its Content folders, runs the copy as a separate dotnet process,
 * and checks both the message it writes to standard error and the log file it leaves under a home
 * directory pointed at the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PewEngine.Modules.Weapons;
using PewEngine.Ships;
using PewPew.Guis;
using PewPew.Screens;
using Ralvero.Common.UI;
using Xunit;

namespace PewPew.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void StartShowsTheMenuWithTwoFittedShips()
        {
            using (GameDriver game = new GameDriver())
            {
                MainScreen menu = game.Screen<MainScreen>();
                string[] texts = GameDriver.Field<MainMenuGui>(menu, "gui").VisibleControls.OfType<Label>().Select(label => label.Text).ToArray();
                Assert.Equal(new[] { "Select ship to start", "Eagle", "Press 1", "Banshee", "Press 2" }, texts.Take(5));
                // The sixth label is expected to begin with "v", after the five fixed texts.
                Assert.StartsWith("v", texts[5]);

                Ship eagle = GameDriver.Field<Ship>(menu, "shipOption1");
                Ship banshee = GameDriver.Field<Ship>(menu, "shipOption2");
                Assert.Equal("Eagle Mk I", eagle.Name);
                Assert.All(eagle.MountPoints.Take(5), mountPoint => Assert.True(mountPoint.IsOccupied));
                // Integer division: 1024 / 3 is 341 and 1024 / 3 * 2 is 682, not 683, so the
                // preview ships sit at those exact X positions.
                Assert.Equal(1024 / 3, eagle.Position.X);
                Assert.Equal(1024 / 3 * 2, banshee.Position.X);
                Assert.All(banshee.MountPoints.Take(7), mountPoint => Assert.True(mountPoint.IsOccupied));
                // Every ammo weapon on the Banshee must be fully loaded, and there must be exactly
                // three of them.
                Assert.All(banshee.GetActiveModules<AmmoWeapon>(), weapon => Assert.Equal(weapon.AmmoCapacity, weapon.AmmoLoaded));
                Assert.Equal(3, banshee.GetActiveModules<AmmoWeapon>().Count);
            }
        }

        [Fact]
        public void AGameThatCannotStartWritesItsErrorLog()
        {
            string built = Path.GetDirectoryName(typeof(PewPewGame).Assembly.Location);
            string copy = Directory.CreateTempSubdirectory().FullName;
            // Skips every file inside a folder named Content, so the copied game has no assets to
            // load.
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories).Where(file => !file.Contains(Path.DirectorySeparatorChar + "Content" + Path.DirectorySeparatorChar)))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(built, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(copy, "PewPew.dll")) { RedirectStandardError = true };
            // HOME points at the copy and XDG_CONFIG_HOME is removed, so the log is expected under
            // copy/.config/PewPew, where it is looked for below.
            start.Environment["HOME"] = copy;
            start.Environment.Remove("XDG_CONFIG_HOME");
            string[] shown;
            using (Process process = Process.Start(start))
            {
                // Standard error is read to the end before WaitForExit, since waiting first can
                // block if the process fills the pipe; the wait is capped at 60 seconds.
                shown = process.StandardError.ReadToEnd().Split(Environment.NewLine);
                Assert.True(process.WaitForExit(60000));
            }
            Assert.Equal("Catastrophic failure!", shown[0]);
            // Single requires exactly one matching log file, and the second line of standard error
            // must appear in it.
            string log = Directory.GetFiles(Path.Combine(copy, ".config", "PewPew"), "*-PewPew.txt").Single();
            Assert.Contains(shown[1], File.ReadAllText(log));
        }
    }
}
