// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: a rectangle in image coordinates drawn over a FrameImage.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    public class Frame
    {
        public Frame(Rectangle rect, Color color, int lineWidth, DashStyle dashStyle, BoundsSpecified fixedBounds, BoundsSpecified changeableBounds)
        {
            Rect = rect;
            Color = color;
            LineWidth = lineWidth;
            DashStyle = dashStyle;
            Specified = changeableBounds;
        }

        public event EventHandler SizeChanged;

        public event EventHandler LocationChanged;

        public Color Color { get; }

        public int LineWidth { get; }

        public DashStyle DashStyle { get; }

        public string Text { get; set; }

        public Size MinSize { get; set; }

        public bool Visible { get; set; }

        public BoundsSpecified Specified { get; set; }

        public Rectangle Rect { get; private set; }

        public Size Size => Rect.Size;

        public Point Location => Rect.Location;

        public double Ratio { get; set; }

        public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            var old = Rect;
            Rect = new Rectangle(x, y, width, height);
            if (old.Location != Rect.Location) LocationChanged?.Invoke(this, EventArgs.Empty);
            if (old.Size != Rect.Size) SizeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
