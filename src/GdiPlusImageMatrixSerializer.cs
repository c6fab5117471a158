using Dalledor;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ColorMatrix = Dalledor.Imaging.ColorMatrix;

namespace Recar2.Algorithms {

    /// <summary>
    /// Serializes and deserializes images to and from files using GDI+ framework.
    /// </summary>
    internal sealed class GdiPlusImageMatrixSerializer : IImageMatrixSerializer {

        /// <summary>
        /// Gets the localization scope.
        /// </summary>
        /// <value>An instance of <see cref="LocalizationScope" />.</value>
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.GdiPlusImageMatrixSerializer");

        /// <summary>
        /// A dictionary that maps file extensions onto built-in .NET <see cref="ImageFormat" />.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, ImageFormat>
            ExtensionToImageFormat = new Dictionary<string, ImageFormat>(StringComparer.OrdinalIgnoreCase) {
                [".bmp"] = ImageFormat.Bmp,
                [".jpg"] = ImageFormat.Jpeg,
                [".jpeg"] = ImageFormat.Jpeg,
                [".png"] = ImageFormat.Png,
                [".gif"] = ImageFormat.Gif,
                [".tif"] = ImageFormat.Tiff,
                [".tiff"] = ImageFormat.Tiff,
            };

        /// <summary>
        /// Initializes the <see cref="GdiPlusImageMatrixSerializer" /> class.
        /// </summary>
        static GdiPlusImageMatrixSerializer() {
            // Loads this assembly's localized strings before LocalizationScope or the dialog
            // filters are first used.
            Locales.LoadFromAssembly(typeof(GdiPlusImageMatrixSerializer).Assembly);
        }

        /// <summary>
        /// Gets a filter string that is to be used in <see cref="System.Windows.Forms.OpenFileDialog" />.
        /// </summary>
        /// <value>A filter string.</value>
        public string OpenFileDialogFilter {
            get {
                string key = LocalizationScope + "OpenFileDialogFilter";
                string defaultValue = "All Files (*.*)|*.*";

                // Falls back to the built-in filter text when the current locale has no entry for
                // the key.
                return Locale.Current.GetString(key, defaultValue);
            }
        }

        /// <summary>
        /// Gets a filter string that is to be used in <see cref="System.Windows.Forms.SaveFileDialog" />.
        /// </summary>
        /// <value>A filter string.</value>
        public string SaveFileDialogFilter {
            get {
                string key = LocalizationScope + "SaveFileDialogFilter";
                // The fallback offers only bitmap; other formats appear only if the localized
                // filter lists them.
                string defaultValue = "Bitmap (*.bmp)|*.bmp";

                return Locale.Current.GetString(key, defaultValue);
            }
        }

        /// <summary>
        /// Loads the specified <see cref="IImageMatrix" /> from the file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>A loaded image.</returns>
        public IImageMatrix LoadFromFile(string fileName) {
            Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            string extension = Path.GetExtension(fileName);

            // Bitmap files go straight through ColorMatrix; every other extension, including none,
            // is decoded by GDI+.
            if (StringComparer.OrdinalIgnoreCase.Equals(extension, ".bmp")) {
                return ColorMatrix.LoadFrom(fileName);
            } else {
                // The stream stays open while the Bitmap is alive, because GDI+ reads lazily from
                // it; both are disposed only after the matrix has been copied out.
                using (FileStream stream = new FileStream(fileName,
                                                          FileMode.Open, FileAccess.Read, FileShare.Read))
                using (Bitmap bitmap = new Bitmap(stream))
                    return ColorMatrix.LoadFrom(bitmap);
            }
        }

        /// <summary>
        /// Saves the specified <see cref="IImageMatrix" /> to a file.
        /// </summary>
        /// <param name="imageMatrix">An image to save.</param>
        /// <param name="fileName">The file name.</param>
        public void SaveToFile(IImageMatrix imageMatrix, string fileName) {
            Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
                                                
            string extension = Path.GetExtension(fileName);

            if (StringComparer.OrdinalIgnoreCase.Equals(extension, ".bmp")) {
                // Only Matrix and ColorMatrix are saved natively as bitmap; any other matrix type
                // takes the GDI+ path below, still as bitmap.
                if (imageMatrix is Matrix || imageMatrix is ColorMatrix) {
                    imageMatrix.Save(fileName);
                    return;
                }
            }

            // An unknown or missing extension is saved as bitmap under whatever name was given;
            // "photo.raw" becomes a bitmap file named photo.raw.
            if (!ExtensionToImageFormat.TryGetValue(extension, out ImageFormat imageFormat))
                imageFormat = ImageFormat.Bmp;

            // The bitmap created from the matrix is owned here and disposed right after saving.
            using (Bitmap bitmap = (Bitmap)imageMatrix.CreateBitmap()) {
                bitmap.Save(fileName, imageFormat);
            }
        }

    }

}
