// Ralvero.Common replacement: actors, actor pools, parallax layers and scenes.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;

namespace Ralvero.Common
{
    /// <summary>
    /// A thing placed in the world, drawn through its sprite at its Position and Angle.
    /// </summary>
    public abstract class Actor : CommonObject, IContextUpdatable, IContextDrawable, IDeepCloneable
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public Vector2 Position { get; set; }
        public float Angle { get; set; }

        [XmlIgnore]
        public ParallaxLayer ParallaxLayer { get; set; }

        protected abstract SpriteBase Graphic { get; }

        /// <summary>
        /// The sprite's bounds where the actor stands.
        /// </summary>
        [XmlIgnore]
        public Rectangle Bounds
        {
            get
            {
                if (Graphic == null) return new Rectangle((int)Position.X, (int)Position.Y, 0, 0);
                Graphic.Position = Position;
                return Graphic.Bounds;
            }
        }

        /// <summary>
        /// Whether the actor is within the view of its layer's camera; true outside a layer.
        /// </summary>
        public bool OnScreen
        {
            get { return ParallaxLayer == null || ParallaxLayer.IsOnScreen(Bounds); }
        }

        public virtual void Update(UpdateContext context)
        {
            if (Graphic != null) Graphic.Update(context.GameTime);
        }

        public virtual void Draw(DrawContext context)
        {
            if (Graphic == null) return;
            Graphic.Position = Position;
            Graphic.Rotation = Angle;
            Graphic.Draw(context);
        }

        public bool CollidesWith(Actor other, CollisionAccuracy accuracy, out Vector2 point)
        {
            Rectangle bounds = Bounds;
            Rectangle otherBounds = other.Bounds;
            Rectangle overlap = Rectangle.Intersect(bounds, otherBounds);
            point = new Vector2(overlap.Center.X, overlap.Center.Y);
            return bounds.Intersects(otherBounds);
        }

        public abstract object Clone();
    }

    public class Actor<T> : Actor where T : class
    {
        public Asset<T> Sprites { get; set; }

        public Asset<Sound> Sound { get; set; }

        [XmlIgnore]
        public T Sprite
        {
            get { return Sprites != null ? Sprites.AssetContainer : null; }
        }

        protected override SpriteBase Graphic
        {
            get { return Sprite as SpriteBase; }
        }

        /// <summary>
        /// A copy of the actor with its own sprites.
        /// </summary>
        public override object Clone()
        {
            Actor<T> clone = (Actor<T>)MemberwiseClone();
            if (Sprites != null) clone.Sprites = (Asset<T>)Sprites.Clone();
            if (Sound != null) clone.Sound = (Asset<Sound>)Sound.Clone();
            return clone;
        }
    }

    /// <summary>
    /// An animated effect taken from a pool: it plays its first animation once, then goes back.
    /// </summary>
    public class ReusableAnimatedActor : Actor<AnimationSet>, IPoolableActor
    {
        public void Activate(Vector2 position)
        {
            Position = position;
            Enabled = true;
            Visible = true;
            Sprite.QueueAnimation(Sprite.Animations[0].Name, true);
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);
            if (!Sprite.IsPlaying)
            {
                Enabled = false;
                Visible = false;
            }
        }
    }

    /// <summary>
    /// Disabled actors are free to be taken; enabled ones are in play.
    /// </summary>
    public class ActorPool
    {
        private readonly List<IPoolableActor> actors = new List<IPoolableActor>();

        public void AddActorToPool(IPoolableActor template, int count)
        {
            for (int i = 0; i < count; i++)
            {
                IPoolableActor actor = (IPoolableActor)template.Clone();
                actor.Enabled = false;
                actors.Add(actor);
            }
        }

        /// <summary>
        /// A free actor of type T, and of the given name when one is given; null if none is free.
        /// </summary>
        public T GetFirstAvailableActor<T>(string name = null) where T : class
        {
            return actors.FirstOrDefault(actor => !actor.Enabled && actor is T && (name == null || actor.Name == name)) as T;
        }

        public List<T> GetEnabledActors<T>()
        {
            return actors.Where(actor => actor.Enabled).OfType<T>().ToList();
        }
    }

    /// <summary>
    /// Actors drawn through the camera, moving Parallax times as fast as it.
    /// </summary>
    public class ParallaxLayer
    {
        private readonly Camera2d camera;
        private readonly List<Actor> items = new List<Actor>();

        public ParallaxLayer(Camera2d camera, Vector2 parallax)
        {
            this.camera = camera;
            Parallax = parallax;
        }

        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public Vector2 Parallax { get; private set; }

        public void Add(Actor actor)
        {
            actor.ParallaxLayer = this;
            items.Add(actor);
        }

        public void Clear()
        {
            items.Clear();
        }

        public List<Actor> GetEnabledItems()
        {
            return items.FindAll(item => item.Enabled);
        }

        public bool IsOnScreen(Rectangle bounds)
        {
            Vector2 topLeft = Vector2.Transform(new Vector2(bounds.X, bounds.Y), camera.GetViewMatrix(Parallax));
            Rectangle view = camera.Viewport.Bounds;
            return new Rectangle((int)topLeft.X, (int)topLeft.Y, bounds.Width, bounds.Height).Intersects(new Rectangle(0, 0, view.Width, view.Height));
        }

        /// <summary>
        /// Every item is updated, enabled or not, so an item can enable itself again.
        /// </summary>
        public void Update(UpdateContext context)
        {
            items.ForEach(item => item.Update(context));
        }

        public void Draw(DrawContext context)
        {
            context.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, camera.GetViewMatrix(Parallax));
            items.FindAll(item => item.Visible).ForEach(item => item.Draw(context));
            context.SpriteBatch.End();
        }
    }

    public class Scene : IContextUpdatable, IContextDrawable
    {
        protected SessionContext sessionContext;

        public Scene(SessionContext context)
        {
            sessionContext = context;
            ParallaxLayers = new List<ParallaxLayer>();
        }

        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public List<ParallaxLayer> ParallaxLayers { get; private set; }

        public virtual void Update(UpdateContext context)
        {
            ParallaxLayers.FindAll(layer => layer.Enabled).ForEach(layer => layer.Update(context));
        }

        public virtual void Draw(DrawContext context)
        {
            ParallaxLayers.FindAll(layer => layer.Visible).ForEach(layer => layer.Draw(context));
        }
    }
}
