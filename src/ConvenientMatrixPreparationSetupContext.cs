using Dalledor.Imaging;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides the context required to provide a set-up user interface for convenient matrix preparation.
    /// </summary>
    public class ConvenientMatrixPreparationSetupContext {

        /// <summary>
        /// Every field below may only be assigned while the context is not frozen; the property
        /// setters enforce this.
        /// </summary>
        private ConvenientMatrixPreparationProvider? _provider;
        private ConvenientMatrixPreparationConfiguration? _configuration;
        private IReadOnlyList<IImageSourceFactory>? _imageSourceFactories;
        private IImageProcessed? _imageProcessed;
        private IExternalProcessing? _externalProcessing;
        private IImageMatrixSerializer? _imageMatrixSerializer;
        private IVideoResolutionInfo? _videoResolutionInfo;
        private bool _isAdvanced;

        /// <summary>
        /// Occurs when the configuration is changed.
        /// </summary>
        public event EventHandler? ConfigurationChanged;

        /// <summary>
        /// Raises the <see cref="ConfigurationChanged" /> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnConfigurationChanged(EventArgs e)
            => ConfigurationChanged?.Invoke(this, e);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvenientMatrixPreparationSetupContext" /> class.
        /// </summary>
        public ConvenientMatrixPreparationSetupContext() { }

        /// <summary>
        /// Gets or sets the convenient matrix preparation provider to configure.
        /// </summary>
        /// <value>A convenient matrix preparation provider.</value>
        internal ConvenientMatrixPreparationProvider? Provider {
            get => _provider;
            set {
                Argument.IsNotNull(value, nameof(value));
                // Throws once Freeze has run; the provider cannot be swapped after the settings
                // are final.
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                if (_provider != value) {
                    _provider = value;
                    // The configuration is cloned so that edits in the set-up user interface never
                    // touch the provider's own configuration until UpdateConfiguration pushes them
                    // back. Setting the same provider again keeps the edited copy.
                    _configuration = _provider.Configuration.Clone();
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of image sources factories to use in the set-up user interface.
        /// </summary>
        /// <value>A collection of image sources factories.</value>
        public IReadOnlyList<IImageSourceFactory>? ImageSourceFactories {
            get => _imageSourceFactories;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _imageSourceFactories = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance of <see cref="IImageProcessed" /> to embed in the set-up user interface.
        /// </summary>
        /// <value>An instance of <see cref="IImageProcessed" />.</value>
        public IImageProcessed? ImageProcessed {
            get => _imageProcessed;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _imageProcessed = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance of <see cref="IExternalProcessing" /> to embed in the set-up
        /// user interface.
        /// </summary>
        /// <value>An instance of <see cref="IExternalProcessing" />.</value>
        public IExternalProcessing? ExternalProcessing {
            get => _externalProcessing;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _externalProcessing = value;
            }
        }

        /// <summary>
        /// Gets or sets an instance of <see cref="IImageMatrixSerializer" /> that may be used in
        /// the set-up user interface.
        /// </summary>
        /// <value>An instance of <see cref="IImageMatrixSerializer" />.</value>
        public IImageMatrixSerializer? ImageMatrixSerializer {
            get => _imageMatrixSerializer;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _imageMatrixSerializer = value;
            }
        }

        /// <summary>
        /// Gets or sets an instance of <see cref="IVideoResolutionInfo" /> that may be used to
        /// cross-check the information embedded in an image source being configured now with
        /// the actual state of an image provider, such as video capturing device.
        /// </summary>
        /// <value>An instance of <see cref="IVideoResolutionInfo" />.</value>
        public IVideoResolutionInfo? VideoResolutionInfo {
            get => _videoResolutionInfo;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _videoResolutionInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the detailed (advanced) parameters shall
        /// be shown.
        /// </summary>
        /// <value>
        /// <see langword="true" /> to show the detailed parameters; otherwise, <see langword="false" />.
        /// </value>
        public bool IsAdvanced {
            get => _isAdvanced;
            set {
                State.IsFalse(IsFrozen, "Context is frozen, cannot modify.");
                _isAdvanced = value;
            }
        }

        /// <summary>
        /// Gets a configuration to edit.
        /// </summary>
        /// <value>A convenient matrix preparation configuration.</value>
        public ConvenientMatrixPreparationConfiguration Configuration {
            // The null-forgiving read is only sound after Provider has been set, because that is
            // the only place besides UpdateConfiguration that fills the field.
            get => _configuration!;
            private set {
                Argument.IsNotNull(value, nameof(value));
                // ConfigurationChanged is raised only when a different instance is assigned, and
                // UpdateConfiguration always assigns a fresh clone, so each update raises it once.
                if (this._configuration != value) {
                    _configuration = value;
                    OnConfigurationChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets whether the context is frozen (that is, whether its settings are final and can no
        /// longer be changed).
        /// </summary>
        /// <value>
        /// <see langword="true" /> if the context is frozen; otherwise, <see langword="false" />.
        /// </value>
        public bool IsFrozen { get; private set; }

        /// <summary>
        /// Creates the default value for <see cref="ImageMatrixSerializer" />.
        /// </summary>
        /// <returns>An instance of <see cref="IImageMatrixSerializer" />.</returns>
        private static IImageMatrixSerializer CreateDefaultImageMatrixSerializer() {
            return new GdiPlusImageMatrixSerializer();
        }

        /// <summary>
        /// Freezes the context (that is, prevents from changing the final values).
        /// </summary>
        internal void Freeze() {
            // Freezing twice is a no-op, so the checks and the default serializer run only on the
            // first call.
            if (!IsFrozen) {
                // A frozen context without a provider could never apply its configuration, so
                // freezing requires Provider to be set.
                State.IsTrue(Provider != null, string.Format("{0} property must be set.", nameof(Provider)));
                // Fills in the GDI+ serializer only when the caller left ImageMatrixSerializer
                // null; a caller-supplied one is kept. This must happen before IsFrozen is set,
                // because the setter refuses changes afterwards.
                ImageMatrixSerializer ??= CreateDefaultImageMatrixSerializer();
                IsFrozen = true;
            }
        }

        /// <summary>
        /// Updates the edited configuration and synchronizes it with the dependent objects.
        /// </summary>
        /// <param name="configuration">A new configuration.</param>
        /// <remarks><para>
        ///     The method must not be called before the context is frozen, or an exception
        ///     will be thrown.
        /// </para></remarks>
        internal void UpdateConfiguration(ConvenientMatrixPreparationConfiguration configuration) {
            Argument.IsNotNull(configuration, nameof(configuration));
            // Updating before freezing is refused, which also guarantees Provider is non-null for
            // the next line.
            State.IsTrue(IsFrozen, "Context must be frozen.");

            // The algorithm gets the passed instance itself while the context keeps its own clone,
            // so later edits in the set-up user interface do not leak into the running algorithm.
            Provider!.Algorithm.Configuration = configuration;
            Configuration = configuration.Clone();
        }

    }

}
