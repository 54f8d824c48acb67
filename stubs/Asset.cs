// Ralvero.Common replacement: assets named by content path, sprites and animation sets.
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Asset
{
    internal interface IAsset
    {
        void Load(ContentManager content);
    }

    /// <summary>
    /// Holds an asset that data files name by its content path.
    /// </summary>
    public class Asset<T> : IAsset, IDeepCloneable where T : class
    {
        public string Name { get; set; }

        [XmlIgnore]
        public T AssetContainer { get; set; }

        void IAsset.Load(ContentManager content)
        {
            if (AssetContainer == null && Name != null)
            {
                AssetContainer = content.Load<T>(Name);
            }
        }

        /// <summary>
        /// The held asset is cloned too when it can be; textures are shared.
        /// </summary>
        public object Clone()
        {
            IDeepCloneable cloneable = AssetContainer as IDeepCloneable;
            return new Asset<T> { Name = Name, AssetContainer = cloneable != null ? (T)cloneable.Clone() : AssetContainer };
        }
    }

    public class Sound : IDeepCloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// What sprites and animation sets have in common: a place, a rotation, bounds, and drawing.
    /// </summary>
    public abstract class SpriteBase : IDeepCloneable
    {
        [XmlIgnore]
        public Vector2 Position { get; set; }

        [XmlIgnore]
        public float Rotation { get; set; }

        [XmlIgnore]
        public abstract Rectangle Bounds { get; }

        public abstract void Update(GameTime gameTime);

        public abstract void Draw(DrawContext context);

        public abstract object Clone();
    }

    /// <summary>
    /// A texture drawn centred on Position at Width by Height pixels, tinted with Color.
    /// </summary>
    public class Sprite : SpriteBase
    {
        public Sprite()
        {
            Color = Color.White;
        }

        public Asset<Texture2D> Texture { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Color Color { get; set; }
        public float LayerDepth { get; set; }

        public Vector2 TextureOrigin
        {
            get { return new Vector2(Width / 2f, Height / 2f); }
        }

        public override Rectangle Bounds
        {
            get { return new Rectangle((int)(Position.X - Width / 2f), (int)(Position.Y - Height / 2f), Width, Height); }
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(DrawContext context)
        {
            Texture2D texture = Texture.AssetContainer;
            context.SpriteBatch.Draw(texture, Position, null, Color, Rotation,
                new Vector2(texture.Width / 2f, texture.Height / 2f),
                new Vector2((float)Width / texture.Width, (float)Height / texture.Height), SpriteEffects.None, LayerDepth);
        }

        public override object Clone()
        {
            Sprite sprite = (Sprite)MemberwiseClone();
            sprite.Texture = (Asset<Texture2D>)Texture.Clone();
            return sprite;
        }
    }

    /// <summary>
    /// Frames shown in turn, FrameTime milliseconds each; a looping one starts over at its end.
    /// </summary>
    public class Animation
    {
        public Animation()
        {
            FrameTime = 100;
        }

        public string Name { get; set; }
        public List<Sprite> Sprites { get; set; }
        public int FrameTime { get; set; }
        public bool Loop { get; set; }

        internal int Frame;
        internal double Elapsed;

        public Sprite CurrentSpriteFrame
        {
            get { return Sprites[Frame]; }
        }

        public Animation Clone()
        {
            Animation animation = (Animation)MemberwiseClone();
            animation.Sprites = Sprites.ConvertAll(sprite => (Sprite)sprite.Clone());
            return animation;
        }
    }

    /// <summary>
    /// Named animations, played in the order they are queued. When the last one ends, the set
    /// shows the first frame of its first animation and IsPlaying turns false.
    /// </summary>
    public class AnimationSet : SpriteBase
    {
        private readonly Queue<Animation> queue = new Queue<Animation>();
        private Animation current;

        public List<Animation> Animations { get; set; }

        public bool IsPlaying
        {
            get { return current != null; }
        }

        private Sprite Frame
        {
            get { return current != null ? current.CurrentSpriteFrame : Animations[0].Sprites[0]; }
        }

        public override Rectangle Bounds
        {
            get
            {
                Rectangle size = Frame.Bounds;
                return new Rectangle((int)(Position.X - size.Width / 2f), (int)(Position.Y - size.Height / 2f), size.Width, size.Height);
            }
        }

        public Animation GetAnimationByName(string name)
        {
            return Animations.Find(animation => animation.Name == name);
        }

        /// <summary>
        /// With interrupt, the queue is emptied and the animation starts at once; otherwise it
        /// follows the queued ones, and a looping one ends at the end of its round.
        /// </summary>
        public void QueueAnimation(string name, bool interrupt = false)
        {
            Animation animation = GetAnimationByName(name);
            if (animation == null)
            {
                return;
            }
            if (interrupt)
            {
                queue.Clear();
                current = null;
            }
            queue.Enqueue(animation);
            if (current == null)
            {
                Next();
            }
        }

        private void Next()
        {
            current = queue.Count > 0 ? queue.Dequeue() : null;
            if (current != null)
            {
                current.Frame = 0;
                current.Elapsed = 0;
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (current == null)
            {
                return;
            }
            current.Elapsed += gameTime.ElapsedGameTime.TotalMilliseconds;
            while (current != null && current.Elapsed >= current.FrameTime)
            {
                current.Elapsed -= current.FrameTime;
                current.Frame++;
                if (current.Frame < current.Sprites.Count)
                {
                    continue;
                }
                current.Frame = 0;
                if (!current.Loop || queue.Count > 0)
                {
                    Next();
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            Sprite frame = Frame;
            frame.Position = Position;
            frame.Rotation = Rotation;
            frame.Draw(context);
        }

        public override object Clone()
        {
            AnimationSet set = new AnimationSet { Position = Position, Rotation = Rotation };
            set.Animations = Animations.ConvertAll(animation => animation.Clone());
            if (current != null)
            {
                set.current = set.GetAnimationByName(current.Name);
            }
            foreach (Animation animation in queue)
            {
                set.queue.Enqueue(set.GetAnimationByName(animation.Name));
            }
            return set;
        }
    }
}
