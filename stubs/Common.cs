// Ralvero.Common replacement (the maker's own game library is published nowhere): key bindings
// and the small interfaces and base types the game builds on.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Ralvero.Common
{
    public interface IContextUpdatable
    {
        bool Enabled { get; }
        void Update(UpdateContext context);
    }

    public interface IContextDrawable
    {
        bool Visible { get; }
        void Draw(DrawContext context);
    }

    public interface IDeepCloneable
    {
        object Clone();
    }

    public interface IKeyBindable
    {
        List<KeyBinding> KeyBindings { get; set; }
    }

    public interface IPoolableActor : IDeepCloneable
    {
        string Name { get; }
        bool Enabled { get; set; }
    }

    public interface ICollisionActor
    {
    }

    public interface IParallaxable
    {
    }

    public enum CollisionAccuracy
    {
        AABB
    }

    /// <summary>
    /// Base of the game objects that a UI control can carry in its Tag.
    /// </summary>
    public class CommonObject
    {
    }

    /// <summary>
    /// Runs OnPress when the key goes down, OnHold on every update while it is down and OnRelease
    /// when it comes up, judged from the context's current and last keyboard states.
    /// </summary>
    public class KeyBinding
    {
        public delegate void OnPress();
        public delegate void OnHold();
        public delegate void OnRelease();

        private readonly Keys key;
        private readonly OnPress onPress;
        private readonly OnHold onHold;
        private readonly OnRelease onRelease;

        public KeyBinding(Keys key, OnPress onPress = null, OnHold onHold = null, OnRelease onRelease = null)
        {
            this.key = key;
            this.onPress = onPress;
            this.onHold = onHold;
            this.onRelease = onRelease;
        }

        public void HandleInput(UpdateContext context)
        {
            bool down = context.CurrentKeyboardState.IsKeyDown(key);
            bool wasDown = context.LastKeyboardState.IsKeyDown(key);
            if (down && !wasDown && onPress != null) onPress();
            if (down && onHold != null) onHold();
            if (!down && wasDown && onRelease != null) onRelease();
        }
    }
}
