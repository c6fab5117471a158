using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Verify;
using System.Drawing;
using Image = System.Drawing.Image;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides a capability to create an instance of <see cref="ImageMatrixAsImageSource" />.
    /// </summary>
    public class ImageMatrixAsImageSourceFactory : IImageSourceFactory {

        /// <summary>
        /// Gets the localization scope.
        /// </summary>
        /// <value>A <see cref="LocalizationScope" />.</value>
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.ImageMatrixAsImageSourceFactory");

        /// <summary>
        /// Gets the localized display name.
        /// </summary>
        /// <value>An instance of <see cref="IStringSource" />.</value>
        private static readonly IStringSource _displayNameSource =
            new LocalizedString(LocalizationScope + "DisplayName", "Image");

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>An instance of <see cref="Image" />.</value>
        private static readonly Image? _icon = Resources.ImgImageMatrixImageSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMatrixAsImageSourceFactory" />
        /// class.
        /// </summary>
        /// <param name="initialImageMatrix">Some initial value for the image matrix property.</param>
        public ImageMatrixAsImageSourceFactory(IImageMatrix? initialImageMatrix = null) {
            // The same initial matrix instance is given to every source this factory creates.
            InitialImageMatrix = initialImageMatrix;
        }

        /// <summary>
        /// Gets an initial value for the image matrix property.
        /// </summary>
        /// <value>An instance of <see cref="IImageMatrix" />.</value>
        public IImageMatrix? InitialImageMatrix { get; }

        /// <summary>
        /// Gets a localized display name of the configurable image source (e.g. "Static Image"
        /// or "Video Source").
        /// </summary>
        /// <value>
        /// A localized display name.
        /// </value>
        public string DisplayName => _displayNameSource.Value;

        /// <summary>
        /// Gets an icon that represents the configurable image source (e.g. "Static Image" or
        /// "Video Source").
        /// </summary>
        /// <value>
        /// An icon.
        /// </value>
        public Image? Icon => _icon;

        /// <summary>
        /// Creates a new instance of <see cref="ConfigurableImageSource" /> and its dependent objects.
        /// </summary>
        /// <param name="context">The context to create the <see cref="ConfigurableImageSource" />.</param>
        /// <returns>An instance of <see cref="ConfigurableImageSource" />.</returns>
        public ConfigurableImageSource Create(ConvenientMatrixPreparationSetupContext context) {
            Argument.IsNotNull(context, nameof(context));

            // The image matrix is set in the initializer, before anyone can subscribe, so
            // ImageMatrixChanged for the initial image is heard by no one.
            ImageMatrixAsImageSource result = new ImageMatrixAsImageSource { ImageMatrix = InitialImageMatrix };
            // The setup control reads the context in its constructor, so the context's settings
            // must be in place before Create is called.
            ImageMatrixSetupControl setupControl = new ImageMatrixSetupControl(result, context);
            return new ConfigurableImageSource(result, setupControl);
        }

    }

}
