/*
 * Checks the start of a game and the sector map it lands in. One test starts a full game with the
 * 1 key and compares the player's ship, star system and scene. The other builds sectors directly
 * and requires that the same coordinates always give the same systems.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine;
using PewEngine.Scenery;
using PewEngine.Universe;
using Xunit;

namespace PewPew.Tests
{
    public class StarSystemTests
    {
        [Fact]
        public void ReleasingOneEntersTheStartSystemInTheEagle()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartGame(Keys.D1);
                Assert.Equal("Eagle Mk I", Galaxy.Level.PlayerShip.Name);
                Assert.Equal(new Point(1952, 2081), Galaxy.Level.PlayerShip.Location.Sector.Coordinates);
                StarSystem system = Galaxy.Level.PlayerShip.Location.System;
                Assert.Equal(4, system.Index);
                StarSystemScene scene = (StarSystemScene)Galaxy.Level.Scene;
                Assert.Equal(system.Star.Name, scene.Star.Name);
                // Assert.Equal on two sequences compares them element by element, so the scene
                // must list the star's planets in the same order.
                Assert.Equal(system.Star.Satellites.Select(planet => planet.DisplayName), scene.Planets.Select(planet => planet.DisplayName));
            }
        }

        [Fact]
        public void ASectorAlwaysHoldsTheSystemsItsMapGivesAndNoneOffTheMap()
        {
            // No GameDriver runs in this test, so the galaxy is set up by hand before any Sector
            // is built.
            InitializeGalaxy.Initialize();
            Sector start = new Sector(new Point(1952, 2081));
            string[] systems = start.GetAllSystems().Select(system => system.Star.Name + system.Position).ToArray();
            Assert.Equal(5, systems.Length);
            // A second Sector at the same coordinates must give the same five systems, matched by
            // star name and position, and compare equal to the first.
            Assert.Equal(systems, new Sector(new Point(1952, 2081)).GetAllSystems().Select(system => system.Star.Name + system.Position));
            Assert.Equal(start, new Sector(new Point(1952, 2081)));
            // Two rows up, at y 2079, the map gives no systems at all.
            Assert.Empty(new Sector(new Point(1952, 2079)).GetAllSystems());
        }
    }
}
