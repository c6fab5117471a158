using Dalledor.Imaging;
using System;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides a simple image source initialized from a predefined <see cref="IImageMatrix" />.
    /// </summary>
    public class ImageMatrixAsImageSource : IImageSource {

        /// <summary>
        /// A fixed image: nothing is captured, so IsActive is only a flag for listeners and never
        /// starts or stops anything.
        /// </summary>
        private IImageMatrix? _imageMatrix;
        private bool _isActive;

        /// <summary>
        /// Occurs when an image matrix is changed.
        /// </summary>
        public event EventHandler? ImageMatrixChanged;

        /// <summary>
        /// Occurs when an image matrix content is updated but the instance remains the same.
        /// </summary>
        public event EventHandler? ImageMatrixUpdated;

        /// <summary>
        /// Occurs when the state of the <see cref="IsActive" /> property has changed.
        /// </summary>
        public event EventHandler? IsActiveChanged;

        /// <summary>
        /// This source is never video, so the event can never fire and subscriptions are simply
        /// dropped.
        /// </summary>
        event EventHandler IImageSource.IsVideoChanged {
            add { }
            remove { }
        }

        /// <summary>
        /// Raises the <see cref="ImageMatrixChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnImageMatrixChanged(EventArgs e)
            => ImageMatrixChanged?.Invoke(this, e);

        /// <summary>
        /// Raises a <see cref="ImageMatrixUpdated" /> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnImageMatrixUpdated(EventArgs e)
            => ImageMatrixUpdated?.Invoke(this, e);

        /// <summary>
        /// Raises the <see cref="IsActiveChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnIsActiveChanged(EventArgs e)
            => IsActiveChanged?.Invoke(this, e);

        /// <summary>
        /// Gets or sets an image matrix.
        /// </summary>
        /// <value>An instance of <see cref="IImageMatrix" />.</value>
        public IImageMatrix? ImageMatrix {
            get => _imageMatrix;
            set {
                // Assigning the same instance raises nothing; ImageMatrixUpdated is never raised
                // by this class itself, only by derived code through OnImageMatrixUpdated.
                if (_imageMatrix != value) {
                    _imageMatrix = value;
                    OnImageMatrixChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets whether the current image source is active, that is, produces a continuous output.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this <see cref="IImageSource" /> is active; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive {
            get => _isActive;
            set {
                // The event is raised only on a real change, so setting the same value twice
                // notifies once.
                if (_isActive != value) {
                    _isActive = value;
                    OnIsActiveChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets whether the source of the images is video.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if the source is video; otherwise, <see langword="false" />.
        /// </value>
        bool IImageSource.IsVideo => false;

    }

}
