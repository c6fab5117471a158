// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Widgets), written from
// this library's calls: light-weight widgets drawn inside one WinForms control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    [Flags]
    public enum WidgetFlags
    {
        None = 0,
    }

    public class WidgetLayout
    {
        public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;

        public DockStyle Dock { get; set; }
    }

    public class WidgetMouseEventArgs : EventArgs
    {
        public WidgetMouseEventArgs(MouseButtons buttons, Point location)
        {
            Buttons = buttons;
            Location = location;
        }

        public MouseButtons Buttons { get; }

        /// <summary>
        /// Relative to the widget's top-left corner.
        /// </summary>
        public Point Location { get; }
    }

    /// <summary>
    /// A rectangle inside its parent (or, for the root, inside the hosting control) that paints
    /// itself and holds child widgets. Bounds are relative to the parent.
    /// </summary>
    public class Widget
    {
        private Rectangle _bounds;
        private WidgetLayout _layout = new WidgetLayout();

        // Distances to the parent's edges and the own size, taken when the bounds are set from
        // outside or the widget is attached; anchoring keeps them.
        private Padding _anchorMargins;
        private Size _anchorSize;

        protected Widget(WidgetFlags flags)
        {
            Flags = flags;
            Children = new ChildCollection(this);
        }

        public event EventHandler<WidgetMouseEventArgs> MouseDown;

        public Cursor Cursor { get; set; }

        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                SetBoundsCore(value);
                RecordAnchorMargins();
            }
        }

        public int Width => Bounds.Width;

        public WidgetLayout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value ?? new WidgetLayout();
                if (Parent != null)
                {
                    Parent.LayoutChildren();
                }
                else
                {
                    Adapter?.LayoutRoot();
                }
            }
        }

        public bool IsMouseOver { get; private set; }

        public IList<Widget> Children { get; }

        protected EventHandlerList Events { get; } = new EventHandlerList();

        /// <summary>
        /// Kept as given; nothing in this stand-in reads it.
        /// </summary>
        internal WidgetFlags Flags { get; }

        internal Widget Parent { get; private set; }

        /// <summary>
        /// Set on the root widget only, by the adapter that hosts it.
        /// </summary>
        internal ControlWidgetAdapter Adapter { get; set; }

        /// <summary>
        /// The bounds in the hosting control's coordinates.
        /// </summary>
        internal Rectangle ControlBounds
        {
            get
            {
                var location = Bounds.Location;
                for (var parent = Parent; parent != null; parent = parent.Parent)
                {
                    location.Offset(parent.Bounds.Location);
                }
                return new Rectangle(location, Bounds.Size);
            }
        }

        private ControlWidgetAdapter RootAdapter
        {
            get
            {
                var widget = this;
                while (widget.Parent != null)
                {
                    widget = widget.Parent;
                }
                return widget.Adapter;
            }
        }

        public void Invalidate()
        {
            RootAdapter?.Control.Invalidate(ControlBounds);
        }

        protected virtual void OnIsMouseOverChanged(EventArgs e)
        {
        }

        protected virtual void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
        {
        }

        internal void Render(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            OnRender(graphics, location, clipRectangle);
        }

        internal void SetIsMouseOver(bool value)
        {
            if (IsMouseOver != value)
            {
                IsMouseOver = value;
                OnIsMouseOverChanged(EventArgs.Empty);
            }
        }

        internal void RaiseMouseDown(WidgetMouseEventArgs e)
        {
            MouseDown?.Invoke(this, e);
        }

        /// <summary>
        /// Sets the bounds without taking new anchor distances (used by layout).
        /// </summary>
        internal void SetBoundsCore(Rectangle value)
        {
            if (_bounds == value)
            {
                return;
            }
            var sizeChanged = _bounds.Size != value.Size;
            Invalidate();
            _bounds = value;
            Invalidate();
            if (sizeChanged)
            {
                LayoutChildren();
            }
        }

        internal void RecordAnchorMargins()
        {
            Size parentSize;
            if (Parent != null)
            {
                parentSize = Parent.Bounds.Size;
            }
            else if (Adapter != null)
            {
                parentSize = Adapter.Control.ClientSize;
            }
            else
            {
                return;
            }
            _anchorMargins = new Padding(_bounds.Left, _bounds.Top, parentSize.Width - _bounds.Right, parentSize.Height - _bounds.Bottom);
            _anchorSize = _bounds.Size;
        }

        /// <summary>
        /// A child docked to fill takes the remaining area; the others follow their anchors.
        /// </summary>
        internal void LayoutChildren()
        {
            var area = new Rectangle(Point.Empty, Bounds.Size);
            foreach (var child in Children)
            {
                child.SetBoundsCore(child.Arrange(Bounds.Size, ref area));
            }
        }

        /// <summary>
        /// The bounds this widget should have in a parent of the given size; a widget docked to fill
        /// takes <paramref name="dockArea"/> and leaves nothing there.
        /// </summary>
        internal Rectangle Arrange(Size parentSize, ref Rectangle dockArea)
        {
            if (Layout.Dock == DockStyle.Fill)
            {
                var result = dockArea;
                dockArea = new Rectangle(dockArea.Location, Size.Empty);
                return result;
            }

            var anchor = Layout.Anchor;
            int x, width, y, height;
            ArrangeAxis(
                (anchor & AnchorStyles.Left) != 0, (anchor & AnchorStyles.Right) != 0,
                _anchorMargins.Left, _anchorMargins.Right, _anchorSize.Width, parentSize.Width, out x, out width);
            ArrangeAxis(
                (anchor & AnchorStyles.Top) != 0, (anchor & AnchorStyles.Bottom) != 0,
                _anchorMargins.Top, _anchorMargins.Bottom, _anchorSize.Height, parentSize.Height, out y, out height);
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Both edges anchored stretches; one edge keeps that distance; neither keeps the widget
        /// centred between its two distances.
        /// </summary>
        private static void ArrangeAxis(bool near, bool far, int nearMargin, int farMargin, int size, int parentSize, out int position, out int length)
        {
            if (near && far)
            {
                position = nearMargin;
                length = Math.Max(0, parentSize - nearMargin - farMargin);
            }
            else if (far)
            {
                length = size;
                position = parentSize - farMargin - size;
            }
            else if (near)
            {
                length = size;
                position = nearMargin;
            }
            else
            {
                length = size;
                position = nearMargin + (parentSize - nearMargin - farMargin - size) / 2;
            }
        }

        /// <summary>
        /// Sets and clears the parent of the widgets put in and taken out.
        /// </summary>
        private sealed class ChildCollection : Collection<Widget>
        {
            private readonly Widget _owner;

            public ChildCollection(Widget owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, Widget item)
            {
                Attach(item);
                base.InsertItem(index, item);
                Added(item);
            }

            protected override void SetItem(int index, Widget item)
            {
                if (item == this[index])
                {
                    return;
                }
                Attach(item);
                Detach(this[index]);
                base.SetItem(index, item);
                Added(item);
            }

            protected override void RemoveItem(int index)
            {
                Detach(this[index]);
                base.RemoveItem(index);
                _owner.LayoutChildren();
            }

            protected override void ClearItems()
            {
                foreach (var item in this)
                {
                    Detach(item);
                }
                base.ClearItems();
            }

            private void Attach(Widget item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }
                if (item.Parent != null || item.Adapter != null || item == _owner)
                {
                    throw new ArgumentException("The widget already has a parent.", nameof(item));
                }
                item.Parent = _owner;
            }

            private void Added(Widget item)
            {
                item.RecordAnchorMargins();
                _owner.LayoutChildren();
                item.Invalidate();
            }

            private static void Detach(Widget item)
            {
                item.Invalidate();
                item.Parent = null;
            }
        }
    }

    /// <summary>
    /// Hosts a widget tree in a control: paints it, lays it out on resize, tracks the mouse over it
    /// and passes mouse-downs to the widget under the mouse.
    /// </summary>
    public class ControlWidgetAdapter
    {
        private Widget _rootWidget;
        private List<Widget> _mouseOverPath = new List<Widget>();

        public ControlWidgetAdapter(Control control, bool flag)
        {
            Control = control ?? throw new ArgumentNullException(nameof(control));
            Flag = flag;
        }

        public Control Control { get; }

        /// <summary>
        /// The constructor's second argument. Its meaning is not visible from this library's calls
        /// (which pass false), so it is only kept here and changes nothing.
        /// </summary>
        internal bool Flag { get; }

        public Widget RootWidget
        {
            get
            {
                return _rootWidget;
            }
            set
            {
                if (_rootWidget == value)
                {
                    return;
                }
                if (value != null && (value.Parent != null || value.Adapter != null))
                {
                    throw new ArgumentException("The widget already has a parent or a host.", nameof(value));
                }
                if (_rootWidget != null)
                {
                    Control.Paint -= OnPaint;
                    Control.Resize -= OnResize;
                    Control.MouseMove -= OnMouseMove;
                    Control.MouseLeave -= OnMouseLeave;
                    Control.MouseDown -= OnMouseDown;
                    SetMouseOverPath(new List<Widget>());
                    _rootWidget.Invalidate();
                    _rootWidget.Adapter = null;
                }
                _rootWidget = value;
                if (_rootWidget != null)
                {
                    _rootWidget.Adapter = this;
                    _rootWidget.RecordAnchorMargins();
                    LayoutRoot();
                    Control.Paint += OnPaint;
                    Control.Resize += OnResize;
                    Control.MouseMove += OnMouseMove;
                    Control.MouseLeave += OnMouseLeave;
                    Control.MouseDown += OnMouseDown;
                    _rootWidget.Invalidate();
                }
            }
        }

        internal void LayoutRoot()
        {
            if (_rootWidget != null)
            {
                var area = Control.ClientRectangle;
                _rootWidget.SetBoundsCore(_rootWidget.Arrange(area.Size, ref area));
            }
        }

        private void OnResize(object sender, EventArgs e)
        {
            LayoutRoot();
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Paint(e.Graphics, _rootWidget, Point.Empty, e.ClipRectangle);
        }

        /// <summary>
        /// Parent first, then children; each is clipped to the invalidated area within itself and
        /// its ancestors.
        /// </summary>
        private static void Paint(Graphics graphics, Widget widget, Point parentLocation, Rectangle clipRectangle)
        {
            var bounds = widget.Bounds;
            bounds.Offset(parentLocation);
            var clip = Rectangle.Intersect(clipRectangle, bounds);
            if (clip.Width <= 0 || clip.Height <= 0)
            {
                return;
            }
            GraphicsState state = graphics.Save();
            graphics.SetClip(clip, CombineMode.Intersect);
            widget.Render(graphics, bounds.Location, clip);
            graphics.Restore(state);
            foreach (var child in widget.Children)
            {
                Paint(graphics, child, bounds.Location, clip);
            }
        }

        /// <summary>
        /// The widgets under the point, from the root down to the deepest; later children lie on
        /// top of earlier ones.
        /// </summary>
        private List<Widget> HitTest(Point point)
        {
            var path = new List<Widget>();
            var widget = _rootWidget;
            var location = Point.Empty;
            while (widget != null)
            {
                var bounds = widget.Bounds;
                bounds.Offset(location);
                if (!bounds.Contains(point))
                {
                    break;
                }
                path.Add(widget);
                location = bounds.Location;
                Widget next = null;
                for (var i = widget.Children.Count - 1; i >= 0; i--)
                {
                    var childBounds = widget.Children[i].Bounds;
                    childBounds.Offset(location);
                    if (childBounds.Contains(point))
                    {
                        next = widget.Children[i];
                        break;
                    }
                }
                widget = next;
            }
            return path;
        }

        private void SetMouseOverPath(List<Widget> path)
        {
            var oldPath = _mouseOverPath;
            _mouseOverPath = path;
            // Leaving first, deepest first; then entering, from the root down.
            for (var i = oldPath.Count - 1; i >= 0; i--)
            {
                if (!path.Contains(oldPath[i]))
                {
                    oldPath[i].SetIsMouseOver(false);
                }
            }
            foreach (var widget in path)
            {
                widget.SetIsMouseOver(true);
            }
        }

        private List<Widget> UpdateMouse(Point location)
        {
            var path = HitTest(location);
            SetMouseOverPath(path);
            var cursor = (path.Count > 0 ? path[path.Count - 1].Cursor : null) ?? Cursors.Default;
            if (Control.Cursor != cursor)
            {
                Control.Cursor = cursor;
            }
            return path;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            UpdateMouse(e.Location);
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            SetMouseOverPath(new List<Widget>());
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            var path = UpdateMouse(e.Location);
            if (path.Count > 0)
            {
                var widget = path[path.Count - 1];
                var bounds = widget.ControlBounds;
                var location = new Point(e.X - bounds.X, e.Y - bounds.Y);
                widget.RaiseMouseDown(new WidgetMouseEventArgs(e.Button, location));
            }
        }
    }
}
