using System.Collections.Generic;

namespace Recar2.Algorithms {

    /// <summary>
    /// Contains the result of an image processing.
    /// </summary>
    internal struct ImageProcessingResult {

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingResult" /> encapsulating
        /// a specific set of plates or indicating the canceled operation.
        /// </summary>
        /// <param name="plates">
        /// A set of plates or <see langword="null" /> if operation was canceled.
        /// </param>
        /// <param name="wasCanceled">
        /// <see langword="true" /> if operation was canceled; otherwise, <see langword="false" />.
        /// </param>
        private ImageProcessingResult(IReadOnlyList<Plate>? plates, bool wasCanceled) {
            // Only the two static results use this constructor, so a canceled result always has
            // null plates.
            Plates = plates;
            WasCanceled = wasCanceled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingResult" /> structure as
        /// a positive result containing the specified list of plates.
        /// </summary>
        /// <param name="plates">A list of plates.</param>
        public ImageProcessingResult(IReadOnlyList<Plate> plates) {
            // A successful result may hold an empty list, as NoPlates does.
            Plates = plates;
            WasCanceled = false;
        }

        /// <summary>
        /// Gets the plates.
        /// </summary>
        /// <value>An <see cref="IReadOnlyList{T}" /> of <see cref="Plate" />.</value>
        public IReadOnlyList<Plate>? Plates { get; }

        /// <summary>
        /// Gets whether the operation was canceled.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if operation was canceled; otherwise, <see langword="false" />.
        /// </value>
        public bool WasCanceled { get; }

        /// <summary>
        /// Provides the result of an operation that was canceled somewhat.
        /// </summary>
        public static ImageProcessingResult Canceled { get; } = new ImageProcessingResult(null, true);

        /// <summary>
        /// Provides the result of an operation that finished successfully but no plates were found.
        /// </summary>
        public static ImageProcessingResult NoPlates { get; } = new ImageProcessingResult(new Plate[0], false);

    }

}
