using Dalledor.Setup;
using Dalledor.Verify;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides a capability to obtain an image source of specific type with an associated set-up control
    /// to edit its configuration.
    /// </summary>
    public class ConfigurableImageSource {

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurableImageSource" /> class with the
        /// specified image source and set-up control.
        /// </summary>
        /// <param name="imageSource">Image source that is ready to share an image source.</param>
        /// <param name="setupControl">Set-up control to edit image source's configuration.</param>
        public ConfigurableImageSource(IImageSource imageSource, ISetupControl? setupControl = null) {
            // A null image source is rejected here; a null set-up control is allowed and means the
            // source has nothing to edit.
            Argument.IsNotNull(imageSource, nameof(imageSource));
            ImageSource = imageSource;
            // Both values are fixed for the life of the instance, so callers can hold on to them
            // without watching for changes.
            SetupControl = setupControl;
        }

        /// <summary>
        /// Gets image source.
        /// </summary>
        /// <value>An image source.</value>
        public IImageSource ImageSource { get; }

        /// <summary>
        /// Gets set-up control for the image source.
        /// </summary>
        /// <value>A set-up control.</value>
        public ISetupControl? SetupControl { get; }

    }

}
