// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Widgets), written from
// this library's calls: light-weight widgets drawn inside one WinForms control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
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

        public Point Location { get; }
    }

    public class Widget
    {
        protected Widget(WidgetFlags flags)
        {
        }

        public event EventHandler<WidgetMouseEventArgs> MouseDown;

        public Cursor Cursor { get; set; }

        public Rectangle Bounds { get; set; }

        public int Width => Bounds.Width;

        public WidgetLayout Layout { get; set; } = new WidgetLayout();

        public bool IsMouseOver { get; private set; }

        public IList<Widget> Children { get; } = new List<Widget>();

        protected EventHandlerList Events { get; } = new EventHandlerList();

        public void Invalidate()
        {
        }

        protected virtual void OnIsMouseOverChanged(EventArgs e)
        {
        }

        protected virtual void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
        {
        }
    }

    public class ControlWidgetAdapter
    {
        public ControlWidgetAdapter(Control control, bool flag)
        {
            Control = control;
        }

        public Control Control { get; }

        public Widget RootWidget { get; set; }
    }
}
