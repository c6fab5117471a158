/*
 * Shows the available image source factories as a vertical list of clickable tabs, each with the
 * factory's icon and caption, and tracks a single selected tab. The WinForms control hosts one
 * root widget through a ControlWidgetAdapter; the root widget owns one tab widget per factory and
 * raises SelectedTabChanged, which the control re-raises as SelectedImageSourceFactoryChanged.
 * Assigning a new factory list rebuilds the tabs and selects the first one. The control erases no
 * background; the root widget fills it and each tab paints its own highlight, icon and text.
 */
using JetBrains.Annotations;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Widgets;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Argument = Dalledor.Verify.Argument;

// ReSharper disable LocalizableElement

namespace Recar2.Algorithms
{
    [DefaultEvent(nameof(SelectedImageSourceFactoryChanged))]
    [DefaultProperty(nameof(SelectedImageSourceFactory))]
    internal class ImageSourceSelectorControl : Control
    {
        /// <summary>
        /// This object is only a key into the control's Events list; it is static so every instance
        /// shares it, while the handlers themselves are stored per instance.
        /// </summary>
        private static readonly object SelectedImageSourceFactoryChangedEvent = new object();

        /// <summary>
        /// The adapter connects the WinForms control to the widget tree, which does all the drawing
        /// and mouse handling.
        /// </summary>
        private readonly ControlWidgetAdapter _adapter;
        private readonly ImageSourceSelectorWidget _widget;

        public event EventHandler SelectedImageSourceFactoryChanged
        {
            add
            {
                Events.AddHandler(SelectedImageSourceFactoryChangedEvent, value);
            }

            remove
            {
                Events.RemoveHandler(SelectedImageSourceFactoryChangedEvent, value);
            }
        }

        /// <summary>
        /// The delegate is null when no handler is attached, so the call is skipped.
        /// </summary>
        protected virtual void OnSelectedImageSourceFactoryChanged(EventArgs e)
        {
            var eventHandler = (EventHandler)Events[SelectedImageSourceFactoryChangedEvent];
            eventHandler?.Invoke(this, e);
        }

        /// <summary>
        /// The caption and icon are read from the factory on every paint, not copied into the tab.
        /// </summary>
        private class ImageSourceTabWidget : Widget
        {
            private bool _isSelected;

            public ImageSourceTabWidget([NotNull] IImageSourceFactory imageSourceFactory)
                : base(WidgetFlags.None)
            {
                Argument.IsNotNull(imageSourceFactory, nameof(imageSourceFactory));

                Cursor = Cursors.Hand;
                ImageSourceFactory = imageSourceFactory;
            }

            [NotNull]
            public IImageSourceFactory ImageSourceFactory { get; }

            public string Text => ImageSourceFactory.DisplayName;

            public Image Icon => ImageSourceFactory.Icon;

            public bool IsSelected
            {
                get
                {
                    return _isSelected;
                }
                set
                {
                    // A repaint is requested only when the flag actually changes.
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        Invalidate();
                    }
                }
            }

            protected override void OnIsMouseOverChanged(EventArgs e)
            {
                // A selected tab looks the same with or without hover, so only unselected tabs
                // repaint when the mouse enters or leaves.
                if (!IsSelected)
                {
                    Invalidate();
                }
                base.OnIsMouseOverChanged(e);
            }

            private static void FillAndDrawPath([NotNull] Graphics graphics, [NotNull] GraphicsPath path, Color fillColor, Color drawColor)
            {
                // The Graphics is shared with other widgets, so its smoothing mode is restored
                // afterwards; filling comes first so the border is drawn on top.
                SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                using (var brush = new SolidBrush(fillColor))
                {
                    graphics.FillPath(brush, path);
                }
                using (var pen = new Pen(drawColor))
                {
                    graphics.DrawPath(pen, path);
                }
                graphics.SmoothingMode = oldSmoothingMode;
            }

            [NotNull]
            private static GraphicsPath GetBorderGraphicsPath(Rectangle bounds)
            {
                // Builds a rounded rectangle whose 4x4 corner arcs are scaled to the current DPI.
                SizeF arcSize = DpiConverter.DefaultToCurrent.Rescale(new SizeF(4f, 4f));

                GraphicsPath path = new GraphicsPath();
                path.AddArc(new RectangleF(bounds.X, bounds.Y, arcSize.Width, arcSize.Height), 180, 90);
                // The right and bottom arcs are offset by one pixel so the one-pixel pen stays
                // inside the bounds; at 96 DPI with bounds (0, 0, 100, 62), the top-right arc box
                // starts at x = 100 - 1 - 4 = 95 and the bottom arcs at y = 57.
                path.AddArc(new RectangleF(bounds.Right - 1 - arcSize.Width, bounds.Y, arcSize.Width, arcSize.Height), -90, 90);
                path.AddArc(new RectangleF(bounds.Right - 1 - arcSize.Width, bounds.Bottom - 1 - arcSize.Height, arcSize.Width, arcSize.Height), 0, 90);
                path.AddArc(new RectangleF(bounds.X, bounds.Bottom - 1 - arcSize.Height, arcSize.Width, arcSize.Height), 90, 90);
                path.CloseFigure();
                return path;
            }

            private void Paint(Graphics graphics, Rectangle bounds)
            {
                // A selected tab gets a darker fill and border than a hovered one; any other tab
                // draws no highlight and shows the root widget's window-colored fill.
                if (IsSelected)
                {
                    using (GraphicsPath path = GetBorderGraphicsPath(bounds))
                    {
                        FillAndDrawPath(graphics, path, Color.FromArgb(255, 228, 138), Color.FromArgb(194, 132, 53));
                    }
                }
                else if (IsMouseOver)
                {
                    using (GraphicsPath path = GetBorderGraphicsPath(bounds))
                    {
                        FillAndDrawPath(graphics, path, Color.FromArgb(253, 233, 157), Color.FromArgb(241, 202, 88));
                    }
                }

                var icon = Icon;
                if (icon != null)
                {
                    // Width equals bounds.Width here, because OnRender builds the bounds from
                    // Bounds.Size; the icon is centered and sits 8 scaled pixels from the top.
                    var x = bounds.X + (Width - icon.Width) / 2;
                    var y = bounds.Y + DpiConverter.DefaultToCurrent.RescaleY(8);
                    graphics.DrawImage(icon, new Point(x, y));
                }
                if (!string.IsNullOrWhiteSpace(Text))
                {
                    // The caption is centered in a band the height of the scaled 24 pixels at the
                    // bottom; for a 62-pixel tab the band starts at y + 38.
                    var outerMargin = DpiConverter.DefaultToCurrent.RescaleY(24);
                    Rectangle textBounds = bounds;
                    var top = bounds.Height - outerMargin;
                    textBounds.Y += top;
                    textBounds.Height = outerMargin;
                    TextRenderer.DrawText(graphics, Text, SystemFonts.MessageBoxFont, textBounds, Color.Black,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }

            protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
            {
                // The location is where the adapter places the widget for this render, so the tab
                // paints at that location rather than at Bounds.Location.
                var widgetBounds = new Rectangle(location, Bounds.Size);
                Paint(graphics, widgetBounds);
            }
        }

        /// <summary>
        /// The root widget owns the tabs as its children and keeps at most one of them selected.
        /// </summary>
        private class ImageSourceSelectorWidget : Widget
        {
            private ImageSourceTabWidget _selectedTab;
            private IReadOnlyList<IImageSourceFactory> _imageSourceFactories;

            private static readonly object SelectedTabChangedEvent = new object();

            public event EventHandler SelectedTabChanged
            {
                add
                {
                    Events.AddHandler(SelectedTabChangedEvent, value);
                }

                remove
                {
                    Events.RemoveHandler(SelectedTabChangedEvent, value);
                }
            }

            protected virtual void OnSelectedTabChanged(EventArgs e)
            {
                Events.Raise(this, SelectedTabChangedEvent, e);
            }

            public ImageSourceSelectorWidget()
                : base(WidgetFlags.None)
            {
            }

            public IReadOnlyList<IImageSourceFactory> ImageSourceFactories
            {
                get
                {
                    return _imageSourceFactories;
                }
                set
                {
                    // The list is compared by reference, so assigning the same list instance again
                    // does not rebuild the tabs, even if its contents have changed.
                    if (_imageSourceFactories != value)
                    {
                        _imageSourceFactories = value;
                        // The selection is cleared before the old tabs are removed, and this
                        // raises SelectedTabChanged if a tab was selected.
                        SelectedTab = null;
                        Children.Clear();

                        if (_imageSourceFactories != null)
                        {
                            // The tabs are stacked from the top at the widget's current width and
                            // stretch with it; at 96 DPI three factories get y = 0, 62 and 124.
                            var tabHeight = DpiConverter.DefaultToCurrent.RescaleY(62);
                            var y = 0;
                            foreach (var imageSourceFactory in _imageSourceFactories)
                            {
                                var tab = new ImageSourceTabWidget(imageSourceFactory)
                                {
                                    Bounds = new Rectangle(0, y, Width, tabHeight),
                                    Layout = new WidgetLayout
                                    {
                                        Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right,
                                    }
                                };

                                // The first tab created becomes selected; a null or empty list
                                // leaves no tab selected.
                                if (SelectedTab == null)
                                {
                                    SelectedTab = tab;
                                }
                                Children.Add(tab);
                                y += tabHeight;

                                tab.MouseDown += OnTabMouseDown;
                            }
                        }
                    }
                }
            }

            private void OnTabMouseDown(object sender, WidgetMouseEventArgs e)
            {
                // Only the left mouse button changes the selection.
                if (e.Buttons == MouseButtons.Left)
                {
                    var tab = (ImageSourceTabWidget)sender;
                    SelectedTab = tab;
                }
            }

            public ImageSourceTabWidget SelectedTab
            {
                get
                {
                    return _selectedTab;
                }
                set
                {
                    // The old tab is cleared before the new one is marked, and the event fires
                    // only when the selection actually changes.
                    if (_selectedTab != value)
                    {
                        if (_selectedTab != null)
                        {
                            _selectedTab.IsSelected = false;
                        }
                        _selectedTab = value;
                        if (_selectedTab != null)
                        {
                            _selectedTab.IsSelected = true;
                        }
                        OnSelectedTabChanged(EventArgs.Empty);
                    }
                }
            }

            protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
            {
                // The control is Opaque and OnPaintBackground does nothing, so this fill is the
                // only thing that erases the area behind the tabs.
                graphics.FillRectangle(SystemBrushes.Window, clipRectangle);
            }
        }

        public ImageSourceSelectorControl()
        {
            // Every pixel is painted through the widget adapter, double buffered, with no separate
            // background erase.
            SetStyle(
                ControlStyles.Opaque |
                ControlStyles.UserPaint |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.AllPaintingInWmPaint,
                true);
            // The control does not take focus and does not act as a container for child controls.
            SetStyle(
                ControlStyles.ContainerControl |
                ControlStyles.Selectable,
                false);

            _adapter = new ControlWidgetAdapter(this, false);
            // The root widget fills the control, and the tabs anchored to it follow width changes.
            _adapter.RootWidget = _widget = new ImageSourceSelectorWidget
            {
                Layout = new WidgetLayout { Dock = DockStyle.Fill },
            };
            _widget.SelectedTabChanged += OnSelectedTabChanged;
        }

        /// <summary>
        /// The tab change is relayed as the control's public event with the same arguments.
        /// </summary>
        private void OnSelectedTabChanged(object sender, EventArgs e)
        {
            OnSelectedImageSourceFactoryChanged(e);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<IImageSourceFactory> ImageSourceFactories
        {
            get
            {
                return _widget.ImageSourceFactories;
            }
            set
            {
                _widget.ImageSourceFactories = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IImageSourceFactory SelectedImageSourceFactory
        {
            get
            {
                // Returns null when no tab is selected.
                return _widget.SelectedTab?.ImageSourceFactory;
            }
            set
            {
                if (value == null)
                {
                    _widget.SelectedTab = null;
                }
                else
                {
                    // The tab is matched by reference to the factory; a factory not in the list
                    // finds no tab, so the selection is cleared.
                    _widget.SelectedTab = _widget.Children
                        .OfType<ImageSourceTabWidget>()
                        .FirstOrDefault(t => t.ImageSourceFactory == value);
                }
            }
        }

        /// <summary>
        /// The background is left unerased on purpose, because the root widget's render covers it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Do nothing.
        }
    }
}
