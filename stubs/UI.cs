// Ralvero.Common replacement: the UI controls the game's screens are built from.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Ralvero.Common.Asset;

namespace Ralvero.Common.UI
{
    public enum HoritontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Middle = Center,
        Bottom
    }

    public class VisibleControl
    {
        public VisibleControl()
        {
            Visible = true;
        }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public virtual Vector2 Position { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// What the control occupies, for list layout.
        /// </summary>
        public virtual Vector2 Size
        {
            get { return Vector2.Zero; }
        }

        /// <summary>
        /// The offset from the control's top-left corner to its Position.
        /// </summary>
        public virtual Vector2 Origin
        {
            get { return Vector2.Zero; }
        }

        public virtual void Update(UpdateContext context)
        {
        }

        public virtual void Draw(DrawContext context)
        {
        }
    }

    /// <summary>
    /// Text drawn with its top-left corner at Position.
    /// </summary>
    public class Label : VisibleControl
    {
        public SpriteFont Font { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public string Text { get; set; }

        public override Vector2 Size
        {
            get { return Font != null ? Font.MeasureString(Text ?? string.Empty) : Vector2.Zero; }
        }

        public override void Draw(DrawContext context)
        {
            if (Font != null && !string.IsNullOrEmpty(Text))
            {
                Vector2 size = Size;
                // Behind the text in a batch sorted back to front as well as in one drawn in order.
                context.SpriteBatch.Draw(context.Pixel, new Rectangle((int)Position.X, (int)Position.Y, (int)size.X, (int)size.Y), null, BackColor, 0f, Vector2.Zero, SpriteEffects.None, 1f);
                context.SpriteBatch.DrawString(Font, Text, Position, ForeColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
            }
        }
    }

    /// <summary>
    /// A label whose text is drawn wrapped word by word to its width.
    /// </summary>
    public class WrapLabel : Label
    {
        private readonly int width;

        public WrapLabel(int width)
        {
            this.width = width;
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public override void Draw(DrawContext context)
        {
            string text = Text;
            if (text != null && Font != null)
            {
                Text = Wrap(text);
            }
            base.Draw(context);
            Text = text;
        }

        private string Wrap(string text)
        {
            StringBuilder wrapped = new StringBuilder();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    wrapped.Append('\n');
                }
                string line = string.Empty;
                foreach (string word in lines[i].Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Font.MeasureString(candidate).X > width)
                    {
                        wrapped.Append(line).Append('\n');
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                wrapped.Append(line);
            }
            return wrapped.ToString();
        }
    }

    public class Button : Label
    {
        private readonly Sprite sprite;
        private bool wasPressed;

        public Button(Sprite sprite, string text = "", SpriteFont font = null, Sprite hoverSprite = null, Sprite pressedSprite = null, Sprite disabledSprite = null)
        {
            this.sprite = sprite;
            Text = text;
            Font = font;
        }

        public event EventHandler<EventArgs> OnClicked;

        public override Vector2 Position
        {
            get { return sprite != null ? sprite.Position : base.Position; }
            set
            {
                base.Position = value;
                if (sprite != null) sprite.Position = value;
            }
        }

        public override Vector2 Size
        {
            get { return sprite != null ? new Vector2(sprite.Width, sprite.Height) : Vector2.Zero; }
        }

        public override Vector2 Origin
        {
            get { return Size / 2f; }
        }

        public override void Update(UpdateContext context)
        {
            MouseState mouse = context.CurrentMouseState;
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            if (wasPressed && !pressed && sprite != null && sprite.Bounds.Contains(mouse.X, mouse.Y))
            {
                EventHandler<EventArgs> handler = OnClicked;
                if (handler != null) handler(this, EventArgs.Empty);
            }
            wasPressed = pressed;
        }

        public override void Draw(DrawContext context)
        {
            if (sprite != null)
            {
                sprite.Draw(context);
            }
            if (Font != null && !string.IsNullOrEmpty(Text))
            {
                Vector2 size = Font.MeasureString(Text);
                context.SpriteBatch.DrawString(Font, Text, Position - size / 2f, ForeColor);
            }
        }
    }

    /// <summary>
    /// Rows of controls laid out in columns, RowHeight apart from Position down. With HasHeader
    /// the first row stays at the top while the others scroll. Once the rows outgrow Height, a
    /// list built with scroll sprites shows buttons at its right edge that scroll by one row.
    /// </summary>
    public class ListControl : VisibleControl
    {
        private class Column
        {
            public int Width;
            public HoritontalAlignment Horizontal;
            public VerticalAlignment Vertical;
        }

        private readonly int rowHeight;
        private readonly List<Column> columns = new List<Column>();
        private readonly List<VisibleControl[]> rows = new List<VisibleControl[]>();
        private readonly Button scrollUp;
        private readonly Button scrollDown;
        private int scroll;

        public ListControl(Vector2 position, int rowHeight, int padding, ContentManager content, string[] upSprites, string[] downSprites, int width, int height, bool scrollable)
            : this(position, rowHeight, scrollable)
        {
            Width = width;
            Height = height;
            if (scrollable && upSprites != null && upSprites.Length > 0 && downSprites != null && downSprites.Length > 0)
            {
                scrollUp = new Button((Sprite)content.Load<Sprite>(upSprites[0]).Clone()) { Visible = true, Name = "ScrollUp" };
                scrollDown = new Button((Sprite)content.Load<Sprite>(downSprites[0]).Clone()) { Visible = true, Name = "ScrollDown" };
                scrollUp.OnClicked += (sender, e) => scroll--;
                scrollDown.OnClicked += (sender, e) => scroll++;
            }
        }

        public ListControl(Vector2 position, int rowHeight, bool scrollable)
        {
            Position = position;
            this.rowHeight = rowHeight;
            Height = int.MaxValue;
            Controls = new List<VisibleControl>();
        }

        public bool Enabled { get; set; }
        public bool HasHeader { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Every control of every row.
        /// </summary>
        public List<VisibleControl> Controls { get; private set; }

        private int HeaderRows
        {
            get { return HasHeader && rows.Count > 0 ? 1 : 0; }
        }

        /// <summary>
        /// How many rows fit in Height, at least one.
        /// </summary>
        private int Capacity
        {
            get { return rowHeight > 0 ? Math.Max(1, Height / rowHeight) : rows.Count; }
        }

        private bool ScrollButtonsShown
        {
            get { return scrollUp != null && (long)rows.Count * rowHeight > Height; }
        }

        public void AddColumn(int width, HoritontalAlignment horizontal, VerticalAlignment vertical)
        {
            columns.Add(new Column { Width = width, Horizontal = horizontal, Vertical = vertical });
        }

        public void AddRow(params VisibleControl[] row)
        {
            rows.Add(row);
            Controls.AddRange(row);
        }

        public void ClearRows()
        {
            rows.Clear();
            Controls.Clear();
            scroll = 0;
        }

        /// <summary>
        /// Places the shown rows' controls in their cells and returns those rows, top to bottom.
        /// </summary>
        private List<VisibleControl[]> Layout()
        {
            int header = HeaderRows;
            int room = Math.Max(0, Capacity - header);
            scroll = Math.Max(0, Math.Min(scroll, rows.Count - header - room));

            List<VisibleControl[]> shown = new List<VisibleControl[]>();
            if (header > 0) shown.Add(rows[0]);
            for (int i = header + scroll; i < rows.Count && shown.Count < Capacity; i++)
            {
                shown.Add(rows[i]);
            }

            for (int r = 0; r < shown.Count; r++)
            {
                float y = Position.Y + r * rowHeight;
                float x = Position.X;
                VisibleControl[] row = shown[r];
                for (int c = 0; c < row.Length && c < columns.Count; c++)
                {
                    Column column = columns[c];
                    VisibleControl control = row[c];
                    if (control != null)
                    {
                        Vector2 size = control.Size;
                        Vector2 topLeft = new Vector2(x, y);
                        if (column.Horizontal == HoritontalAlignment.Center) topLeft.X += (column.Width - size.X) / 2f;
                        if (column.Horizontal == HoritontalAlignment.Right) topLeft.X += column.Width - size.X;
                        if (column.Vertical == VerticalAlignment.Center) topLeft.Y += (rowHeight - size.Y) / 2f;
                        if (column.Vertical == VerticalAlignment.Bottom) topLeft.Y += rowHeight - size.Y;
                        control.Position = topLeft + control.Origin;
                    }
                    x += column.Width;
                }
            }

            if (scrollUp != null)
            {
                scrollUp.Position = new Vector2(Position.X + Width - scrollUp.Size.X / 2f, Position.Y + scrollUp.Size.Y / 2f);
                scrollDown.Position = new Vector2(Position.X + Width - scrollDown.Size.X / 2f, Position.Y + Height - scrollDown.Size.Y / 2f);
            }
            return shown;
        }

        public override void Update(UpdateContext context)
        {
            foreach (VisibleControl[] row in Layout())
            {
                foreach (VisibleControl control in row)
                {
                    if (control != null && control.Visible) control.Update(context);
                }
            }
            if (ScrollButtonsShown)
            {
                scrollUp.Update(context);
                scrollDown.Update(context);
            }
        }

        public override void Draw(DrawContext context)
        {
            foreach (VisibleControl[] row in Layout())
            {
                foreach (VisibleControl control in row)
                {
                    if (control != null && control.Visible) control.Draw(context);
                }
            }
            if (ScrollButtonsShown)
            {
                scrollUp.Draw(context);
                scrollDown.Draw(context);
            }
        }
    }

    /// <summary>
    /// A set of controls updated and drawn together.
    /// </summary>
    public class GraphicalUI : IContextUpdatable, IContextDrawable
    {
        public GraphicalUI(SessionContext context)
        {
            VisibleControls = new List<VisibleControl>();
        }

        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public List<VisibleControl> VisibleControls { get; private set; }

        /// <summary>
        /// Goes over a copy of the list, since click handlers add and remove controls.
        /// </summary>
        public virtual void Update(UpdateContext context)
        {
            foreach (VisibleControl control in VisibleControls.ToArray())
            {
                if (control.Visible) control.Update(context);
            }
        }

        /// <summary>
        /// The caller has already begun the SpriteBatch.
        /// </summary>
        public virtual void Draw(DrawContext context)
        {
            foreach (VisibleControl control in VisibleControls.ToArray())
            {
                if (control.Visible) control.Draw(context);
            }
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// A mouse pointer: its sprite drawn with the top-left corner at the mouse.
    /// </summary>
    public class Cursor
    {
        private Vector2 position;

        public Sprite Sprite { get; set; }

        public void Update(UpdateContext context)
        {
            position = new Vector2(context.CurrentMouseState.X, context.CurrentMouseState.Y);
        }

        public void Draw(DrawContext context)
        {
            if (Sprite == null) return;
            Sprite.Position = position + new Vector2(Sprite.Width, Sprite.Height) / 2f;
            Sprite.Draw(context);
        }
    }
}
