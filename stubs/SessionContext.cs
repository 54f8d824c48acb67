// Ralvero.Common replacement: the session's game component, which builds each frame's update
// and draw contexts, and the content manager that reads XML data assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;

namespace Ralvero.Common
{
    /// <summary>
    /// Builds the per-frame input and drawing state, and loads XML data assets. Initialize creates
    /// the camera, a white pixel texture and both contexts, so it must run before Update. Update
    /// moves the current keyboard and mouse states into the last ones and reads fresh ones through
    /// the replaceable delegates. Load returns a cached asset by its slash-normalized name, and
    /// uses the base loader when no .xml file exists. A parsed asset is cached, then walked through
    /// its collections and public read-write reference properties, and Load is called once on each
    /// IAsset found.
    /// </summary>
    public class UpdateContext
    {
        public GameTime GameTime { get; set; }
        public GraphicsDevice GraphicsDevice { get; set; }
        public Camera2d Camera { get; set; }
        public KeyboardState CurrentKeyboardState { get; set; }
        public KeyboardState LastKeyboardState { get; set; }
        public MouseState CurrentMouseState { get; set; }
        public MouseState LastMouseState { get; set; }
    }

    public class DrawContext
    {
        public SpriteBatch SpriteBatch { get; set; }
        public GraphicsDevice GraphicsDevice { get; set; }
        public Camera2d Camera { get; set; }

        /// <summary>
        /// A white pixel, for drawing plain rectangles.
        /// </summary>
        public Texture2D Pixel { get; set; }
    }

    public class SessionContext : GameComponent
    {
        public static Dictionary<string, SpriteFont> Fonts = new Dictionary<string, SpriteFont>();
        public static Random RandomObject = new Random();
        public static float MasterLevelMusic;
        public static float MasterLevelVolume;

        /// <summary>
        /// Where each frame's input is read from.
        /// </summary>
        public Func<KeyboardState> ReadKeyboard = Keyboard.GetState;
        public Func<MouseState> ReadMouse = Mouse.GetState;

        public SessionContext(Game game)
            : base(game)
        {
            // A new session starts without the fonts of an earlier one.
            Fonts.Clear();
            Content = new XmlContentManager(game.Services, "Content");
        }

        public ContentManager Content { get; private set; }
        public Camera2d Camera { get; private set; }
        public DrawContext DrawContext { get; private set; }
        public UpdateContext UpdateContext { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            GraphicsDevice device = Game.GraphicsDevice;
            Camera = new Camera2d(device.Viewport);
            Texture2D pixel = new Texture2D(device, 1, 1);
            pixel.SetData(new[] { Color.White });
            DrawContext = new DrawContext { SpriteBatch = new SpriteBatch(device), GraphicsDevice = device, Camera = Camera, Pixel = pixel };
            UpdateContext = new UpdateContext { GraphicsDevice = device, Camera = Camera, GameTime = new GameTime() };
        }

        public override void Update(GameTime gameTime)
        {
            UpdateContext.GameTime = gameTime;
            UpdateContext.LastKeyboardState = UpdateContext.CurrentKeyboardState;
            UpdateContext.CurrentKeyboardState = ReadKeyboard();
            UpdateContext.LastMouseState = UpdateContext.CurrentMouseState;
            UpdateContext.CurrentMouseState = ReadMouse();
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// Reads "asset.xml" with XmlSerializer where that file exists and the compiled .xnb
    /// otherwise. The XML root element may name a type derived from the one asked for, in the
    /// same namespace. Assets that an XML asset names by path are loaded with it.
    /// </summary>
    public class XmlContentManager : ContentManager
    {
        private readonly Dictionary<string, object> xmlAssets = new Dictionary<string, object>();

        public XmlContentManager(IServiceProvider services, string rootDirectory)
            : base(services, rootDirectory)
        {
        }

        public override T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            object asset;
            if (xmlAssets.TryGetValue(name, out asset))
            {
                return (T)asset;
            }

            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, name + ".xml");
            if (!File.Exists(path))
            {
                return base.Load<T>(name);
            }

            using (XmlReader reader = XmlReader.Create(path))
            {
                reader.MoveToContent();
                Type type = typeof(T).Assembly.GetType(typeof(T).Namespace + "." + reader.LocalName);
                if (type == null || !typeof(T).IsAssignableFrom(type))
                {
                    type = typeof(T);
                }
                asset = new XmlSerializer(type).Deserialize(reader);
            }
            xmlAssets[name] = asset;
            Resolve(asset, new HashSet<object>(ReferenceEqualityComparer.Instance));
            return (T)asset;
        }

        /// <summary>
        /// Walks the properties read from XML and loads every Asset named in them.
        /// </summary>
        private void Resolve(object item, HashSet<object> seen)
        {
            if (item == null || item is string || item.GetType().IsValueType || !seen.Add(item))
            {
                return;
            }
            IAsset asset = item as IAsset;
            if (asset != null)
            {
                asset.Load(this);
                return;
            }
            IEnumerable list = item as IEnumerable;
            if (list != null)
            {
                foreach (object element in list)
                {
                    Resolve(element, seen);
                }
                return;
            }
            foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && !property.PropertyType.IsValueType && !property.IsDefined(typeof(XmlIgnoreAttribute), true))
                {
                    Resolve(property.GetValue(item), seen);
                }
            }
        }
    }
}
