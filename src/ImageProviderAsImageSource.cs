using Dalledor;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;
using System;
using System.Linq;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides an image source for clients based on a specific <see cref="IImageProvider" />.
    /// </summary>
    internal class ImageProviderAsImageSource : IImageSource, IDisposable {

        /// <summary>
        /// The source matrix is the one attached to the provider and filled by it; the image matrix
        /// is what clients see, which is either the source matrix in live mode or a buffered frame
        /// in buffer mode.
        /// </summary>
        private IImageMatrix? _imageSourceMatrix;
        private IImageMatrix? _imageMatrix;
        private VideoBuffer? _videoBuffer;
        private IImageMatrix[]? _videoBufferSnapshot;
        private bool _isActive;
        private int _frameNumber;
        private ImageProviderMode _mode;
        private bool _isCapturingVideo;
        private int _bufferPosition;
        private bool _isVideo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProviderAsImageSource" /> class with
        /// the specified <see cref="IImageProvider" /> as a source.
        /// </summary>
        /// <param name="imageProvider">An <see cref="IImageProvider" /> that provides source images.</param>
        /// <param name="context">The context.</param>
        public ImageProviderAsImageSource(IImageProvider imageProvider, ConvenientMatrixPreparationSetupContext context) {
            Argument.IsNotNull(imageProvider, nameof(imageProvider));
            Argument.IsNotNull(context, nameof(context));

            Context = context;

            // The provider is wrapped, and the wrapper is what this class later disposes and
            // subscribes to.
            ImageProvider = new StableSizeVideoSource(imageProvider);
            ImageProvider.PreferredMatrixTypeChanged += OnPreferredMatrixTypeChanged;

            // Falls back to an empty Matrix when the provider prefers none, so the source matrix
            // is never null after construction.
            _imageMatrix = _imageSourceMatrix = imageProvider.CreatePreferredMatrix() ?? new Matrix();
            _isVideo = true;
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>A <see cref="ConvenientMatrixPreparationSetupContext" />.</value>
        internal ConvenientMatrixPreparationSetupContext Context { get; }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>A <see cref="ConvenientMatrixPreparationConfiguration" />.</value>
        internal ConvenientMatrixPreparationConfiguration Configuration => Context.Configuration;

        /// <summary>
        /// Updates the buffer size.
        /// </summary>
        public void UpdateBufferSize() {
            if (_videoBuffer == null) {
                // initialize our buffer
                _videoBuffer = new VideoBuffer(Configuration.BufferFrameCount);
            } else {
                // Reads the configured frame count on each call, so a changed BufferFrameCount
                // takes effect with the next buffered frame.
                _videoBuffer.Capacity = Configuration.BufferFrameCount;
            }
        }

        /// <summary>
        /// Adds the current image source matrix to the buffer.
        /// </summary>
        private void AddMatrixToBuffer() {
            IImageMatrix? imageSourceMatrix = ImageSourceMatrix;
            if (imageSourceMatrix != null && !imageSourceMatrix.IsEmpty) {
                // Only every n-th non-empty frame is buffered, n being BufferFrameDutyRatio; with
                // 3, frames 3, 6, 9 are kept. A ratio of zero throws on the modulo.
                _frameNumber = (_frameNumber + 1) % Configuration.BufferFrameDutyRatio;
                if (_frameNumber == 0) {
                    UpdateBufferSize();
                    // The buffer is created lazily here, so it stays null until the first frame is
                    // kept.
                    _videoBuffer!.Add(imageSourceMatrix);
                }
            }
        }

        /// <summary>
        /// Method that handles the MatrixUpdated event of the underlying object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMatrixUpdated(object? sender, MatrixUpdatedEventArgs e) {
            // Frames are buffered and forwarded only while active and live; in buffer mode the
            // snapshot stays fixed.
            if (!IsDisposing && IsActive && Mode == ImageProviderMode.Live) {
                AddMatrixToBuffer();
                OnImageMatrixUpdated(e);
            }
        }

        /// <summary>
        /// Handles the PreferredMatrixTypeChanged event of the <see cref="ImageProvider" /> object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnPreferredMatrixTypeChanged(object? sender, EventArgs e) {
            if (!IsDisposing && !IsDisposed) {
                // A new preferred type replaces the source matrix, and the setter moves the
                // provider attachment from the old matrix to the new one.
                ImageSourceMatrix = ImageProvider.CreatePreferredMatrix() ?? new Matrix();
            }
        }

        /// <summary>
        /// Gets or sets the mode in which the <see cref="ImageProviderAsImageSource" />
        /// instance operates, such as, providing live video or available buffer.
        /// </summary>
        /// <value>A value of <see cref="ImageProviderMode" /> enumeration.</value>
        public ImageProviderMode Mode {
            get => _mode;
            set {
                State.IsNotDisposed(this, IsDisposed);

                if (_mode != value) {
                    switch (value) {
                        case ImageProviderMode.Live:
                            _mode = ImageProviderMode.Live;
                            // Back in live mode the clients see the source matrix again and the
                            // buffer snapshot is dropped.
                            ImageMatrix = ImageSourceMatrix;

                            IsCapturingVideo = IsActive;
                            IsVideo = true;

                            _videoBufferSnapshot = null;

                            break;

                        case ImageProviderMode.Buffer:
                            _mode = ImageProviderMode.Buffer;

                            IsCapturingVideo = false;
                            IsVideo = false;

                            // The snapshot freezes the buffer contents, so frames arriving later
                            // do not shift the positions being browsed.
                            _videoBufferSnapshot = _videoBuffer?.ToArray();
                            if (_videoBufferSnapshot != null && _videoBufferSnapshot.Length > 0) {
                                // Starts on the newest frame; with an empty buffer the position is
                                // 0 and no frame is shown. The setter shows a frame only when the
                                // position changes, so the newest frame is also shown here.
                                BufferPosition = _videoBufferSnapshot.Length - 1;
                                if (IsActive)
                                    ImageMatrix = _videoBufferSnapshot[BufferPosition];
                            } else {
                                BufferPosition = 0;
                            }

                            break;

                        default:
                            throw new ArgumentException("Invalid value.", nameof(value));
                    }
                    // ModeChanged is raised after the position has been set, so handlers see the
                    // final position.
                    OnModeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="IsVideo" /> value has changed.
        /// </summary>
        public event EventHandler? IsVideoChanged;

        /// <summary>
        /// Raises the <see cref="IsVideoChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnIsVideoChanged(EventArgs e)
            => IsVideoChanged?.Invoke(this, e);

        /// <summary>
        /// Gets whether the source of the images is video.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if the source is video; otherwise, <see langword="false" />.
        /// </value>
        public bool IsVideo {
            get => _isVideo;
            private set {
                if (_isVideo != value) {
                    _isVideo = value;
                    OnIsVideoChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the image source matrix.
        /// </summary>
        /// <value>An instance of <see cref="IImageMatrix" />.</value>
        private IImageMatrix? ImageSourceMatrix {
            get => _imageSourceMatrix;
            set {
                if (!ReferenceEquals(_imageSourceMatrix, value)) {
                    // The provider is switched only while capturing, so it never holds a matrix
                    // this instance no longer owns.
                    if (_imageSourceMatrix != null && IsCapturingVideo) {
                        ImageProvider.DetachMatrix(_imageSourceMatrix);
                    }

                    _imageSourceMatrix = value;

                    if (_imageSourceMatrix != null && IsCapturingVideo) {
                        ImageProvider.AttachMatrix(_imageSourceMatrix);
                    }

                    if (!IsDisposing && !IsDisposed && Mode == ImageProviderMode.Live) {
                        ImageMatrix = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current image matrix.
        /// </summary>
        /// <value>An instance of <see cref="IImageMatrix" />.</value>
        public IImageMatrix? ImageMatrix {
            get => _imageMatrix;
            private set {
                if (!ReferenceEquals(_imageMatrix, value)) {
                    _imageMatrix = value;

                    // No change event is raised for a null or empty matrix, or while inactive or
                    // disposing, although the field is still updated.
                    if (!IsDisposing && IsActive && _imageMatrix != null && !_imageMatrix.IsEmpty) {
                        OnImageMatrixChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the image provider.
        /// </summary>
        /// <value>An instance of <see cref="IImageProvider"/>.</value>
        private IImageProvider ImageProvider { get; }

        /// <summary>
        /// Gets or sets whether this image source object is capturing the video on its own, that is,
        /// whether it attaches its own image source matrix to the video source and receives the video directly.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance of <see cref="ImageProviderAsImageSource" /> class is
        /// capturing the video on its own; otherwise, <see langword="false" />.
        /// </value>
        /// <remarks><para>
        ///     If this property is <see langword="true" />, the instance captures the video on its own, that
        ///     is, it hooks into <see cref="ImageProvider" />'s <see cref="IImageProvider.MatrixUpdated" />
        ///     event and reads the incoming frames.
        /// </para><para>
        ///     If this property is <see langword="false" />, possibly a global video source object is responsible
        ///     for capturing the video.
        /// </para></remarks>
        private bool IsCapturingVideo {
            get => _isCapturingVideo;
            set {
                if (_isCapturingVideo != value) {
                    _isCapturingVideo = value;
                    if (value) {
                        // Attaching the matrix before subscribing ensures the first MatrixUpdated
                        // already has a target; detaching happens in the reverse order.
                        ImageProvider.AttachMatrix(ImageSourceMatrix!);
                        ImageProvider.MatrixUpdated += OnMatrixUpdated;
                    } else {
                        ImageProvider.MatrixUpdated -= OnMatrixUpdated;
                        ImageProvider.DetachMatrix(ImageSourceMatrix!);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether video capturing is active and whether the instance must
        /// return operable video data, real-time or non-real-time ones.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this image source is active; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive {
            get => _isActive;
            set {
                State.IsNotDisposed(this, IsDisposed);

                // Activation starts capture only in live mode; in buffer mode nothing is captured
                // either way.
                if (_isActive != value) {
                    _isActive = value;
                    if (value) {
                        if (Mode == ImageProviderMode.Live)
                            IsCapturingVideo = true;
                    } else {
                        if (Mode == ImageProviderMode.Live)
                            IsCapturingVideo = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the buffered frames count.
        /// </summary>
        /// <value>The buffered frames count, or zero if the buffer does not exist.</value>
        public int BufferedFramesCount {
            get {
                // In buffer mode the count is that of the frozen snapshot, not of the
                // still-growing buffer.
                if (Mode == ImageProviderMode.Buffer) {
                    return _videoBufferSnapshot?.Length ?? 0;
                } else {
                    return _videoBuffer?.Count ?? 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets the buffer position.
        /// </summary>
        /// <value>
        /// The buffer position.
        /// </value>
        public int BufferPosition {
            get => _bufferPosition;
            set {
                if (_bufferPosition != value) {
                    _bufferPosition = value;
                    // Out-of-range positions are stored and reported but show no frame; the image
                    // stays as it was.
                    if (IsActive
                        && Mode == ImageProviderMode.Buffer
                        && _videoBufferSnapshot != null
                        && _bufferPosition >= 0
                        && _bufferPosition < _videoBufferSnapshot.Length) {

                        ImageMatrix = _videoBufferSnapshot[value];
                    }
                    OnBufferPositionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="BufferPosition" /> value has changed.
        /// </summary>
        public event EventHandler? BufferPositionChanged;

        /// <summary>
        /// Raises the <see cref="BufferPositionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnBufferPositionChanged(EventArgs e)
            => BufferPositionChanged?.Invoke(this, e);

        /// <summary>
        /// Occurs when the <see cref="Mode" /> value has changed.
        /// </summary>
        public event EventHandler? ModeChanged;

        /// <summary>
        /// Raises the <see cref="ModeChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnModeChanged(EventArgs e)
            => ModeChanged?.Invoke(this, e);

        /// <summary>
        /// Occurs when the content of the current image matrix is updated.
        /// </summary>
        public event EventHandler? ImageMatrixUpdated;

        /// <summary>
        /// Raises the <see cref="ImageMatrixUpdated" /> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        private void OnImageMatrixUpdated(EventArgs e)
            => ImageMatrixUpdated?.Invoke(this, e);

        /// <summary>
        /// Occurs when the current image matrix is changed.
        /// </summary>
        public event EventHandler? ImageMatrixChanged;

        /// <summary>
        /// Raises the <see cref="ImageMatrixChanged" /> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        private void OnImageMatrixChanged(EventArgs e)
            => ImageMatrixChanged?.Invoke(this, e);

        /// <summary>
        /// Gets whether this instance of <see cref="ImageProviderAsImageSource" /> is being disposed
        /// at the moment.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is being disposed; otherwise, <see langword="false" />.
        /// </value>
        public bool IsDisposing { get; private set; }

        /// <summary>
        /// Gets whether this instance of <see cref="ImageProviderAsImageSource" /> had
        /// been already disposed.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance has been already disposed; otherwise, <see langword="false" />.
        /// </value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this instance of <see cref="ImageProviderAsImageSource" />.
        /// </summary>
        public void Dispose() {
            // Repeated or reentrant calls do nothing.
            if (!IsDisposed && !IsDisposing) {
                // IsDisposing is set first so the event handlers and setters below skip their
                // notifications while teardown runs.
                IsDisposing = true;
                ImageProvider.PreferredMatrixTypeChanged -= OnPreferredMatrixTypeChanged;

                (ImageProvider as IDisposable)?.Dispose();

                // Capture is stopped after the provider has been disposed, so the detach calls
                // reach an already disposed provider.
                IsCapturingVideo = false;
                // IsActive must be cleared before IsDisposed is set, because its setter throws on
                // a disposed instance.
                IsActive = false;
                ImageMatrix = null;

                IsDisposed = true;
                IsDisposing = false;
            }
        }

    }

}
