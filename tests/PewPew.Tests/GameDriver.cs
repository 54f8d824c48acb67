using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine.Store;
using Ralvero.Common;
using Ralvero.Common.Screen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PewPew.Tests
{
    /// <summary>
    /// Runs the real game a frame at a time, with the keys and mouse the test sets.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        private readonly HashSet<Keys> keys = new HashSet<Keys>();
        private MouseState mouse;

        public GameDriver()
        {
            // The store keeps its items in a static catalogue; those of an earlier game hold
            // textures of a device that is gone.
            typeof(StoreItems).GetField("all", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<string, IStoreItem>());
            Game = new PewPewGame();
            Session = Game.Components.OfType<SessionContext>().Single();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            Session.ReadKeyboard = () => new KeyboardState(keys.ToArray());
            Session.ReadMouse = () => mouse;
            Step(2);
        }

        public PewPewGame Game { get; private set; }
        public SessionContext Session { get; private set; }
        public ScreenManager Screens { get; private set; }

        public T Screen<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Game.RunOneFrame();
        }

        public void StepUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Game.RunOneFrame();
            Assert.True(done(), "not reached in " + maxFrames + " frames");
        }

        public void Hold(Keys key, int frames)
        {
            keys.Add(key);
            Step(frames);
            keys.Remove(key);
        }

        /// <summary>
        /// Presses the key for a frame, releases it, and lets the screens settle.
        /// </summary>
        public void Press(Keys key)
        {
            Hold(key, 1);
            Step(2);
        }

        public void Click(Vector2 position)
        {
            mouse = new MouseState((int)position.X, (int)position.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Step();
            mouse = new MouseState((int)position.X, (int)position.Y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Step();
        }

        /// <summary>
        /// Chooses a ship on the main menu and steps until the star system runs.
        /// </summary>
        public void StartGame(Keys ship)
        {
            Press(ship);
            StepUntil(() => Screen<Screens.GameplayScreen>() != null && Screens.GetScreens().Count == 2);
        }

        /// <summary>
        /// A private field of a screen or GUI, as the player sees it drawn.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
