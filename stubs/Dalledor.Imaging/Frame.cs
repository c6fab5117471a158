// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: a rectangle in image coordinates drawn over a FrameImage.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    /// <summary>
    /// A rectangle in image pixels. SetBounds applies MinSize, Ratio, the owner's image size and
    /// keeps the frame inside that image; applying its result again changes nothing.
    /// </summary>
    public class Frame
    {
        private readonly BoundsSpecified _fixedBounds;
        private BoundsSpecified _specified;
        private string _text;
        private bool _visible = true;

        public Frame(Rectangle rect, Color color, int lineWidth, DashStyle dashStyle, BoundsSpecified fixedBounds, BoundsSpecified changeableBounds)
        {
            Rect = rect;
            Color = color;
            LineWidth = lineWidth;
            DashStyle = dashStyle;
            _fixedBounds = fixedBounds;
            Specified = changeableBounds;
        }

        public event EventHandler SizeChanged;

        public event EventHandler LocationChanged;

        public Color Color { get; }

        public int LineWidth { get; }

        public DashStyle DashStyle { get; }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                Owner?.Invalidate();
            }
        }

        public Size MinSize { get; set; }

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                Owner?.Invalidate();
            }
        }

        /// <summary>
        /// What the user may change: X and Y move, Width and Height resize. Fixed bounds are masked out.
        /// </summary>
        public BoundsSpecified Specified
        {
            get => _specified;
            set => _specified = value & ~_fixedBounds;
        }

        public Rectangle Rect { get; private set; }

        public Size Size => Rect.Size;

        public Point Location => Rect.Location;

        /// <summary>
        /// Width / height kept by SetBounds; 0 leaves the sides free.
        /// </summary>
        public double Ratio { get; set; }

        /// <summary>
        /// The FrameImage whose Frames hold this frame, set by that collection.
        /// </summary>
        internal FrameImage Owner { get; set; }

        /// <summary>
        /// Sets the bounds after the rules. With a Ratio, <paramref name="specified" /> tells which
        /// side drives: Height alone means the height, anything else the width.
        /// </summary>
        public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            Size size = ConstrainSize(width, height, specified);
            Point location = ConstrainLocation(x, y, size);

            Rectangle old = Rect;
            Rect = new Rectangle(location, size);
            if (old == Rect)
                return;

            Owner?.Invalidate();
            if (old.Location != location)
                LocationChanged?.Invoke(this, EventArgs.Empty);
            if (old.Size != size)
                SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A user drag: moves the given edges of <paramref name="start" /> by <paramref name="delta" />
        /// image pixels (all four edges = move), keeping the opposite edges where they were.
        /// </summary>
        internal void Drag(Rectangle start, Size delta, AnchorStyles edges)
        {
            int dx = (_specified & BoundsSpecified.X) != 0 ? delta.Width : 0;
            int dy = (_specified & BoundsSpecified.Y) != 0 ? delta.Height : 0;
            const AnchorStyles all = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            if (edges == all)
            {
                SetBounds(start.X + dx, start.Y + dy, start.Width, start.Height, BoundsSpecified.Location);
                return;
            }

            Size image = ImageSize;
            int left = start.Left, top = start.Top, right = start.Right, bottom = start.Bottom;
            if ((edges & AnchorStyles.Left) != 0)
                left = Math.Max(0, Math.Min(left + delta.Width, right - 1));
            if ((edges & AnchorStyles.Right) != 0)
                right = Math.Min(image.IsEmpty ? int.MaxValue : image.Width, Math.Max(right + delta.Width, left + 1));
            if ((edges & AnchorStyles.Top) != 0)
                top = Math.Max(0, Math.Min(top + delta.Height, bottom - 1));
            if ((edges & AnchorStyles.Bottom) != 0)
                bottom = Math.Min(image.IsEmpty ? int.MaxValue : image.Height, Math.Max(bottom + delta.Height, top + 1));

            BoundsSpecified driver = (edges & (AnchorStyles.Left | AnchorStyles.Right)) != 0 ? BoundsSpecified.Width : BoundsSpecified.Height;
            Size size = ConstrainSize(right - left, bottom - top, driver);
            int x = (edges & AnchorStyles.Left) != 0 ? right - size.Width : left;
            int y = (edges & AnchorStyles.Top) != 0 ? bottom - size.Height : top;
            SetBounds(x, y, size.Width, size.Height, driver);
        }

        /// <summary>
        /// The owner's image size, or empty when there is no owner or its matrix is empty.
        /// </summary>
        private Size ImageSize => Owner == null || Owner.Matrix.IsEmpty ? Size.Empty : Owner.Matrix.Size;

        private bool HeightDrives(BoundsSpecified specified) =>
            (specified & BoundsSpecified.Height) != 0 && (specified & BoundsSpecified.Width) == 0;

        /// <summary>
        /// MinSize, then Ratio, then shrinking to the image. The result is a fixed point: the
        /// driving side is never changed by a second pass, and the other side is derived from it.
        /// </summary>
        private Size ConstrainSize(int width, int height, BoundsSpecified specified)
        {
            int w = Math.Max(width, MinSize.Width);
            int h = Math.Max(height, MinSize.Height);
            bool heightDrives = HeightDrives(specified);
            double ratio = Ratio;

            if (ratio > 0)
            {
                // The derived side is grown through the driving side when it falls below MinSize.
                if (heightDrives)
                {
                    w = (int)Math.Round(h * ratio);
                    if (w < MinSize.Width)
                    {
                        h = (int)Math.Ceiling(MinSize.Width / ratio);
                        w = (int)Math.Round(h * ratio);
                    }
                }
                else
                {
                    h = (int)Math.Round(w / ratio);
                    if (h < MinSize.Height)
                    {
                        w = (int)Math.Ceiling(MinSize.Height * ratio);
                        h = (int)Math.Round(w / ratio);
                    }
                }
            }

            Size image = ImageSize;
            if (image.IsEmpty)
                return new Size(w, h);

            if (ratio <= 0)
                return new Size(Math.Min(w, image.Width), Math.Min(h, image.Height));

            if (heightDrives)
            {
                h = Math.Min(h, image.Height);
                w = (int)Math.Round(h * ratio);
                if (w > image.Width)
                {
                    h = (int)Math.Floor(image.Width / ratio);
                    w = (int)Math.Round(h * ratio);
                }
            }
            else
            {
                w = Math.Min(w, image.Width);
                h = (int)Math.Round(w / ratio);
                if (h > image.Height)
                {
                    w = (int)Math.Floor(image.Height * ratio);
                    h = (int)Math.Round(w / ratio);
                }
            }
            return new Size(w, h);
        }

        private Point ConstrainLocation(int x, int y, Size size)
        {
            Size image = ImageSize;
            if (image.IsEmpty)
                return new Point(x, y);

            return new Point(
                Math.Max(0, Math.Min(x, image.Width - size.Width)),
                Math.Max(0, Math.Min(y, image.Height - size.Height)));
        }
    }
}
