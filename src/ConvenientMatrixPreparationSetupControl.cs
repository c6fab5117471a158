/*
 * Hosts a WinForms setup panel where the user picks an image source, watches its frames in a
 * FrameImage, and sets a processing area and two plate-size zones by dragging frames or by editing
 * percentage fields. Frame drags and field edits feed each other through one shared UpdateTracker;
 * while its scope is open the handlers skip their work, so writing one side from the other does
 * not echo back. Each matrix from the active source goes through UpdateDisplayedImageMatrix, which
 * lays out the frames again when the size changes, refreshes the zone previews and may start
 * asynchronous processing whose plates go to the display controller. CreateConfiguration turns the
 * edited state into a new configuration, which InternalApply hands to the context; the context
 * must be fresh, since the constructor freezes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Dalledor;
using Verify = Dalledor.Verify;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Recar2.UI;
using System.Linq;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using Image = Dalledor.Imaging.Image;
using NumericUpDown = System.Windows.Forms.NumericUpDown;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Setup control built on CommonSetupControl; the base class drives the Internal* overrides
    /// (update, apply, defaults, before/after setup), and this class keeps the frames on _image and
    /// the numeric fields in step with each other.
    /// </summary>
    internal sealed class ConvenientMatrixPreparationSetupControl : CommonSetupControl
    {
        #region Класс с данными для одной зоны с размерами пластины
        /// <summary>
        /// Binds one zone frame on the main image to its width and height percentage fields, its
        /// pixel-size label and its preview image, so that a change on any side updates the others.
        /// </summary>
        private sealed class PlateSizeSetupController
        {
            #region Поля

            /// <summary>
            /// The outer control's tracker, not a private one, so an update scope opened here also
            /// mutes the outer ROI handlers, and the reverse.
            /// </summary>
            private readonly UpdateTracker _updateTracker;

            #endregion

            #region События

            /// <summary>
            /// Raised at the end of every UpdateFrame; Initialize subscribes to it to recount
            /// matrix scales, rerun processing and raise the outer FramesSizeChanged.
            /// </summary>
            public event EventHandler FrameSizeChanged;
            private void OnFrameSizeChanged(EventArgs e)
            {
                var handler = FrameSizeChanged;
                if (handler != null) handler(this, e);
            }
            #endregion

            #region Инициализация и выход

            /// <summary>
            /// The frame, fields and label are given in from the outer control's designer fields;
            /// the constructor only stores them and subscribes to their change events, so their
            /// layout must already exist.
            /// </summary>
            public PlateSizeSetupController(
                UpdateTracker updateTracker,
                FrameImage frameImage, Frame zoneFrame, Frame roiFrame,
                Image zoneImage, NumericUpDown widthUpDown, NumericUpDown heightUpDown, Label pixelsInfoLabel)
            {
                _updateTracker = updateTracker;
                FrameImage = frameImage;
                ZoneFrame = zoneFrame;
                ROIFrame = roiFrame;
                ZoneImage = zoneImage;
                WidthUpDown = widthUpDown;
                HeightUpDown = heightUpDown;
                PixelsInfoLabel = pixelsInfoLabel;

                // Dragging or resizing the frame on the image comes back through UpdateFrame with
                // the matching BoundsSpecified value.
                ZoneFrame.LocationChanged += OnZoneFrameLocationChanged;
                ZoneFrame.SizeChanged += OnZoneFrameSizeChanged;
                // These handlers sit alongside the designer's own ValueChanged handlers on the
                // same fields, which only call Modify.
                WidthUpDown.ValueChanged += OnWidthValueChanged;
                HeightUpDown.ValueChanged += OnHeightValueChanged;
            }
            #endregion

            #region Обработчики событий

            /// <summary>
            /// Passes the frame's current rectangle to UpdateFrame, which clamps its size and
            /// pushes the result into the fields and the preview.
            /// </summary>
            private void OnZoneFrameLocationChanged(object sender, EventArgs e)
            {
                UpdateFrame(ZoneFrame.Rect, BoundsSpecified.Location);
            }

            private void OnZoneFrameSizeChanged(object sender, EventArgs e)
            {
                UpdateFrame(ZoneFrame.Rect, BoundsSpecified.Size);
            }

            #endregion

            #region Свойства

            /// <summary>
            /// Outer image whose Matrix is the source frame for every size and percentage
            /// calculation in this controller.
            /// </summary>
            private FrameImage FrameImage { get; }
            private Frame ZoneFrame { get; }
            private Frame ROIFrame { get; }
            private Image ZoneImage { get; }
            public NumericUpDown WidthUpDown { get; }
            public NumericUpDown HeightUpDown { get; }
            public Label PixelsInfoLabel { get; }

            #endregion

            #region Методы

            /// <summary>
            /// Copies the part of the source matrix that lies under both this zone frame and the
            /// ROI frame into the preview image, or clears the preview when nothing overlaps.
            /// </summary>
            public void UpdateZoneImageMatrix()
            {
                IImageMatrix matrix = FrameImage.Matrix;

                // A missing or too-small matrix gives nothing to copy, so the preview is emptied
                // instead of showing an old picture.
                if (MatrixIsConsideredEmpty(matrix))
                {
                    ZoneImage.Matrix.Clear();
                }
                else
                {
                    // The zone is cut first by the ROI and then by the matrix bounds. Example:
                    // matrix 1920x1080, ROI (192,0,1632,1080), zone (100,300,400,60) gives
                    // (192,300,308,60); a zone wholly left of the ROI gives a zero-size rectangle
                    // and the preview is cleared.
                    Rectangle boundsRect = Rectangle.Intersect(new Rectangle(Point.Empty, matrix.Size),
                        Rectangle.Intersect(ZoneFrame.Rect, ROIFrame.Rect));

                    if (boundsRect.Width > 0 && boundsRect.Height > 0)
                        matrix.CopyTo(ZoneImage.Matrix, boundsRect);
                    else
                        ZoneImage.Matrix.Clear();
                }

                // The preview controls are set to ManualUpdateRendererCache in the designer, so
                // without this call the new pixels would not be drawn.
                ZoneImage.InvalidateCache();
            }

            /// <summary>
            /// Выбирает ближайший допустимый для this.RealZone размер области, в пределах матрицы
            /// </summary>
            /// <remarks>
            /// На входе может быть произвольный (или пустой) прямоугольник.
            /// На выходе будет неотрицательный размер, который удовлетворяет ограничениям NumericUpDown
            /// и не выходит за пределы матрицы.
            /// </remarks>
            private static Size GetRealZoneSafeValue(IImageMatrix matrix, Rectangle rect)
            {
                // With no usable matrix, 10000 stands as the upper bound; otherwise the bound is
                // the room left from the rectangle's edge to the matrix edge.
                bool noMatrix = MatrixIsConsideredEmpty(matrix);

                // Example: matrix width 1920 and rect.X 1800 give an upper bound of 120 for the
                // width, whatever width was asked for; the lower bound is the configured minimum
                // zone width.
                int width = SolutionExtensions.GetSafeValueInRange(rect.Width,
                    ConvenientMatrixPreparationConfiguration.Minimum.RealZone.Width,
                    noMatrix ? 10000 : (matrix.Width - rect.X));
                int height = SolutionExtensions.GetSafeValueInRange(rect.Height,
                    ConvenientMatrixPreparationConfiguration.Minimum.RealZone.Height,
                    noMatrix ? 10000 : (matrix.Height - rect.Y));

                return new Size(width, height);
            }

            /// <summary>
            /// Устанавливает this.RealZone по указанному прямоугольнику
            /// с коррекцией для попадания в пределы matrix
            /// </summary>
            public void UpdateFrame(Rectangle rect, BoundsSpecified specified)
            {
                // The matrix is read once so the clamp, the percentage copy and the preview all
                // use the same frame even if the source swaps it meanwhile.
                IImageMatrix matrix = FrameImage.Matrix;

                // Only the size is clamped; rect.X and rect.Y are passed to SetBounds as given.
                Size size = GetRealZoneSafeValue(matrix, rect);
                // Устанавливаем скорректированный размер
                // с выставлением спецификатора, по которому имело место изменение
                ZoneFrame.SetBounds(rect.X, rect.Y, size.Width, size.Height, specified);
                // Shows the clamped pixel size through the outer control's localized format
                // string, which receives the width and then the height.
                PixelsInfoLabel.Text = string.Format(Locale.Current.Culture,
                    Locale.Current.GetString(LocalizationScope + "pixString"), size.Width, size.Height);

                // When a field handler caused this call it already holds a scope and copies the
                // values back itself; only frame drags and layout calls reach this branch and
                // refresh the percentage fields here.
                if (!_updateTracker.IsUpdating)
                {
                    using (_updateTracker.BeginUpdate())
                    {
                        // The scope keeps the field writes below from re-entering
                        // OnWidthValueChanged and OnHeightValueChanged.
                        CopyCurrentFrameSizeToProposed(matrix);
                    }
                }

                // The preview is refreshed after SetBounds, so it reflects the clamped frame
                // rather than the requested rectangle.
                UpdateZoneImageMatrix();
                OnFrameSizeChanged(EventArgs.Empty);
            }

            /// <summary>
            /// Определяет, какими будут размеры области, если применить текущие настройки из форматируемых полей.
            /// </summary>
            private Size GetProposedFrameSize(IImageMatrix matrix)
            {
                // Размеры зоны
                return ConvertToPixelSize(matrix, new SizeF(
                    (float)WidthUpDown.Value.FromPercent(), (float)HeightUpDown.Value.FromPercent()));
            }

            /// <summary>
            /// Устанавливает форматируемые поля в соответствии с фактическими размерами области
            /// </summary>
            /// <param name="matrix">Матрица, по отношению к которой идет расчет процентов</param>
            private void CopyCurrentFrameSizeToProposed(IImageMatrix matrix)
            {
                // Percentages are taken against the whole matrix, not the ROI. Example: a
                // 480-pixel-wide zone on a 1920-pixel matrix is a fraction of 0.25 before
                // ToPercent.
                WidthUpDown.Value = ((double)ZoneFrame.Size.Width / matrix.Width).ToPercent();
                HeightUpDown.Value = ((double)ZoneFrame.Size.Height / matrix.Height).ToPercent();
            }

            /// <summary>
            /// Turns a width edit into a frame resize and then writes back the width the frame
            /// actually accepted.
            /// </summary>
            private void OnWidthValueChanged(object sender, EventArgs args)
            {
                // Field writes made by this class under a scope must not be treated as user edits,
                // or frame and field would keep setting each other.
                if (_updateTracker.IsUpdating)
                    return;

                // Read before the emptiness check so the same matrix is used for the proposed size
                // and the copy-back.
                IImageMatrix matrix = FrameImage.Matrix;

                // Измнение ширины в мертвой матрице может привести к бесконечному циклу событий
                if (MatrixIsConsideredEmpty(matrix))
                    return;

                // The scope covers both the resize and the copy-back, so the fields written by
                // CopyCurrentFrameSizeToProposed do not call back into this handler.
                using (_updateTracker.BeginUpdate())
                {
                    // Равно ли "значение из элемента управления" тому, что уже установлено?
                    Size proposedSize = GetProposedFrameSize(matrix);
                    // Only the width is compared, so a height that differs merely by rounding does
                    // not trigger a resize from a width edit; the resize keeps the frame's
                    // location and passes both proposed dimensions.
                    if (proposedSize.Width != ZoneFrame.Size.Width)
                    {
                        // Устанавливаем размер
                        UpdateFrame(new Rectangle(ZoneFrame.Location, proposedSize), BoundsSpecified.Width);
                        // Поправляем параметры как это получилось (т.к. может быть скорректировано размерами виджета)
                        CopyCurrentFrameSizeToProposed(matrix);
                    }
                }
            }

            /// <summary>
            /// Mirror of OnWidthValueChanged for the height field, comparing only heights and
            /// resizing with BoundsSpecified.Height.
            /// </summary>
            private void OnHeightValueChanged(object sender, EventArgs args)
            {
                if (_updateTracker.IsUpdating)
                    return;

                IImageMatrix matrix = FrameImage.Matrix;

                // Измнение высоты в мертвой матрице может привести к бесконечному циклу событий
                if (MatrixIsConsideredEmpty(matrix))
                    return;

                using (_updateTracker.BeginUpdate())
                {
                    // Равно ли "значение из элемента управления" тому, что уже установлено?
                    Size proposedSize = GetProposedFrameSize(matrix);
                    // If the height already matches, nothing is resized and the field keeps the
                    // value the user typed.
                    if (proposedSize.Height != ZoneFrame.Size.Height)
                    {
                        // Устанавливаем размер
                        UpdateFrame(new Rectangle(ZoneFrame.Location, proposedSize), BoundsSpecified.Height);
                        // Поправляем параметры как это получилось (т.к. может быть скорректировано размерами виджета)
                        CopyCurrentFrameSizeToProposed(matrix);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Поля

        /// <summary>
        /// Shared placeholder matrix shown when there is no image source, so _image.Matrix is never
        /// set to null by UpdateDisplayedImageMatrix.
        /// </summary>
        private static IImageMatrix EmptyMatrix { get; } = new Matrix();
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        /// <summary>
        /// One tracker for the whole control, handed to both zone controllers in Initialize;
        /// IsUpdating reads it.
        /// </summary>
        private readonly UpdateTracker _updateTracker = new UpdateTracker();
        /// <summary>
        /// Receives the main image, recognized plates from ProcessImage and matrix scales from
        /// UpdateMatrixCount.
        /// </summary>
        private ConvenientImageVideoDisplayController _displayController;
        private Frame _frameRoi;
        private Frame _frameConvenient;
        private Frame _frameRealZone1;
        private Frame _frameRealZone2;
        /// <summary>
        /// Last matrix size seen by UpdateDisplayedImageMatrix; it starts as Size.Empty, so the
        /// first matrix with a real size triggers the frame layout.
        /// </summary>
        private Size _matrixSize;
        /// <summary>
        /// Starts true so that the frames begin hidden and _image disabled until a usable matrix
        /// arrives.
        /// </summary>
        private bool _currentMatrixIsEmpty = true;
        /// <summary>
        /// Keeps one configured source per factory for the life of the control, so switching back
        /// to a factory reuses its source and setup control; Apply, SetDefaults and Dispose go over
        /// every entry.
        /// </summary>
        private readonly Dictionary<IImageSourceFactory, ConfigurableImageSource> _imageSourcesCache =
            new Dictionary<IImageSourceFactory, ConfigurableImageSource>();
        /// <summary>
        /// Set only through ActiveImageSourceFactory, which also switches ImageSource and the
        /// hosted setup control.
        /// </summary>
        private IImageSourceFactory _activeImageSourceFactory;
        private IImageSource _imageSource;
        private ISetupControl _imageSourceSetupControl;
        /// <summary>
        /// Null when the context has no ImageProcessed value; ProcessImage then does nothing.
        /// </summary>
        private readonly SingleConcurrencyImageProcessor _imageProcessor;
        private PlateSizeSetupController _zone1Controller;
        private PlateSizeSetupController _zone2Controller;
        /// <summary>
        /// Both zone controllers, so previews can be refreshed together by UpdateRealZoneImages.
        /// </summary>
        private PlateSizeSetupController[] _zoneControllers;
        /// <summary>
        /// The active source's setup control as a WinForms control docked inside
        /// _pnlImageSourceSetupControlHost, or null if it is not a Control.
        /// </summary>
        private Control _hostedImageSourceSetupControl;
        /// <summary>
        /// Scope for every string key used here, including the nested controller's pixel label
        /// format.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
            string.Format("Recar2.Algorithms.{0}", nameof(ConvenientMatrixPreparationSetupControl)));
        #endregion
 
        #region Инициализация и выход
        /// <summary>
        /// The context is verified, frozen and stored before the designer layout is built, because
        /// Initialize reads the factories and the processor callback from it.
        /// </summary>
        public ConvenientMatrixPreparationSetupControl(ConvenientMatrixPreparationSetupContext context)
        {
            Dalledor.Verify.Argument.IsNotNull(context, nameof(context));
            // A frozen context has already served another control, so a second use is refused.
            Dalledor.Verify.Argument.IsFalse(context.IsFrozen, nameof(context), "Context cannot be reused.");

            
            context.Freeze();
            Context = context;
            // Wraps the context's ImageProcessed callback once, for all later ProcessImage calls.
            _imageProcessor = context.ImageProcessed != null
                ? new SingleConcurrencyImageProcessor(context.ImageProcessed)
                : null;
            // Localize and Initialize both touch designer fields, so they must run after
            // InitializeComponent.
            InitializeComponent();
            Localize();
            Initialize(context.IsAdvanced);
        }

        /// <summary>
        /// Releases the active source first, then every cached source and its setup control, then
        /// the display controller and the designer container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposed before the sources are released; ProcessImage checks IsDisposed after its
            // await and drops a result that comes back later.
            _imageProcessor?.Dispose();
            // Відключаємо поточне джерело зображення (IsActvie = false)
            // Вимагаємо закриття всіх форм налаштувань, що відображаються
            ActiveImageSourceFactory = null;
            // Вивільняємо всі кешовані джерела зображення та форми налаштувань до них

            foreach (var imageSource in _imageSourcesCache.Values)
            {
                (imageSource.ImageSource as IDisposable)?.Dispose();
                
                // Each cached setup control receives AfterSetup, matching the BeforeSetup it got
                // on activation, before it is disposed.
                if (imageSource.SetupControl != null)
                {
                    imageSource.SetupControl.AfterSetup();
                    ((IDisposable)imageSource.SetupControl)?.Dispose();
                }
            }

            // The display controller is disposed for both values of disposing, while components,
            // which owns _toolTip, is disposed only when disposing is true.
            DisplayController?.Dispose();
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Treats a matrix as unusable when it is null, reports IsEmpty, or is narrower or lower
        /// than the minimum ROI size; every pixel conversion in this class checks this first.
        /// </summary>
        private static bool MatrixIsConsideredEmpty(IImageMatrix imageMatrix)
        {
            return imageMatrix == null || imageMatrix.IsEmpty ||
                   imageMatrix.Width < ConvenientMatrixPreparationConfiguration.Minimum.Roi.Width ||
                   imageMatrix.Height < ConvenientMatrixPreparationConfiguration.Minimum.Roi.Height;
        }

        /// <summary>
        /// Switching the factory creates or reuses its cached source, runs its setup control's
        /// BeforeSetup and UpdateControl, and then makes that source and control current; null
        /// turns both off.
        /// </summary>
        private IImageSourceFactory ActiveImageSourceFactory
        {
            get { return _activeImageSourceFactory; }
            set
            {
                // Assigning the same factory again does nothing, so BeforeSetup is not called
                // twice for one activation.
                if (!ReferenceEquals(_activeImageSourceFactory, value))
                {
                    // Устанавливаем новый
                    _activeImageSourceFactory = value;
                    if (_activeImageSourceFactory != null)
                    {
                        ConfigurableImageSource imageSource;
                        // The first selection of a factory creates its source from the context;
                        // later selections take the cached one.
                        if (!_imageSourcesCache.TryGetValue(value, out imageSource))
                        {
                            // Кеш пуст, создаем новый экземпляр
                            imageSource = value.Create(Context);
                            _imageSourcesCache.Add(value, imageSource);
                        }

                        // Запускаем формы настройки датчиков
                        if (imageSource.SetupControl != null)
                        {
                            // Runs on every activation, including a return to a cached source, so
                            // its control is refreshed from current settings.
                            imageSource.SetupControl.BeforeSetup();
                            imageSource.SetupControl.UpdateControl();
                        }

                        // Source is switched before the setup control, so the new control is shown
                        // with its source already active.
                        ImageSource = imageSource?.ImageSource;
                        ImageSourceSetupControl = imageSource?.SetupControl;
                    }
                    else
                    {
                        // Happens from AfterSetup and Dispose as well as from the selector,
                        // turning the source off and hiding its control.
                        ImageSource = null;
                        ImageSourceSetupControl = null;
                    }
                }
            }
        }

        /// <summary>
        /// Swapping the source moves the matrix and video event subscriptions and IsActive from the
        /// old source to the new one, then shows the new source's matrix at once.
        /// </summary>
        private IImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                // Same-instance assignment is ignored, so handlers are never subscribed twice.
                if (!ReferenceEquals(_imageSource, value))
                {
                    // Убиваем событие показа результата датчика
                    if (_imageSource != null)
                    {
                        // The old source is turned off and fully unhooked before the field
                        // changes, so late events from it are not wired to this control.
                        _imageSource.IsActive = false;
                        _imageSource.ImageMatrixUpdated -= OnImageSourceImageMatrixChangedOrUpdated;
                        _imageSource.ImageMatrixChanged -= OnImageSourceImageMatrixChangedOrUpdated;
                        _imageSource.IsVideoChanged -= OnImageSourceIsVideoChanged;
                    }

                    // Устанавливаем новый
                    _imageSource = value;
                    // The new source is switched on and subscribed before the first
                    // UpdateDisplayedImageMatrix call.
                    if (_imageSource != null)
                    {
                        _imageSource.IsActive = true;
                        _imageSource.ImageMatrixChanged += OnImageSourceImageMatrixChangedOrUpdated;
                        _imageSource.ImageMatrixUpdated += OnImageSourceImageMatrixChangedOrUpdated;
                        _imageSource.IsVideoChanged += OnImageSourceIsVideoChanged;
                        // FPS is shown only for video sources; OnImageSourceIsVideoChanged keeps
                        // this current later.
                        _image.FPSVisible = _imageSource.IsVideo;
                    }
                    else
                    {
                        _image.FPSVisible = false;
                    }

                    // Runs for null too, which puts EmptyMatrix on the image and hides the frames.
                    UpdateDisplayedImageMatrix(_imageSource);
                }
            }
        }

        /// <summary>
        /// Re-reads the current source instead of the sender, so an event from a source already
        /// swapped out has no effect.
        /// </summary>
        private void OnImageSourceIsVideoChanged(object sender, EventArgs e)
        {
            _image.FPSVisible = ImageSource != null && ImageSource.IsVideo;
        }

        /// <summary>
        /// Both matrix events can come from a non-UI thread; the update is marshalled to _image's
        /// thread when needed.
        /// </summary>
        private void OnImageSourceImageMatrixChangedOrUpdated(object sender, EventArgs e)
        {
            // The sender is captured so the queued update can later be checked against whichever
            // source is current by then.
            IImageSource imageSource = (IImageSource)sender;
            // A disposed image has no handle to invoke on; the catch below covers disposal between
            // this check and BeginInvoke.
            if (!_image.IsDisposed)
            {
                try
                {
                    if (_image.InvokeRequired)
                    {
                        // BeginInvoke queues the update without blocking the source's thread.
                        _image.BeginInvoke((MethodInvoker)(() => UpdateDisplayedImageMatrix(imageSource)));
                    }
                    else
                    {
                        UpdateDisplayedImageMatrix(imageSource);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Puts the source's current matrix on the main image, lays out frames when its size
        /// changed, refreshes previews and reruns processing.
        /// </summary>
        private void UpdateDisplayedImageMatrix(IImageSource imageSource)
        {
            // A queued update from a source that is no longer current, or one arriving after
            // disposal, is dropped.
            if (ImageSource != imageSource || _image.IsDisposed)
                return;

            // A null source or null matrix falls back to EmptyMatrix, which counts as empty below.
            IImageMatrix matrix = imageSource?.ImageMatrix ?? EmptyMatrix;

            Size size = matrix.Size;
            // A source may refill the same matrix object; then only the render cache is dropped,
            // since _image is set to ManualUpdateRendererCache in the designer.
            if (_image.Matrix != matrix)
                _image.Matrix = matrix;
            else
                _image.InvalidateCache();

            // Set before the layout step so frame visibility and _image.Enabled already match the
            // new matrix.
            CurrentMatrixIsEmpty = MatrixIsConsideredEmpty(matrix);
            // _matrixSize is stored only after OnMatrixSizeChanged, so that call still sees the
            // previous size as prevSize.
            if (size != _matrixSize)
            {
                OnMatrixSizeChanged(matrix, _matrixSize);
                _matrixSize = size;
            }

            // Previews are redrawn on every matrix, not only on size changes, because the pixels
            // under the zones change with each frame.
            UpdateRealZoneImages();
            ProcessImage();
        }

        /// <summary>
        /// Toggling this shows or hides all four frames and enables or disables _image together;
        /// setting the same value does nothing.
        /// </summary>
        private bool CurrentMatrixIsEmpty
        {
            get { return _currentMatrixIsEmpty; }
            set
            {
                if (_currentMatrixIsEmpty != value)
                {
                    _currentMatrixIsEmpty = value;
                    _image.Enabled = !value;
                    _frameRoi.Visible = !value;
                    _frameConvenient.Visible = !value;
                    _frameRealZone1.Visible = !value;
                    _frameRealZone2.Visible = !value;
                }
            }
        }
        /// <summary>
        /// Swapping the setup control moves the Modified subscription and the show and hide calls
        /// to the new control, then hosts it in the panel.
        /// </summary>
        private ISetupControl ImageSourceSetupControl
        {
            get { return _imageSourceSetupControl; }
            set
            {
                // Same-instance assignment is ignored, so the control is not shown twice nor the
                // handler subscribed twice.
                if (!ReferenceEquals(_imageSourceSetupControl, value))
                {
                    if (_imageSourceSetupControl != null)
                    {
                        _imageSourceSetupControl.Modified -= OnImageSourceSetupControlModified;
                        // The old control is unhooked and told to hide before the new one is
                        // shown.
                        _imageSourceSetupControl.ControlHide();
                    }
                    _imageSourceSetupControl = value;
                    if (_imageSourceSetupControl != null)
                    {
                        // Modifications inside the source's control mark this whole setup as
                        // modified through Modify.
                        _imageSourceSetupControl.Modified += OnImageSourceSetupControlModified;
                        _imageSourceSetupControl.ControlShow();
                    }
                    // А теперь преобразуем и кое-что добавляем
                    HostedImageSourceSetupControl = value as Control;
                }
            }
        }

        /// <summary>
        /// Moves the hosted control in or out of _pnlImageSourceSetupControlHost by setting its
        /// Parent.
        /// </summary>
        private Control HostedImageSourceSetupControl
        {
            get { return _hostedImageSourceSetupControl; }
            set
            {
                if (!ReferenceEquals(_hostedImageSourceSetupControl, value))
                {
                    // Отцепляемся от хоста
                    if (_hostedImageSourceSetupControl != null)
                    {
                        // Clearing Parent removes the old control from the panel without disposing
                        // it; the cache still owns it.
                        _hostedImageSourceSetupControl.Parent = null;
                    }

                    // Добавляем в хост новый контрол (заменяем, если был)
                    _hostedImageSourceSetupControl = value;
                    if (_hostedImageSourceSetupControl != null)
                    {
                        // Filled docking makes the hosted control take the whole panel below the
                        // image.
                        _hostedImageSourceSetupControl.Dock = DockStyle.Fill;
                        _hostedImageSourceSetupControl.Parent = _pnlImageSourceSetupControlHost;
                    }
                }
            }
        }

        /// <summary>
        /// Оповещает о том, что размер кадра (или нескольких) изменился
        /// </summary>
        public event EventHandler FramesSizeChanged;

        /// <summary>
        /// Frozen context given to the constructor; Configuration and the properties below read
        /// through it.
        /// </summary>
        private ConvenientMatrixPreparationSetupContext Context { get; }

        /// <summary>
        /// Provider whose Algorithm computes the matrix scales in UpdateMatrixCount.
        /// </summary>
        private ConvenientMatrixPreparationProvider Provider => Context.Provider;

        private ConvenientMatrixPreparationConfiguration Configuration => Context.Configuration;

        private IReadOnlyList<IImageSourceFactory> ImageSourceFactories => Context.ImageSourceFactories;

        /// <summary>
        /// True while any scope of the shared tracker is open, from this control or from a zone
        /// controller.
        /// </summary>
        private bool IsUpdating => _updateTracker.IsUpdating;

        /// <summary>
        /// Binds _image to the new controller after clearing it from the old one; there is no
        /// same-instance check, so reassigning unbinds and rebinds the same controller.
        /// </summary>
        private ConvenientImageVideoDisplayController DisplayController
        {
            get { return _displayController; }
            set
            {
                // Обновление модели: отвязываем изображение от старого объекта
                if (_displayController != null)
                {
                    _displayController.Image = null;
                }
                _displayController = value;
                if (_displayController != null)
                {
                    _displayController.Image = _image;
                }
            }
        }

        /// <summary>
        /// Loads every field from the stored configuration inside one update scope, so the field
        /// handlers do not rewrite frames or start processing while the fields are loaded.
        /// </summary>
        protected override void InternalUpdateControl()
        {
            // Read once so every field is loaded from the same configuration instance.
            ConvenientMatrixPreparationConfiguration configuration = Configuration;

            // Используем собственный трекер, чтобы скоординировать обновление свойств
            using (_updateTracker.BeginUpdate())
            {
                // Обработка в целом (физическая камера)
                _chkIsProcessing.Checked = configuration.IsProcessing;

                // Приостановка основной обработки
                _chkIsSuspendMainProcessing.Checked = configuration.IsSuspendMainProcessing;

                // Обработка площади (зона инетереса)

                Cropping roiCut = configuration.ProcessArea;

                // Если заданы пиксели, то преобразуем эти числа в доли кадра

                Double cutLeft = roiCut.Left < 1 ? roiCut.Left : _image.Matrix.Width != 0 ? roiCut.Left / _image.Matrix.Width : 0;
                Double cutTop = roiCut.Top < 1 ? roiCut.Top : _image.Matrix.Height != 0 ? roiCut.Top / _image.Matrix.Height : 0;
                Double cutRight = roiCut.Right < 1 ? roiCut.Right : _image.Matrix.Width != 0 ? roiCut.Right / _image.Matrix.Width : 0;
                Double cutBottom = roiCut.Bottom < 1 ? roiCut.Bottom : _image.Matrix.Height != 0 ? roiCut.Bottom / _image.Matrix.Height : 0;

                    // The four cut values above are read as fractions when below 1 and otherwise
                    // as pixels divided by the current matrix dimension, falling back to 0 while
                    // that dimension is 0. Example: a stored Left of 192 with a 1920-pixel-wide
                    // matrix becomes 0.1 before ToPercent.
                    _txtRoiCutLeft.Value = cutLeft.ToPercent();
                    _txtRoiCutTop.Value = cutTop.ToPercent();
                    _txtRoiCutRight.Value = cutRight.ToPercent();
                    _txtRoiCutBottom.Value = cutBottom.ToPercent();

                // Размеры зон
                UpdateControlsAfterChangeMatrix(_image.Matrix);
                // Установка области в пренциональных значениях
                UpdateRoiFrame();

                // Соотношение сторон

                _chkKeepAspectRatio.Checked = configuration.IsAspectRatio;

                // Количество матриц (доп. настройка)

                _txtMatrixesCount.Value = configuration.MatrixesCount;

                // Обрабатывать все матрицы (доп. настройка)

                _chkIsProcessAllMatrixes.Checked = configuration.IsProcessAllMatrixes;

                // Needed here because _chkKeepAspectRatio_CheckedChanged returns before applying
                // the ratio while a scope is open.
                ApplyAspectRatio();

                // Источник изображения
                ActiveImageSourceFactory = _imageSourceSelector.SelectedImageSourceFactory;
            }
        }

        /// <summary>
        /// Applies each cached source's setup control, not only the active one, then stores a
        /// configuration built from the current fields and frames.
        /// </summary>
        protected override bool InternalApply()
        {
            // Cached sources the user visited but left are applied as well.
            foreach (var imageSource in _imageSourcesCache.Values)
            {
                imageSource.SetupControl?.Apply();
            }

            // A new configuration object is passed to the context; the instance read through
            // Configuration is not changed here.
            Context.UpdateConfiguration(CreateConfiguration());
            // Always reports success; failures would have to come out of the calls above.
            return true;
        }

        /// <summary>
        /// Resets cached source controls that support it, resets the stored configuration in place,
        /// reloads the fields and lays the frames out again from the defaults.
        /// </summary>
        protected override void InternalSetDefaults()
        {
            foreach (var imageSource in _imageSourcesCache.Values)
            {
                // A source control reporting SupportsSetDefaults false keeps its settings.
                if (imageSource.SetupControl != null && imageSource.SetupControl.SupportsSetDefaults)
                {
                    imageSource.SetupControl.SetDefaults();
                }
            }

            // Unlike InternalApply, this changes the context's configuration object itself.
            Configuration.SetDefaults();
            UpdateControl();
            // Runs after the fields are reloaded so the frames are placed from the default zones;
            // it does nothing while the matrix is empty.
            UpdateFramesAndUI(_image.Matrix);
            // Defaults count as a change to be applied.
            Modify();
        }

        /// <summary>
        /// While this setup is open, the external processing is suspended or resumed as the stored
        /// configuration says.
        /// </summary>
        protected override void InternalBeforeSetup()
        {
            if (ExternalProcessing != null)
                ExternalProcessing.IsSuspendProcessing = Configuration.IsSuspendMainProcessing;
        }

        /// <summary>
        /// Closing setup turns the source off and always lets the external processing run again,
        /// whatever the checkbox showed.
        /// </summary>
        protected override void InternalAfterSetup()
        {
            ActiveImageSourceFactory = null;
            if (ExternalProcessing != null)
                ExternalProcessing.IsSuspendProcessing = false;
        }

        /// <summary>
        /// Sets the control's text in the same %key% form as the designer texts, localizes the
        /// control under LocalizationScope, then attaches localized tooltips under the same scope.
        /// </summary>
        private void Localize()
        {
            Text = "%ConvenientMatrixPreparationSetup%";
            this.Localize(LocalizationScope);

            _toolTip.SetLocalizedToolTip(_chkIsProcessAllMatrixes, LocalizationScope + "ProcessAllMatrixesTip");
            _toolTip.SetLocalizedToolTip(_txtMatrixesCount, LocalizationScope + "MatrixesCountTip");

            _toolTip.SetLocalizedToolTip(_txtRealZone2Width, LocalizationScope + "RealZone2WidthTip");
            _toolTip.SetLocalizedToolTip(_txtRealZone2Height, LocalizationScope + "RealZone2HeightTip");
            _toolTip.SetLocalizedToolTip(_txtRealZone1Height, LocalizationScope + "RealZone1HeightTip");
            _toolTip.SetLocalizedToolTip(_txtRealZone1Width, LocalizationScope + "RealZone1WidthTip");
            _toolTip.SetLocalizedToolTip(_chkKeepAspectRatio, LocalizationScope + "AspectRatioTip");

            _toolTip.SetLocalizedToolTip(_txtRoiCutRight, LocalizationScope + "ProcessAreaCutRightTip");
            _toolTip.SetLocalizedToolTip(_txtRoiCutLeft, LocalizationScope + "ProcessAreaCutLeftTip");
            _toolTip.SetLocalizedToolTip(_txtRoiCutTop, LocalizationScope + "ProcessAreaCutTopTip");
            _toolTip.SetLocalizedToolTip(_txtRoiCutBottom, LocalizationScope + "ProcessAreaCutBottomTip");

            _toolTip.SetLocalizedToolTip(_chkIsSuspendMainProcessing, LocalizationScope + "IsSuspendMainProcessingTip");
            _toolTip.SetLocalizedToolTip(_chkIsProcessing, LocalizationScope + "IsProcessingTip");
        }

        /// <summary>
        /// Runs recognition on the current matrix with the settings now on screen and shows the
        /// plates; as an async void it returns to the caller at the first await, and each call
        /// starts from scratch.
        /// </summary>
        private async void ProcessImage()
        {
            // Обработка возможна:
            //   1. есть источник изображения
            //   2. есть обработчик изображения
            if (ImageSource == null ||
                _imageProcessor == null)
                return;

            // Проверка активности обработки
            if (!_chkIsProcessing.Checked || ImageSource.IsVideo)
            {
                // Clears shown plates when processing is unchecked or the source is video, so old
                // results do not stay on a live picture.
                if (DisplayController != null)
                    DisplayController.Plates = null;
                return;
            }

            // Создание конфигурации
            ConvenientMatrixPreparationConfiguration configuration = CreateConfiguration();

            // Асинхронная обработка текущего изображения
            ImageProcessingResult result = 
                await _imageProcessor.ProcessImageAsync(ImageSource?.ImageMatrix, configuration);

            // Если форму закрыли уже после асинхронного вызова, очень глупо вызывать метод виджета
            if (IsDisposed || result.WasCanceled)
                return;
            // Reached only for a result that was not cancelled while the control is still alive;
            // the plates replace those shown before.
            if (DisplayController != null)
                DisplayController.Plates = result.Plates;
        }

        /// <summary>
        /// Создает Configuration на основе выставленных положений областей
        /// </summary>
        private ConvenientMatrixPreparationConfiguration CreateConfiguration()
        {
            // Built from the image's current matrix so frame locations and pixel cuts are turned
            // into fractions of that exact frame.
            IImageMatrix matrix = _image.Matrix;

            // ROI             
            double roiCutLeft = _txtRoiCutLeft.Value.FromPercent();
            double roiCutTop = _txtRoiCutTop.Value.FromPercent();
            double roiCutRight = _txtRoiCutRight.Value.FromPercent();
            double roiCutBottom = _txtRoiCutBottom.Value.FromPercent();

            Cropping newRoiCut;
            {
                // A cut of 1 or more after FromPercent is taken as pixels and divided by the
                // matrix size; with a zero-size matrix the raw value is kept. Example: 192 on a
                // 1920-wide matrix gives 0.1.
                Double cutLeft = roiCutLeft < 1 ? roiCutLeft : matrix.Width != 0 ? roiCutLeft / matrix.Width : roiCutLeft;
                Double cutTop = roiCutTop < 1 ? roiCutTop : matrix.Height != 0 ? roiCutTop / matrix.Height : roiCutTop;
                Double cutRight = roiCutRight < 1 ? roiCutRight : matrix.Width != 0 ? roiCutRight / matrix.Width : roiCutRight;
                Double cutBottom = roiCutBottom < 1 ? roiCutBottom : matrix.Height != 0 ? roiCutBottom / matrix.Height : roiCutBottom;

                newRoiCut = new Cropping(cutLeft, cutTop, cutRight, cutBottom);
            }

            // Плоскость с размеров пластины

            SizeF realZoneLogical1 = new SizeF(
                (float)_txtRealZone1Width.Value.FromPercent(), 
                (float)_txtRealZone1Height.Value.FromPercent());

            // Zone sizes come straight from the fields as fractions of the matrix, not from the
            // frames, so the stored size is what the user typed.
            SizeF realZoneLogical2 = new SizeF(
                (float)_txtRealZone2Width.Value.FromPercent(),
                (float)_txtRealZone2Height.Value.FromPercent());

            // Формирование реальной области
            RectangleF proposedRealZone1, proposedRealZone2;
            // Without a usable matrix there are no pixel frames to read, so the locations stored
            // earlier are kept.
            if (MatrixIsConsideredEmpty(matrix))
            {
                // Не утруждаем себя пересчетом, то что получилось - то и есть
                proposedRealZone1 = new RectangleF(Configuration.RealZone1.Location, realZoneLogical1);
                proposedRealZone2 = new RectangleF(Configuration.RealZone2.Location, realZoneLogical2);
            }
            else
            {
                // Т.к. может не совпадать алгоритм округления с тем, что положено при передаче в
                // виджет (т.е. в значениях есть рассогласование), то рассматриваем положение, полученное
                // виджетом после передачи наших требований к размеру и размеру его холста
                proposedRealZone1 = new RectangleF(ConvertToFraction(matrix, _frameRealZone1.Rect.Location), realZoneLogical1);
                // Locations come from the frames, after any clamping they received. Example: a
                // frame at X 480 on a 1920-wide matrix is stored as 0.25.
                proposedRealZone2 = new RectangleF(ConvertToFraction(matrix, _frameRealZone2.Rect.Location), realZoneLogical2);
            }

            // В итоге совершенно просто: берем то, что насчитали в UpdateControl (+ то, что далее прошло через Frame)
            return new ConvenientMatrixPreparationConfiguration
            {
                IsProcessing = _chkIsProcessing.Checked,
                IsSuspendMainProcessing = _chkIsSuspendMainProcessing.Checked,
                IsAspectRatio = _chkKeepAspectRatio.Checked,
                IsProcessAllMatrixes = _chkIsProcessAllMatrixes.Checked,
                MatrixesCount = (int)_txtMatrixesCount.Value,
                ProcessArea = newRoiCut,
                RealZone1 = proposedRealZone1,
                RealZone2 = proposedRealZone2,
                BufferFrameCount = Configuration.BufferFrameCount,
                BufferFrameDutyRatio = Configuration.BufferFrameDutyRatio
            };
        }

        /// <summary>
        /// Преобразует координаты области в относительные (т.е. долевые) размеры
        /// </summary>
        private static PointF ConvertToFraction(IImageMatrix matrix, Point location)
        {
            // Rejects an empty matrix, which guards the divisions below against a zero width or
            // height.
            Verify.Argument.IsFalse(MatrixIsConsideredEmpty(matrix), nameof(matrix), "Non-empty matrix is required.");

            float x = (float)location.X / matrix.Width;
            float y = (float)location.Y / matrix.Height;

            return new PointF(x, y);
        }

        /// <summary>
        /// Преобразует относительный (т.е. долевой) размер области в пиксели
        /// </summary>
        private static Size ConvertToPixelSize(IImageMatrix matrix, SizeF size)
        {
            Verify.Argument.IsFalse(MatrixIsConsideredEmpty(matrix), nameof(matrix), "Non-empty matrix is required.");

            // Values above 1 are pixels already and are truncated; values up to 1 are fractions of
            // the matrix. Example: 0.25 on 1920 gives 480, 300 stays 300, and exactly 1 gives the
            // full 1920.
            int width = size.Width > 1 ? (int)size.Width : (int)(size.Width * matrix.Width);
            int height = size.Height > 1 ? (int)size.Height : (int)(size.Height * matrix.Height);

            return new Size(width, height);
        }

        /// <summary>
        /// Преобразует относительные координаты области в пиксели
        /// </summary>
        private static Rectangle ConvertToPixelSize(IImageMatrix matrix, RectangleF zone)
        {
            Verify.Argument.IsFalse(MatrixIsConsideredEmpty(matrix), nameof(matrix), "Non-empty matrix is required.");

            // Same rule as the size overload, applied to the location as well, so a stored zone
            // can mix pixel and fraction fields.
            int x = zone.X > 1 ? (int)zone.X : (int)(zone.X * matrix.Width);
            int y = zone.Y > 1 ? (int)zone.Y : (int)(zone.Y * matrix.Height);
            int width = zone.Width > 1 ? (int)zone.Width : (int)(zone.Width * matrix.Width);
            int height = zone.Height > 1 ? (int)zone.Height : (int)(zone.Height * matrix.Height);

            return new Rectangle(x, y, width, height);
        }
        /// <summary>
        /// Wires the source selector, display controller, the four frames and the two zone
        /// controllers, and sets the field defaults, all inside a scope so field changes made here
        /// are not treated as edits.
        /// </summary>
        private void Initialize(bool isAdvanced)
        {
            // Инициализация всего хозяйства
            using (_updateTracker.BeginUpdate())
            {
                // The list of factories comes from the context; the selector's change event then
                // drives ActiveImageSourceFactory.
                _imageSourceSelector.ImageSourceFactories = ImageSourceFactories;
                _imageSourceSelector.SelectedImageSourceFactoryChanged += OnSelectedImageSourceFactoryChanged;

                DisplayController = new ConvenientImageVideoDisplayController();
                // The matrix count field is only shown in advanced mode, while its value is still
                // used in CreateConfiguration and UpdateMatrixCount.
                if (!isAdvanced)
                {
                    _lblMatrixesCount.Visible = false;
                    _txtMatrixesCount.Visible = false;
                }

                // CurrentMatrixIsEmpty is still true here, so the image starts disabled and every
                // frame below starts hidden.
                _image.Enabled = !CurrentMatrixIsEmpty;

                // Область инетереса
                _frameRoi =
                    new Frame(Rectangle.Empty, Color.LightSkyBlue, 2, DashStyle.Dot, BoundsSpecified.None, BoundsSpecified.All)
                    {
                        // Имя и минимальный размер
                        Text = Locale.Current.GetString(LocalizationScope + "ProcessArea"),
                        MinSize = ConvenientMatrixPreparationConfiguration.Minimum.Roi,
                        Visible = !CurrentMatrixIsEmpty
                    };
                // Both a resize and a move of the ROI frame go to FrameRoiChanged, which writes
                // the cut fields.
                _frameRoi.SizeChanged += FrameRoiChanged;
                _frameRoi.LocationChanged += FrameRoiChanged;
                _image.Frames.Add(_frameRoi);

                // Удобная зона
                _frameConvenient = new Frame(
                        Rectangle.Empty, Color.Green, 1, DashStyle.Dash, BoundsSpecified.None, BoundsSpecified.All)
                {
                    Specified = BoundsSpecified.Location,
                    Text = Locale.Current.GetString(LocalizationScope + "Convenient"),
                    Visible = !CurrentMatrixIsEmpty
                };
                // The convenient frame has no handlers; UpdateFramesAndUI positions it from the
                // configuration.
                _image.Frames.Add(_frameConvenient);

                // зона 1
                _frameRealZone1 = new Frame(Rectangle.Empty, Color.Coral, 1, DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
                {
                    Text = Locale.Current.GetString(LocalizationScope + "RealZone1"),
                    MinSize = ConvenientMatrixPreparationConfiguration.Minimum.RealZone,
                    Visible = !CurrentMatrixIsEmpty
                };
                _image.Frames.Add(_frameRealZone1);

                // зона 2
                _frameRealZone2 = new Frame(Rectangle.Empty, Color.Orange, 1, DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
                {
                    Text = Locale.Current.GetString(LocalizationScope + "RealZone2"),
                    MinSize = ConvenientMatrixPreparationConfiguration.Minimum.RealZone,
                    Visible = !CurrentMatrixIsEmpty
                };
                _image.Frames.Add(_frameRealZone2);

                // Both zone controllers share the ROI frame and the image, so moving the ROI
                // changes what each preview shows.
                _zoneControllers = new PlateSizeSetupController[]
                {
                    _zone1Controller = new PlateSizeSetupController(
                        _updateTracker, _image, _frameRealZone1, _frameRoi, _imgRealZone1,
                        _txtRealZone1Width, _txtRealZone1Height, _txtRealZone1Pixels),
                    _zone2Controller = new PlateSizeSetupController(
                        _updateTracker, _image, _frameRealZone2, _frameRoi, _imgRealZone2,
                        _txtRealZone2Width, _txtRealZone2Height, _txtRealZone2Pixels)
                };
                foreach (PlateSizeSetupController controller in _zoneControllers)
                {
                    // Any zone resize or move recounts the scales, reruns processing and tells
                    // listeners of FramesSizeChanged.
                    controller.FrameSizeChanged += (s, e) =>
                    {
                        UpdateMatrixCount();
                        this.ProcessImage();
                        FramesSizeChanged?.Invoke(this, EventArgs.Empty);
                    };
                }

                // Значения по умолчанию

                // Область инетереса
                _txtRoiCutLeft.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.Roi.Left.ToPercent();
                // DefaultValue fields come from the class-wide defaults, while Value is loaded
                // later from the stored configuration.
                _txtRoiCutTop.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.Roi.Top.ToPercent();
                _txtRoiCutRight.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.Roi.Right.ToPercent();
                _txtRoiCutBottom.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.Roi.Bottom.ToPercent();

                _txtMatrixesCount.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.MatrixesCount;
                // Maximum caps the matrix count field at the configured maximum matrix count.
                _txtMatrixesCount.Maximum = ConvenientMatrixPreparationConfiguration.Maximum.MatrixCount;

                _txtRealZone1Width.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.RealZone1.Width.ToPercent();
                _txtRealZone1Height.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.RealZone1.Height.ToPercent();
                _txtRealZone2Width.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.RealZone2.Width.ToPercent();
                _txtRealZone2Height.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.RealZone2.Height.ToPercent();

                // Дополнительные настройки
                _chkIsProcessAllMatrixes.DefaultChecked = ConvenientMatrixPreparationConfiguration.Defaults.IsProcessAllMatrixes;

                // Last default; after this scope closes the control is ready for
                // InternalUpdateControl.
                _chkKeepAspectRatio.DefaultChecked = ConvenientMatrixPreparationConfiguration.Defaults.IsAspectRatio;
            }
        }

        /// <summary>
        /// Places the convenient frame in the matrix center and both zone frames from the stored
        /// zones, moving a zone above or below the convenient frame when it does not fit; it does
        /// nothing for an empty matrix.
        /// </summary>
        private void UpdateFramesAndUI(IImageMatrix matrix)
        {
            if (MatrixIsConsideredEmpty(matrix))
                return;

            // Границы кадра
            Rectangle boundsRect = new Rectangle(0, 0, matrix.Width, matrix.Height);

            // Фрейм convenientRect    
            Size convenientZoneSize = Configuration.ConvenientZone;
            // Centered by integer halves. Example: matrix 1920x1080 and a convenient zone 400x100
            // give X 760 and Y 490.
            _frameConvenient.SetBounds(
                boundsRect.Width / 2 - convenientZoneSize.Width / 2,
                boundsRect.Height / 2 - convenientZoneSize.Height / 2,
                convenientZoneSize.Width, convenientZoneSize.Height,
                BoundsSpecified.All);

            // Фрейм  _frameRealZone1
            Rectangle zone1Rec = ConvertToPixelSize(matrix, Configuration.RealZone1);

            // Если фрейм не попадает в кадр, размещаем его над удобной зоной
            if (!boundsRect.Contains(zone1Rec) || zone1Rec.Location.IsEmpty)
            {
                // A zone outside the matrix, or one at (0,0), is centered horizontally and placed
                // above the convenient frame, one frame height plus its own height up. Example:
                // convenient top 490 and height 100 with a zone 60 high give Y 330.
                zone1Rec.X = boundsRect.Width / 2 - zone1Rec.Width / 2;
                zone1Rec.Y = _frameConvenient.Rect.Top - _frameConvenient.Rect.Height - zone1Rec.Height;
            }
            // UpdateFrame clamps the size to the matrix and refreshes the fields, label and
            // preview for this zone.
            _zone1Controller.UpdateFrame(zone1Rec, BoundsSpecified.All);

            // Фрейм _frameRealZone2
            Rectangle zone2Rec = ConvertToPixelSize(matrix, Configuration.RealZone2);

            // Если фрейм не попадает в кадр, размещаем его под удобной зоной
            if (!boundsRect.Contains(zone2Rec) || zone2Rec.Location.IsEmpty)
            {
                zone2Rec.X = boundsRect.Width / 2 - zone2Rec.Width / 2;
                // Zone 2 goes one convenient-frame height below it. Example: bottom 590 and height
                // 100 give Y 690.
                zone2Rec.Y = _frameConvenient.Rect.Bottom + _frameConvenient.Rect.Height;
            }
            _zone2Controller.UpdateFrame(zone2Rec, BoundsSpecified.All);

            // Разблокируем текстбоксы размеров
            _txtRealZone1Width.Enabled = true;
            // The designer creates these four fields disabled; they are enabled only once frames
            // have been placed on a usable matrix.
            _txtRealZone1Height.Enabled = true;
            _txtRealZone2Width.Enabled = true;
            _txtRealZone2Height.Enabled = true;
        }

        /// <summary>
        /// Keeps a field value inside min and max and converts it to double for the pixel math.
        /// </summary>
        private static double Clamp(decimal value, decimal min, decimal max)
        {
            if (value < min)
                return (double)min;
            else if (value > max)
                return (double)max;

            return (double)value;
        }

        /// <summary>
        /// Turns the four cut percentages into the ROI frame rectangle on the current matrix and
        /// refreshes the zone previews; nothing happens for an empty matrix.
        /// </summary>
        private void UpdateRoiFrame()
        {
            IImageMatrix matrix = _image.Matrix;

            // ROI
            if (MatrixIsConsideredEmpty(matrix))
                return;
            // Inside a scope, since moving the frame raises FrameRoiChanged, which would otherwise
            // write the fields back.
            using (_updateTracker.BeginUpdate())
            {

                // Each cut is bounded to 0..100 percent before it is turned into pixels.
                double cutLeftClamped = Clamp(_txtRoiCutLeft.Value, 0, 100);
                double cutTopClamped = Clamp(_txtRoiCutTop.Value, 0, 100);
                double cutRightClamped = Clamp(_txtRoiCutRight.Value, 0, 100);
                double cutBottomClamped = Clamp(_txtRoiCutBottom.Value, 0, 100);

                // Example: left 10 percent of 1920 gives 192 pixels, top 5 percent of 1080 gives
                // 54.
                int cutLeftPixels = (int)(cutLeftClamped * matrix.Width / 100);
                int cutTopPixels = (int)(cutTopClamped * matrix.Height / 100);
                // Right and bottom are measured inward from the far edge. Example: right 5 percent
                // of 1920 is 96, so the right edge is at 1824.
                int cutRightPixels = matrix.Width - (int)(cutRightClamped * matrix.Width / 100);
                int cutBottomPixels = matrix.Height - (int)(cutBottomClamped * matrix.Height / 100);

                // With left 192 and right edge 1824 the rectangle is 1632 pixels wide.
                Rectangle roiRect = Rectangle.FromLTRB(cutLeftPixels, cutTopPixels, cutRightPixels, cutBottomPixels);

                // Подрезание в неположенном направлении
                if (roiRect.X < 0)
                    roiRect.X = 0;
                if (roiRect.Y < 0)
                    roiRect.Y = 0;
                // Придание размеров рамки точно внутри
                if (roiRect.Width < _frameRoi.MinSize.Width)
                    roiRect.Width = _frameRoi.MinSize.Width;
                // The minimum width and height are enforced by growing the rectangle to the right
                // and downward from its left and top edges.
                if (roiRect.Height < _frameRoi.MinSize.Height)
                    roiRect.Height = _frameRoi.MinSize.Height;

                // Скрытие области обработки при ошибке
                if (roiRect.X < 0 || roiRect.Y < 0
                    || roiRect.Width < _frameRoi.MinSize.Width || roiRect.Height < _frameRoi.MinSize.Height)
                {
                    // Hides the frame and disables the cut fields when the rectangle still breaks
                    // the limits above.
                    _frameRoi.Visible = false;
                    _grpProcessArea.Enabled = false;
                }
                else
                {
                    // The frame gets the full rectangle, then the previews are re-cut against the
                    // new ROI.
                    _frameRoi.SetBounds(roiRect.X, roiRect.Y, roiRect.Width, roiRect.Height, BoundsSpecified.All);
                    _frameRoi.Visible = true;
                    _grpProcessArea.Enabled = true;
                    UpdateRealZoneImages();
                }
            }
        }

        /// <summary>
        /// Asks the algorithm for matrix scales from the convenient size, the minimum zone, both
        /// zone sizes and the matrix count, and passes them to the display controller.
        /// </summary>
        private void UpdateMatrixCount()
        {
            // Skipped until both zone frames have been given a size, which happens only after a
            // usable matrix is laid out.
            if (_frameRealZone1.Rect.IsEmpty || _frameRealZone2.Rect.IsEmpty)
                return;

            // ToArray below runs the sequence once, so the display controller holds fixed values.
            IEnumerable<Scale> scales = Provider.Algorithm.GetScales(_frameConvenient.Size,
                ConvenientMatrixPreparationConfiguration.Minimum.RealZone,
                _frameRealZone1.Size, _frameRealZone2.Size, (int)_txtMatrixesCount.Value);
            if (DisplayController != null)
                DisplayController.MatrixScales = scales.ToArray();
        }

        /// <summary>
        /// Redraws both zone previews from the current matrix, ROI and zone frames.
        /// </summary>
        private void UpdateRealZoneImages()
        {
            foreach (var controller in _zoneControllers)
            {
                controller.UpdateZoneImageMatrix();
            }
        }

        /// <summary>
        /// The selector's current choice becomes the active factory, which switches source and
        /// setup control.
        /// </summary>
        private void OnSelectedImageSourceFactoryChanged(object sender, EventArgs e)
        {
            ActiveImageSourceFactory = ((ImageSourceSelectorControl)sender).SelectedImageSourceFactory;
        }

        /// <summary>
        /// Shared by controls whose change only needs to mark the setup as modified.
        /// </summary>
        private void OnSettingChanged(object sender, EventArgs args)
        {
            Modify();
        }

        private void OnImageSourceSetupControlModified(object sender, ValueModifiedEventArg e)
        {
            Modify();
        }

        /// <summary>
        /// Runs on every matrix size change, with _matrixSize still holding prevSize, and relays
        /// out everything inside one scope.
        /// </summary>
        private void OnMatrixSizeChanged(IImageMatrix matrix, Size prevSize)
        {
            // В случае неопределенности проще обновить все
            using (_updateTracker.BeginUpdate())
            {
                // The ROI goes first because UpdateFramesAndUI ends in UpdateZoneImageMatrix,
                // which cuts each preview by the ROI frame.
                UpdateRoiFrame();
                UpdateFramesAndUI(matrix);
                // Runs last so the fields show the stored zone sizes against the new matrix; the
                // open scope keeps the zone handlers from resizing frames from them.
                UpdateControlsAfterChangeMatrix(matrix);
            }
        }

        /// <summary>
        /// Fills the zone size fields from the stored zones against this matrix, or shows defaults
        /// and disables the groups when the matrix is empty.
        /// </summary>
        private void UpdateControlsAfterChangeMatrix(IImageMatrix matrix)
        {
            // With an empty matrix the pixel labels are cleared and the fields get the class-wide
            // defaults.
            if (MatrixIsConsideredEmpty(matrix))
            {
                _grpProcessArea.Enabled = false;
                _grpPlateSize.Enabled = false;
                _txtRealZone1Pixels.Text = String.Empty;
                _txtRealZone2Pixels.Text = String.Empty;
                _txtRealZone1Width.Value = ConvenientMatrixPreparationConfiguration.Defaults.RealZone1.Width.ToPercent();
                _txtRealZone1Height.Value = ConvenientMatrixPreparationConfiguration.Defaults.RealZone1.Height.ToPercent();
                _txtRealZone2Width.Value = ConvenientMatrixPreparationConfiguration.Defaults.RealZone2.Width.ToPercent();
                _txtRealZone2Height.Value = ConvenientMatrixPreparationConfiguration.Defaults.RealZone2.Height.ToPercent();
                return;
            }

            // A usable matrix enables both the processing area and the plate size groups.
            _grpProcessArea.Enabled = true;
            _grpPlateSize.Enabled = true;

            RectangleF realZone1 = Configuration.RealZone1;
            // Sizes of 1 or more are taken as pixels and divided by the matrix size; smaller ones
            // are already fractions. Example: 480 on a 1920-wide matrix gives 0.25.
            float width1 = realZone1.Width < 1 ? realZone1.Width : realZone1.Width / matrix.Width;
            float height1 = realZone1.Height < 1 ? realZone1.Height : realZone1.Height / matrix.Height;
            _txtRealZone1Width.Value = width1.ToPercent();
            _txtRealZone1Height.Value = height1.ToPercent();

            RectangleF realZone2 = Configuration.RealZone2;
            float width2 = realZone2.Width < 1 ? realZone2.Width : realZone2.Width / matrix.Width;
            float height2 = realZone2.Height < 1 ? realZone2.Height : realZone2.Height / matrix.Height;
            _txtRealZone2Width.Value = width2.ToPercent();
            _txtRealZone2Height.Value = height2.ToPercent();
        }

        #region Roi
        /// <summary>
        /// Writes the four cut fields from the ROI frame after the user drags or resizes it, then
        /// refreshes previews, processing and the modified state.
        /// </summary>
        private void FrameRoiChanged(object sender, EventArgs args)
        {
            // An empty matrix gives no size to divide by, so frame events are ignored then.
            if (CurrentMatrixIsEmpty)
                return;

            // Изменения, внесенные самим контролом, не обрабатываем
            if (IsUpdating)
                return;

            // The scope keeps the cut field handlers from moving the frame back while their values
            // are written.
            using (_updateTracker.BeginUpdate())
            {
                IImageMatrix matrix = _image.Matrix;

                Rectangle roi = _frameRoi.Rect;
                // Left and top are offsets over the full size. Example: X 192 on 1920 gives 0.1.
                _txtRoiCutLeft.Value = ((Double)roi.X / matrix.Width).ToPercent();
                _txtRoiCutTop.Value = ((Double)roi.Y / matrix.Height).ToPercent();
                // Right and bottom are the space left past the frame. Example: right edge 1824 on
                // 1920 gives 96/1920, that is 0.05.
                _txtRoiCutRight.Value = (((Double)matrix.Width - roi.Right) / matrix.Width).ToPercent();
                _txtRoiCutBottom.Value = (((Double)matrix.Height - roi.Bottom) / matrix.Height).ToPercent();

                // The previews follow the new ROI at once, while processing and Modify run after
                // the scope closes.
                UpdateRealZoneImages();
            }

            // Outside the scope, so processing uses the fields just written.
            ProcessImage();
            Modify();
        }
        #endregion

        #region Algorithm

        /// <summary>
        /// The zone size fields only mark the setup as modified here; the nested controller resizes
        /// the frame from the same edit.
        /// </summary>
        private void _txtRealZone1Width_ValueChanged(object sender, EventArgs args)
        {
            Modify();
        }

        private void _txtRealZone1Height_ValueChanged(object sender, EventArgs args)
        {
            Modify();
        }

        private void _txtRealZone2Width_ValueChanged(object sender, EventArgs args)
        {
            Modify();
        }

        private void _txtRealZone2Height_ValueChanged(object sender, EventArgs args)
        {
            Modify();
        }

        #endregion

        #region Поддержка

        /// <summary>
        /// Gives both zone frames the convenient zone's width-to-height ratio when the checkbox is
        /// on, or 0 otherwise. Example: a 400x100 convenient zone gives 4.
        /// </summary>
        private void ApplyAspectRatio()
        {
            ConvenientMatrixPreparationConfiguration configuration = Configuration;
            // The integer sizes are converted to double first, so the ratio keeps its fraction.
            double ratio = _chkKeepAspectRatio.Checked
                ? (double)configuration.ConvenientZone.Width / configuration.ConvenientZone.Height
                : 0;

            // A convenient zone of height 0 gives infinity, or NaN when the width is also 0, and
            // both are replaced by 0.
            if (double.IsNaN(ratio) || double.IsInfinity(ratio))
            {
                ratio = 0;
            }

            // Both zones always get the same ratio.
            _frameRealZone1.Ratio = ratio;
            _frameRealZone2.Ratio = ratio;
        }

        /// <summary>
        /// Marks the setup modified on every change, but leaves the ratio to InternalUpdateControl
        /// when a scope is open.
        /// </summary>
        private void _chkKeepAspectRatio_CheckedChanged(object sender, EventArgs args)
        {
            Modify();
            if (IsUpdating)
                return;

            ApplyAspectRatio();
        }

        /// <summary>
        /// Marks the setup modified on every change; outside a scope it recounts scales and reruns
        /// processing with the new count.
        /// </summary>
        private void _txtMatrixesCount_ValueChanged(object sender, EventArgs args)
        {
            Modify();
            if (IsUpdating)
            {
                return;
            }

            UpdateMatrixCount();
            ProcessImage();
        }
        #endregion

        #region События 

        /// <summary>
        /// Main processing that this setup suspends and resumes; may be null, in which case the
        /// suspension calls are skipped.
        /// </summary>
        public IExternalProcessing ExternalProcessing => Context.ExternalProcessing;

        /// <summary>
        /// Enables the defaults action that calls InternalSetDefaults.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        /// <summary>
        /// Called by the cut field handlers inside their scope; it moves the ROI frame, then
        /// recomputes the field opposite the edited edge from where the frame ended up.
        /// </summary>
        private void OnRoiChanged(AnchorStyles anchor)
        {
            // Marks the setup modified before the frame is moved.
            Modify();

            // Обновим области
            UpdateRoiFrame();

            // Only with a usable matrix, since the recomputation below divides by its size.
            if (!CurrentMatrixIsEmpty)
            {
                // Скоррректируем обратные ссылки в соответствии с перемещением синей рамки
                IImageMatrix matrix = _image.Matrix;
                Rectangle roi = _frameRoi.Rect;
                // Enforcing the minimum size grows the frame to the right and downward, so the
                // opposite edge may move; that edge's field is rewritten from the frame.
                switch (anchor)
                {
                    // A left edit can push the right edge outward, so the right cut is refreshed.
                    case AnchorStyles.Left:
                        _txtRoiCutRight.Value = (((Double)matrix.Width - roi.Right) / matrix.Width).ToPercent();
                        break;
                    case AnchorStyles.Top:
                        _txtRoiCutBottom.Value = (((Double)matrix.Height - roi.Bottom) / matrix.Height).ToPercent();
                        break;
                    case AnchorStyles.Right:
                        _txtRoiCutLeft.Value = ((Double)roi.X / matrix.Width).ToPercent();
                        break;
                    case AnchorStyles.Bottom:
                        _txtRoiCutTop.Value = ((Double)roi.Y / matrix.Height).ToPercent();
                        break;
                }
            }

            // Processing and listeners see the ROI after the frame has settled.
            ProcessImage();
            FramesSizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turning processing on reruns it at once; turning it off clears the shown plates through
        /// ProcessImage.
        /// </summary>
        private void _chkIsProcessing_CheckedChanged(object sender, EventArgs args)
        {
            ProcessImage();
            Modify();
        }

        /// <summary>
        /// Takes effect on the external processing at once while setup is open; InternalAfterSetup
        /// resumes it when setup closes.
        /// </summary>
        private void _chkIsSuspendMainProcessing_CheckedChanged(object sender, EventArgs args)
        {
            if (ExternalProcessing != null)
                ExternalProcessing.IsSuspendProcessing = _chkIsSuspendMainProcessing.Checked;
            Modify();
        }

        /// <summary>
        /// Pulls a field back inside min..max, which raises that field's own ValueChanged if the
        /// value changes.
        /// </summary>
        private static void LimitValue(NumericUpDown upDown, decimal min, decimal max)
        {
            if (upDown.Value < min)
            {
                upDown.Value = min;
            }
            else if (upDown.Value > max)
            {
                upDown.Value = max;
            }
        }

        /// <summary>
        /// A top edit limits bottom so both cuts sum to at most 100 percent, then moves the ROI
        /// frame.
        /// </summary>
        private void _txtRoiCutTop_ValueChanged(object sender, EventArgs e)
        {
            if (IsUpdating)
                return;

            using (_updateTracker.BeginUpdate())
            {
                // Example: top 70 caps bottom at 30; a bottom of 40 becomes 30, and its handler
                // returns at once because this scope is open.
                LimitValue(_txtRoiCutBottom, 0, 100 - _txtRoiCutTop.Value);
                OnRoiChanged(AnchorStyles.Top);
            }
        }

        /// <summary>
        /// Mirror of the top handler: bottom caps top at 100 minus bottom, then the frame is moved.
        /// </summary>
        private void _txtRoiCutBottom_ValueChanged(object sender, EventArgs e)
        {
            if (IsUpdating)
                return;

            using (_updateTracker.BeginUpdate())
            {
                LimitValue(_txtRoiCutTop, 0, 100 - _txtRoiCutBottom.Value);
                OnRoiChanged(AnchorStyles.Bottom);
            }
        }

        /// <summary>
        /// A left edit caps right at 100 minus left, then moves the frame from the Left anchor.
        /// </summary>
        private void _txtRoiCutLeft_ValueChanged(object sender, EventArgs e)
        {
            if (IsUpdating)
                return;

            using (_updateTracker.BeginUpdate())
            {
                LimitValue(_txtRoiCutRight, 0, 100 - _txtRoiCutLeft.Value);
                OnRoiChanged(AnchorStyles.Left);
            }
        }

        /// <summary>
        /// A right edit caps left at 100 minus right, then moves the frame from the Right anchor.
        /// </summary>
        private void _txtRoiCutRight_ValueChanged(object sender, EventArgs e)
        {
            if (IsUpdating)
                return;

            using (_updateTracker.BeginUpdate())
            {
                LimitValue(_txtRoiCutLeft, 0, 100 - _txtRoiCutRight.Value);
                OnRoiChanged(AnchorStyles.Right);
            }
        }
        #endregion

        #region Конструктор формы

        /// <summary>
        /// Designer container; Dispose disposes it only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Main image where the source matrix is shown and the ROI, convenient and zone frames are
        /// drawn.
        /// </summary>
        private Dalledor.Imaging.FrameImage _image;
        private Recar2.UI.CheckBox _chkKeepAspectRatio;
        private Recar2.UI.CheckBox _chkIsProcessAllMatrixes;
        private Recar2.UI.NumericUpDown _txtRealZone1Width;
        private Recar2.UI.NumericUpDown _txtRealZone2Height;
        private Recar2.UI.NumericUpDown _txtRealZone1Height;
        private Recar2.UI.NumericUpDown _txtRealZone2Width;
        private System.Windows.Forms.Label _lblMatrixesCount;
        private Recar2.UI.NumericUpDown _txtMatrixesCount;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.GroupBox _grpPlateSize;
        private System.Windows.Forms.GroupBox _grpProcessArea;
        private Recar2.UI.NumericUpDown _txtRoiCutBottom;
        private Recar2.UI.NumericUpDown _txtRoiCutTop;
        private Recar2.UI.NumericUpDown _txtRoiCutLeft;
        private Recar2.UI.NumericUpDown _txtRoiCutRight;
        private System.Windows.Forms.Label _txtRealZone1Pixels;
        private System.Windows.Forms.Label _txtRealZone2Pixels;
        private System.Windows.Forms.GroupBox _grpRecognition;
        private Recar2.UI.CheckBox _chkIsSuspendMainProcessing;
        private Recar2.UI.CheckBox _chkIsProcessing;
        /// <summary>
        /// Preview images filled by the zone controllers with the part of each zone inside the ROI.
        /// </summary>
        private Dalledor.Imaging.Image _imgRealZone1;
        private Dalledor.Imaging.Image _imgRealZone2;
        private ImageSourceSelectorControl _imageSourceSelector;
        /// <summary>
        /// Panel that hosts the active source's setup control, docked to fill it.
        /// </summary>
        private System.Windows.Forms.Panel _pnlImageSourceSetupControlHost;
        private System.Windows.Forms.GroupBox _grpImageSource;

        /// <summary>
        /// Builds the designer layout; it only creates, places and wires controls, and the zone
        /// size fields start disabled until UpdateFramesAndUI enables them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this._txtRealZone1Pixels = new System.Windows.Forms.Label();
            this._txtRealZone2Pixels = new System.Windows.Forms.Label();
            this._grpPlateSize = new System.Windows.Forms.GroupBox();
            this._imgRealZone2 = new Dalledor.Imaging.Image();
            this._imgRealZone1 = new Dalledor.Imaging.Image();
            this._txtRealZone2Height = new Recar2.UI.NumericUpDown();
            this._txtRealZone2Width = new Recar2.UI.NumericUpDown();
            this._txtRealZone1Height = new Recar2.UI.NumericUpDown();
            this._txtRealZone1Width = new Recar2.UI.NumericUpDown();
            this._chkKeepAspectRatio = new Recar2.UI.CheckBox();
            this._chkIsProcessAllMatrixes = new Recar2.UI.CheckBox();
            this._lblMatrixesCount = new System.Windows.Forms.Label();
            this._txtMatrixesCount = new Recar2.UI.NumericUpDown();
            this._image = new Dalledor.Imaging.FrameImage();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._txtRoiCutRight = new Recar2.UI.NumericUpDown();
            this._txtRoiCutLeft = new Recar2.UI.NumericUpDown();
            this._txtRoiCutTop = new Recar2.UI.NumericUpDown();
            this._txtRoiCutBottom = new Recar2.UI.NumericUpDown();
            this._grpProcessArea = new System.Windows.Forms.GroupBox();
            this._grpRecognition = new System.Windows.Forms.GroupBox();
            this._chkIsProcessing = new Recar2.UI.CheckBox();
            this._chkIsSuspendMainProcessing = new Recar2.UI.CheckBox();
            this._pnlImageSourceSetupControlHost = new System.Windows.Forms.Panel();
            this._grpImageSource = new System.Windows.Forms.GroupBox();
            this._imageSourceSelector = new Recar2.Algorithms.ImageSourceSelectorControl();
            var label7 = new System.Windows.Forms.Label();
            var label6 = new System.Windows.Forms.Label();
            var label3 = new System.Windows.Forms.Label();
            var label4 = new System.Windows.Forms.Label();
            var label2 = new System.Windows.Forms.Label();
            var label1 = new System.Windows.Forms.Label();
            var label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Width)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Width)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMatrixesCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutBottom)).BeginInit();
            this._grpProcessArea.SuspendLayout();
            this._grpRecognition.SuspendLayout();
            this._grpImageSource.SuspendLayout();
            this._grpPlateSize.SuspendLayout();
            this.SuspendLayout();
            this._txtRealZone2Pixels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtRealZone2Pixels.AutoSize = true;
            this._txtRealZone2Pixels.Location = new System.Drawing.Point(145, 102);
            this._txtRealZone2Pixels.Name = "_txtRealZone2Pixels";
            this._txtRealZone2Pixels.Size = new System.Drawing.Size(50, 15);
            this._txtRealZone2Pixels.TabIndex = 17;
            this._txtRealZone2Pixels.Text = "[PIXELS]";
            // 
            // _txtRealZone1Pixels
            // 
            this._txtRealZone1Pixels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtRealZone1Pixels.AutoSize = true;
            this._txtRealZone1Pixels.Location = new System.Drawing.Point(145, 25);
            this._txtRealZone1Pixels.Name = "_txtRealZone1Pixels";
            this._txtRealZone1Pixels.Size = new System.Drawing.Size(50, 15);
            this._txtRealZone1Pixels.TabIndex = 16;
            this._txtRealZone1Pixels.Text = "[PIXELS]";

            // 
            // _grpPlateSize
            // 
            this._grpPlateSize.Controls.Add(this._imgRealZone2);
            this._grpPlateSize.Controls.Add(this._imgRealZone1);
            this._grpPlateSize.Controls.Add(this._txtRealZone2Pixels);
            this._grpPlateSize.Controls.Add(this._txtRealZone1Pixels);
            this._grpPlateSize.Controls.Add(label7);
            this._grpPlateSize.Controls.Add(label6);
            this._grpPlateSize.Controls.Add(label3);
            this._grpPlateSize.Controls.Add(label4);
            this._grpPlateSize.Controls.Add(this._txtRealZone2Height);
            this._grpPlateSize.Controls.Add(this._txtRealZone2Width);
            this._grpPlateSize.Controls.Add(label2);
            this._grpPlateSize.Controls.Add(label1);
            this._grpPlateSize.Controls.Add(this._txtRealZone1Height);
            this._grpPlateSize.Controls.Add(this._txtRealZone1Width);
            this._grpPlateSize.Controls.Add(this._chkKeepAspectRatio);
            this._grpPlateSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpPlateSize.Location = new System.Drawing.Point(403, 0);
            this._grpPlateSize.Name = "_grpPlateSize";
            this._grpPlateSize.Size = new System.Drawing.Size(365, 211);
            this._grpPlateSize.TabIndex = 0;
            this._grpPlateSize.TabStop = false;
            this._grpPlateSize.Text = "%PlateSize%";
            // 
            // _imgRealZone2
            // 
            this._imgRealZone2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._imgRealZone2.DefaultMatrixType = Dalledor.Imaging.MatrixType.Undefined;
            this._imgRealZone2.FastDraw = false;
            this._imgRealZone2.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._imgRealZone2.Location = new System.Drawing.Point(148, 120);
            this._imgRealZone2.ManualUpdateRendererCache = true;
            this._imgRealZone2.Name = "_imgRealZone2";
            this._imgRealZone2.Size = new System.Drawing.Size(210, 52);
            this._imgRealZone2.SizeMode = Dalledor.Imaging.ImageSizeMode.FitAuto;
            this._imgRealZone2.TabIndex = 19;
            // 
            // _imgRealZone1
            // 
            this._imgRealZone1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._imgRealZone1.DefaultMatrixType = Dalledor.Imaging.MatrixType.Undefined;
            this._imgRealZone1.FastDraw = false;
            this._imgRealZone1.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._imgRealZone1.Location = new System.Drawing.Point(148, 43);
            this._imgRealZone1.ManualUpdateRendererCache = true;
            this._imgRealZone1.Name = "_imgRealZone1";
            this._imgRealZone1.Size = new System.Drawing.Size(210, 52);
            this._imgRealZone1.SizeMode = Dalledor.Imaging.ImageSizeMode.FitAuto;
            this._imgRealZone1.TabIndex = 18;
            //
            // _chkKeepAspectRatio
            //
            this._chkKeepAspectRatio.AltBackColor = System.Drawing.Color.Bisque;
            this._chkKeepAspectRatio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._chkKeepAspectRatio.AutoSize = true;
            this._chkKeepAspectRatio.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkKeepAspectRatio.Location = new System.Drawing.Point(9, 185);
            this._chkKeepAspectRatio.Name = "_chkKeepAspectRatio";
            this._chkKeepAspectRatio.Size = new System.Drawing.Size(123, 20);
            this._chkKeepAspectRatio.TabIndex = 4;
            this._chkKeepAspectRatio.Text = "%IsAspectRatio%";
            this._chkKeepAspectRatio.CheckedChanged += new System.EventHandler(this._chkKeepAspectRatio_CheckedChanged);
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(6, 102);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(58, 15);
            label7.TabIndex = 15;
            label7.Text = "%label7%";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 23);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(58, 15);
            label6.TabIndex = 14;
            label6.Text = "%label6%";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(8, 151);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(58, 15);
            label3.TabIndex = 13;
            label3.Text = "%label3%";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(8, 122);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(58, 15);
            label4.TabIndex = 12;
            label4.Text = "%label4%";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 74);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(58, 15);
            label2.TabIndex = 9;
            label2.Text = "%label2%";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 45);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(58, 15);
            label1.TabIndex = 8;
            label1.Text = "%label1%";
            // 
            // _txtRealZone2Height
            // 
            this._txtRealZone2Height.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRealZone2Height.BackColor = System.Drawing.Color.Empty;
            this._txtRealZone2Height.DecimalPlaces = 1;
            this._txtRealZone2Height.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRealZone2Height.Enabled = false;
            this._txtRealZone2Height.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRealZone2Height.Location = new System.Drawing.Point(70, 149);
            this._txtRealZone2Height.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone2Height.Name = "_txtRealZone2Height";
            this._txtRealZone2Height.Size = new System.Drawing.Size(64, 23);
            this._txtRealZone2Height.TabIndex = 3;
            this._txtRealZone2Height.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRealZone2Height.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone2Height.ValueChanged += new System.EventHandler(this._txtRealZone2Height_ValueChanged);
            // 
            // _txtRealZone2Width
            // 
            this._txtRealZone2Width.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRealZone2Width.BackColor = System.Drawing.Color.Empty;
            this._txtRealZone2Width.DecimalPlaces = 1;
            this._txtRealZone2Width.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRealZone2Width.Enabled = false;
            this._txtRealZone2Width.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRealZone2Width.Location = new System.Drawing.Point(70, 120);
            this._txtRealZone2Width.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone2Width.Name = "_txtRealZone2Width";
            this._txtRealZone2Width.Size = new System.Drawing.Size(64, 23);
            this._txtRealZone2Width.TabIndex = 2;
            this._txtRealZone2Width.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRealZone2Width.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone2Width.ValueChanged += new System.EventHandler(this._txtRealZone2Width_ValueChanged);
            // 
            // _txtRealZone1Height
            // 
            this._txtRealZone1Height.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRealZone1Height.BackColor = System.Drawing.Color.Empty;
            this._txtRealZone1Height.DecimalPlaces = 1;
            this._txtRealZone1Height.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRealZone1Height.Enabled = false;
            this._txtRealZone1Height.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRealZone1Height.Location = new System.Drawing.Point(70, 72);
            this._txtRealZone1Height.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone1Height.Name = "_txtRealZone1Height";
            this._txtRealZone1Height.Size = new System.Drawing.Size(64, 23);
            this._txtRealZone1Height.TabIndex = 1;
            this._txtRealZone1Height.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRealZone1Height.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone1Height.ValueChanged += new System.EventHandler(this._txtRealZone1Height_ValueChanged);
            // 
            // _txtRealZone1Width
            // 
            this._txtRealZone1Width.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRealZone1Width.BackColor = System.Drawing.Color.Empty;
            this._txtRealZone1Width.DecimalPlaces = 1;
            this._txtRealZone1Width.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRealZone1Width.Enabled = false;
            this._txtRealZone1Width.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRealZone1Width.Location = new System.Drawing.Point(70, 43);
            this._txtRealZone1Width.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone1Width.Name = "_txtRealZone1Width";
            this._txtRealZone1Width.Size = new System.Drawing.Size(64, 23);
            this._txtRealZone1Width.TabIndex = 0;
            this._txtRealZone1Width.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRealZone1Width.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtRealZone1Width.ValueChanged += new System.EventHandler(this._txtRealZone1Width_ValueChanged);
            // 
            // _chkIsProcessAllMatrixes
            // 
            this._chkIsProcessAllMatrixes.AltBackColor = System.Drawing.Color.Bisque;
            this._chkIsProcessAllMatrixes.AutoSize = true;
            this._chkIsProcessAllMatrixes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkIsProcessAllMatrixes.Location = new System.Drawing.Point(10, 62);
            this._chkIsProcessAllMatrixes.Name = "_chkIsProcessAllMatrixes";
            this._chkIsProcessAllMatrixes.Size = new System.Drawing.Size(158, 20);
            this._chkIsProcessAllMatrixes.TabIndex = 5;
            this._chkIsProcessAllMatrixes.Text = "%IsProcessAllMatrixes%";
            this._chkIsProcessAllMatrixes.CheckedChanged += new System.EventHandler(this.OnSettingChanged);
            // 
            // _lblMatrixesCount
            // 
            this._lblMatrixesCount.AutoSize = true;
            this._lblMatrixesCount.Location = new System.Drawing.Point(7, 83);
            this._lblMatrixesCount.Name = "_lblMatrixesCount";
            this._lblMatrixesCount.Size = new System.Drawing.Size(104, 15);
            this._lblMatrixesCount.TabIndex = 3;
            this._lblMatrixesCount.Text = "%MatrixesCount%";
            // 
            // _txtMatrixesCount
            // 
            this._txtMatrixesCount.AltBackColor = System.Drawing.Color.Bisque;
            this._txtMatrixesCount.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtMatrixesCount.Location = new System.Drawing.Point(203, 80);
            this._txtMatrixesCount.Name = "_txtMatrixesCount";
            this._txtMatrixesCount.Size = new System.Drawing.Size(64, 23);
            this._txtMatrixesCount.TabIndex = 6;
            this._txtMatrixesCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtMatrixesCount.ValueChanged += new System.EventHandler(this._txtMatrixesCount_ValueChanged);
            // 
            // _image
            // 
            this._image.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._image.CoordsFont = new System.Drawing.Font("Verdana", 8F);
            this._image.DefaultMatrixType = Dalledor.Imaging.MatrixType.Undefined;
            this._image.DoubleBuffer = true;
            this._image.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._image.FramePixel = Dalledor.Imaging.FramePixel.OutsideExceptCorners;
            this._image.Location = new System.Drawing.Point(0, 214);
            this._image.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this._image.Name = "_image";
            this._image.Size = new System.Drawing.Size(768, 432);
            this._image.SizeMode = Dalledor.Imaging.ImageSizeMode.FitAuto;
            this._image.TabIndex = 2;
            this._image.FastDraw = false;
            this._image.ManualUpdateRendererCache = true;
            this._image.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);

            // 
            // _txtRoiCutRight
            // 
            this._txtRoiCutRight.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRoiCutRight.DecimalPlaces = 1;
            this._txtRoiCutRight.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRoiCutRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRoiCutRight.Location = new System.Drawing.Point(180, 52);
            this._txtRoiCutRight.Name = "_txtRoiCutRight";
            this._txtRoiCutRight.Size = new System.Drawing.Size(64, 23);
            this._txtRoiCutRight.TabIndex = 1;
            this._txtRoiCutRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRoiCutRight.ValueChanged += new System.EventHandler(this._txtRoiCutRight_ValueChanged);
            // 
            // _txtRoiCutLeft
            // 
            this._txtRoiCutLeft.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRoiCutLeft.DecimalPlaces = 1;
            this._txtRoiCutLeft.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRoiCutLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRoiCutLeft.Location = new System.Drawing.Point(37, 53);
            this._txtRoiCutLeft.Name = "_txtRoiCutLeft";
            this._txtRoiCutLeft.Size = new System.Drawing.Size(64, 23);
            this._txtRoiCutLeft.TabIndex = 3;
            this._txtRoiCutLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRoiCutLeft.ValueChanged += new System.EventHandler(this._txtRoiCutLeft_ValueChanged);
            // 
            // _txtRoiCutTop
            // 
            this._txtRoiCutTop.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRoiCutTop.DecimalPlaces = 1;
            this._txtRoiCutTop.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRoiCutTop.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRoiCutTop.Location = new System.Drawing.Point(108, 35);
            this._txtRoiCutTop.Name = "_txtRoiCutTop";
            this._txtRoiCutTop.Size = new System.Drawing.Size(64, 23);
            this._txtRoiCutTop.TabIndex = 0;
            this._txtRoiCutTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRoiCutTop.ValueChanged += new System.EventHandler(this._txtRoiCutTop_ValueChanged);
            // 
            // _txtRoiCutBottom
            // 
            this._txtRoiCutBottom.AltBackColor = System.Drawing.Color.Bisque;
            this._txtRoiCutBottom.DecimalPlaces = 1;
            this._txtRoiCutBottom.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtRoiCutBottom.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._txtRoiCutBottom.Location = new System.Drawing.Point(108, 71);
            this._txtRoiCutBottom.Name = "_txtRoiCutBottom";
            this._txtRoiCutBottom.Size = new System.Drawing.Size(64, 23);
            this._txtRoiCutBottom.TabIndex = 2;
            this._txtRoiCutBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtRoiCutBottom.ValueChanged += new System.EventHandler(this._txtRoiCutBottom_ValueChanged);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(7, 19);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(58, 15);
            label5.TabIndex = 15;
            label5.Text = "%label5%";
            // 
            // _grpProcessArea
            // 
            this._grpProcessArea.Controls.Add(label5);
            this._grpProcessArea.Controls.Add(this._txtRoiCutBottom);
            this._grpProcessArea.Controls.Add(this._txtRoiCutTop);
            this._grpProcessArea.Controls.Add(this._txtRoiCutLeft);
            this._grpProcessArea.Controls.Add(this._txtRoiCutRight);
            this._grpProcessArea.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpProcessArea.Location = new System.Drawing.Point(124, 0);
            this._grpProcessArea.Name = "_grpProcessArea";
            this._grpProcessArea.Size = new System.Drawing.Size(273, 101);
            this._grpProcessArea.TabIndex = 4;
            this._grpProcessArea.TabStop = false;
            this._grpProcessArea.Text = "%ProcessAreaSize%";
            // 
            // _grpRecognition
            // 
            this._grpRecognition.Controls.Add(this._chkIsProcessing);
            this._grpRecognition.Controls.Add(this._chkIsSuspendMainProcessing);
            this._grpRecognition.Controls.Add(this._chkIsProcessAllMatrixes);
            this._grpRecognition.Controls.Add(this._lblMatrixesCount);
            this._grpRecognition.Controls.Add(this._txtMatrixesCount);
            this._grpRecognition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpRecognition.Location = new System.Drawing.Point(124, 102);
            this._grpRecognition.Name = "_grpRecognition";
            this._grpRecognition.Size = new System.Drawing.Size(273, 109);
            this._grpRecognition.TabIndex = 7;
            this._grpRecognition.TabStop = false;
            this._grpRecognition.Text = "%Processing%";
            // 
            // _chkIsProcessing
            // 
            this._chkIsProcessing.AltBackColor = System.Drawing.Color.Bisque;
            this._chkIsProcessing.AutoSize = true;
            this._chkIsProcessing.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkIsProcessing.Location = new System.Drawing.Point(10, 42);
            this._chkIsProcessing.Name = "_chkIsProcessing";
            this._chkIsProcessing.Size = new System.Drawing.Size(117, 20);
            this._chkIsProcessing.TabIndex = 6;
            this._chkIsProcessing.Text = "%IsProcessing%";
            this._chkIsProcessing.CheckedChanged += new System.EventHandler(this._chkIsProcessing_CheckedChanged);
            // 
            // _chkIsSuspendMainProcessing
            // 
            this._chkIsSuspendMainProcessing.AltBackColor = System.Drawing.Color.Bisque;
            this._chkIsSuspendMainProcessing.AutoSize = true;
            this._chkIsSuspendMainProcessing.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkIsSuspendMainProcessing.Location = new System.Drawing.Point(10, 22);
            this._chkIsSuspendMainProcessing.Name = "_chkIsSuspendMainProcessing";
            this._chkIsSuspendMainProcessing.Size = new System.Drawing.Size(189, 20);
            this._chkIsSuspendMainProcessing.TabIndex = 5;
            this._chkIsSuspendMainProcessing.Text = "%IsSuspendMainProcessing%";
            this._chkIsSuspendMainProcessing.CheckedChanged += new System.EventHandler(this._chkIsSuspendMainProcessing_CheckedChanged);
            // 
            // _pnlImageSourceSetupControlHost
            // 
            this._pnlImageSourceSetupControlHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlImageSourceSetupControlHost.Location = new System.Drawing.Point(0, 646);
            this._pnlImageSourceSetupControlHost.Name = "_pnlImageSourceSetupControlHost";
            this._pnlImageSourceSetupControlHost.Size = new System.Drawing.Size(768, 35);
            this._pnlImageSourceSetupControlHost.TabIndex = 9;
            // 
            // _grpImageSource
            // 
            this._grpImageSource.Controls.Add(this._imageSourceSelector);
            this._grpImageSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpImageSource.Location = new System.Drawing.Point(0, 0);
            this._grpImageSource.Name = "_grpImageSource";
            this._grpImageSource.Size = new System.Drawing.Size(118, 211);
            this._grpImageSource.TabIndex = 10;
            this._grpImageSource.TabStop = false;
            this._grpImageSource.Text = "%ImageSource%";
            // 
            // _imageSourceSelector
            // 
            this._imageSourceSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._imageSourceSelector.Location = new System.Drawing.Point(6, 19);
            this._imageSourceSelector.Margin = new System.Windows.Forms.Padding(0);
            this._imageSourceSelector.Name = "_imageSourceSelector";
            this._imageSourceSelector.Size = new System.Drawing.Size(106, 186);
            this._imageSourceSelector.TabIndex = 8;
            // 
            // ConvenientMatrixPreparationSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._grpImageSource);
            this.Controls.Add(this._pnlImageSourceSetupControlHost);
            this.Controls.Add(this._grpRecognition);
            this.Controls.Add(this._grpProcessArea);
            this.Controls.Add(this._grpPlateSize);
            this.Controls.Add(this._image);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "ConvenientMatrixPreparationSetupControl";
            this.Size = new System.Drawing.Size(768, 681);
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Width)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Width)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMatrixesCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtRoiCutBottom)).EndInit();
            this._grpProcessArea.ResumeLayout(false);
            this._grpProcessArea.PerformLayout();
            this._grpRecognition.ResumeLayout(false);
            this._grpRecognition.PerformLayout();
            this._grpImageSource.ResumeLayout(false);
            this._grpPlateSize.ResumeLayout(false);
            this._grpPlateSize.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
