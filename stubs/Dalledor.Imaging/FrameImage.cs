// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: an image control with frames the user can drag.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    /// <summary>
    /// An Image that draws its frames over the picture and lets the user move and resize them with
    /// the mouse, as far as each frame's Specified allows.
    /// </summary>
    public class FrameImage : Image
    {
        private const AnchorStyles AllEdges = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

        /// <summary>
        /// Client pixels around a frame line that still grab it.
        /// </summary>
        private const float Grip = 4;

        private readonly Queue<long> _updateTimes = new Queue<long>();
        private Frame _dragFrame;
        private AnchorStyles _dragEdges;
        private Rectangle _dragStartRect;
        private Point _dragStartPoint;

        public FrameImage()
        {
            Frames = new FrameCollection(this);
        }

        public IList<Frame> Frames { get; }

        public bool FPSVisible { get; set; }

        public Font CoordsFont { get; set; }

        public bool DoubleBuffer
        {
            get => DoubleBuffered;
            set => DoubleBuffered = value;
        }

        public Font FPSFont { get; set; }

        public FramePixel FramePixel { get; set; }

        protected override void OnMatrixUpdated()
        {
            long now = Stopwatch.GetTimestamp();
            _updateTimes.Enqueue(now);
            DropOldUpdates(now);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!Matrix.IsEmpty)
            {
                foreach (Frame frame in Frames)
                {
                    if (frame.Visible)
                        DrawFrame(e.Graphics, frame);
                }
            }

            if (FPSVisible)
            {
                DropOldUpdates(Stopwatch.GetTimestamp());
                TextRenderer.DrawText(e.Graphics, _updateTimes.Count + " fps", FPSFont ?? Font,
                    new Point(4, 4), Color.Yellow, Color.Black);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Enabled || e.Button != MouseButtons.Left)
                return;

            _dragFrame = HitTest(e.Location, out _dragEdges);
            if (_dragFrame != null)
            {
                _dragStartRect = _dragFrame.Rect;
                _dragStartPoint = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Enabled)
                return;

            // A drag ends when the button is no longer down, even if MouseUp never came.
            if (_dragFrame != null && (e.Button & MouseButtons.Left) == 0)
                _dragFrame = null;

            if (_dragFrame == null)
            {
                HitTest(e.Location, out AnchorStyles edges);
                Cursor = GetCursor(edges);
                return;
            }

            PointF start = ClientToImage(_dragStartPoint);
            PointF current = ClientToImage(e.Location);
            var delta = new Size((int)Math.Round(current.X - start.X), (int)Math.Round(current.Y - start.Y));
            _dragFrame.Drag(_dragStartRect, delta, _dragEdges);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragFrame = null;
        }

        private void DropOldUpdates(long now)
        {
            while (_updateTimes.Count > 0 && now - _updateTimes.Peek() > Stopwatch.Frequency)
                _updateTimes.Dequeue();
        }

        private void DrawFrame(Graphics graphics, Frame frame)
        {
            RectangleF rect = ImageToClient(frame.Rect);
            float inflate = FramePixel == FramePixel.OutsideExceptCorners ? frame.LineWidth / 2f : 0;
            rect.Inflate(inflate, inflate);
            using (var pen = new Pen(frame.Color, frame.LineWidth) { DashStyle = frame.DashStyle })
            {
                graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }

            if (!string.IsNullOrEmpty(frame.Text))
            {
                using (var brush = new SolidBrush(frame.Color))
                {
                    graphics.DrawString(frame.Text, CoordsFont ?? Font, brush, rect.X + inflate + 1, rect.Y + inflate + 1);
                }
            }
        }

        /// <summary>
        /// Finds the topmost visible frame under a client point and the edges a drag there would
        /// move (all four = move), as far as the frame's Specified allows.
        /// </summary>
        private Frame HitTest(Point point, out AnchorStyles edges)
        {
            edges = AnchorStyles.None;
            if (Matrix.IsEmpty)
                return null;

            for (int i = Frames.Count - 1; i >= 0; i--)
            {
                Frame frame = Frames[i];
                if (!frame.Visible || frame.Rect.Width <= 0 || frame.Rect.Height <= 0)
                    continue;

                RectangleF rect = ImageToClient(frame.Rect);
                float line = FramePixel == FramePixel.OutsideExceptCorners ? frame.LineWidth : 0;
                RectangleF outer = RectangleF.Inflate(rect, line + Grip, line + Grip);
                if (!outer.Contains(point))
                    continue;

                // Distances are measured to the middle of the drawn line.
                float tolerance = line / 2 + Grip;
                if ((frame.Specified & BoundsSpecified.Width) != 0)
                {
                    if (Math.Abs(point.X - (rect.Left - line / 2)) <= tolerance)
                        edges |= AnchorStyles.Left;
                    else if (Math.Abs(point.X - (rect.Right + line / 2)) <= tolerance)
                        edges |= AnchorStyles.Right;
                }
                if ((frame.Specified & BoundsSpecified.Height) != 0)
                {
                    if (Math.Abs(point.Y - (rect.Top - line / 2)) <= tolerance)
                        edges |= AnchorStyles.Top;
                    else if (Math.Abs(point.Y - (rect.Bottom + line / 2)) <= tolerance)
                        edges |= AnchorStyles.Bottom;
                }
                if (edges == AnchorStyles.None && (frame.Specified & BoundsSpecified.Location) != 0)
                    edges = AllEdges;
                if (edges != AnchorStyles.None)
                    return frame;
            }
            return null;
        }

        private static Cursor GetCursor(AnchorStyles edges)
        {
            switch (edges)
            {
                case AllEdges:
                    return Cursors.SizeAll;
                case AnchorStyles.Left:
                case AnchorStyles.Right:
                    return Cursors.SizeWE;
                case AnchorStyles.Top:
                case AnchorStyles.Bottom:
                    return Cursors.SizeNS;
                case AnchorStyles.Left | AnchorStyles.Top:
                case AnchorStyles.Right | AnchorStyles.Bottom:
                    return Cursors.SizeNWSE;
                case AnchorStyles.Right | AnchorStyles.Top:
                case AnchorStyles.Left | AnchorStyles.Bottom:
                    return Cursors.SizeNESW;
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// Makes the control the owner of every frame added, so frame changes repaint it.
        /// </summary>
        private sealed class FrameCollection : Collection<Frame>
        {
            private readonly FrameImage _owner;

            public FrameCollection(FrameImage owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, Frame item)
            {
                if (item == null) throw new ArgumentNullException(nameof(item));
                base.InsertItem(index, item);
                item.Owner = _owner;
                _owner.Invalidate();
            }

            protected override void SetItem(int index, Frame item)
            {
                if (item == null) throw new ArgumentNullException(nameof(item));
                this[index].Owner = null;
                base.SetItem(index, item);
                item.Owner = _owner;
                _owner.Invalidate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Owner = null;
                base.RemoveItem(index);
                _owner.Invalidate();
            }

            protected override void ClearItems()
            {
                foreach (Frame frame in this)
                    frame.Owner = null;
                base.ClearItems();
                _owner.Invalidate();
            }
        }
    }
}
