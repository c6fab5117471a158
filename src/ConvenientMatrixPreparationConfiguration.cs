/*
 * Holds the settings for the convenient matrix preparation: how many matrices to process, the crop
 * area, plate and zone sizes, and the buffering and processing switches. It also moves these
 * settings to and from an object storage. Guarded properties check their input and refuse changes
 * while the object is frozen. The frozen flag is read with Volatile.Read and written with
 * Interlocked, so a Freeze done on one thread is seen by setters on another. The constructor and
 * SetDefaults fill every setting from the nested Defaults class. Clone copies through the public
 * setters into a new instance, and Save and Load use matching parameter and child-object names.
 */
using System;
using System.Drawing;
using System.Threading;
using Dalledor;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public sealed class ConvenientMatrixPreparationConfiguration : ICloneable
    {
        private int _matrixesCount;
        private Cropping _processArea;
        private Size _plateMinSize;
        private Size _convenientZone;
        private RectangleF _realZone1;
        private RectangleF _realZone2;
        /// <summary>
        /// Frozen flag held as an int, 0 or 1, so Interlocked.Exchange and Volatile.Read can work
        /// on it. A value of 1 makes every guarded setter, SetDefaults and Load throw
        /// InvalidOperationException.
        /// </summary>
        private int _isFrozen;
        private bool _isAspectRatio;
        private bool _isProcessAllMatrixes;

        // Public

        public int MatrixesCount
        {
            get { return _matrixesCount; }

            set
            {
                // Zero is allowed. The negative check runs before the frozen check, so a frozen
                // object given -1 fails on the argument check first.
                Argument.IsNotNegative(value, "value");
                MustNotBeFrozen();

                _matrixesCount = value;
            }
        }

        public bool IsProcessAllMatrixes
        {
            get { return _isProcessAllMatrixes; }

            set
            {
                MustNotBeFrozen();

                _isProcessAllMatrixes = value;
            }
        }

        public Cropping ProcessArea
        {
            get { return _processArea; }

            set
            {
                MustNotBeFrozen();
                // Every side must be zero or more. Here the frozen check runs first, which is the
                // reverse of the MatrixesCount order.
                Argument.IsNotNegative(value.Left, "value");
                Argument.IsNotNegative(value.Top, "value");
                Argument.IsNotNegative(value.Right, "value");
                Argument.IsNotNegative(value.Bottom, "value");

                _processArea = value;
            }
        }

        public Size ConvenientZone
        {
            get { return _convenientZone; }

            set
            {
                MustNotBeFrozen();

                _convenientZone = value;
            }
        }

        public Size PlateMinSize
        {
            get { return _plateMinSize; }

            set
            {
                MustNotBeFrozen();
                // Width and height must both be above zero, so an empty Size throws. Values read
                // in Load pass through this check too.
                Argument.IsPositive(value.Width, "value");
                Argument.IsPositive(value.Height, "value");

                _plateMinSize = value;
            }
        }

        public bool IsAspectRatio
        {
            get { return _isAspectRatio; }

            set
            {
                MustNotBeFrozen();

                _isAspectRatio = value;
            }
        }

        public RectangleF RealZone1
        {
            get { return _realZone1; }

            set
            {
                MustNotBeFrozen();

                _realZone1 = value;
            }
        }

        public RectangleF RealZone2
        {
            get { return _realZone2; }

            set
            {
                MustNotBeFrozen();

                _realZone2 = value;
            }
        }

        public int BufferFrameCount { get; set; }

        public int BufferFrameDutyRatio { get; set; }

        public bool IsProcessing { get; set; }

        public bool IsSuspendMainProcessing { get; set; }

        // Constructors

        public ConvenientMatrixPreparationConfiguration()
        {
            // Runs while _isFrozen still holds its default 0, so the frozen check inside
            // SetDefaults cannot fail here.
            SetDefaults();
        }

        // Public

        public void SetDefaults()
        {
            // A frozen object cannot be reset. The fields below are assigned directly, so default
            // values skip the setters' range checks.
            MustNotBeFrozen();

            _matrixesCount = Defaults.MatrixesCount;
            _processArea = Defaults.Roi;
            _isProcessAllMatrixes = Defaults.IsProcessAllMatrixes;
            _isAspectRatio = Defaults.IsAspectRatio;
            _convenientZone = Defaults.ConvenientZone;
            _realZone1 = Defaults.RealZone1;
            _realZone2 = Defaults.RealZone2;
            _plateMinSize = Defaults.PlateMinSize;
            BufferFrameCount = Defaults.BufferFrameCount;
            BufferFrameDutyRatio = Defaults.BufferFrameDutyRatio;
            IsProcessing = Defaults.IsProcessing;
            IsSuspendMainProcessing = Defaults.IsSuspendMainProcessing;
        }

        public ConvenientMatrixPreparationConfiguration Clone()
        {
            // Goes through the public setters, so every value is checked again. The copy starts
            // unfrozen even when this object is frozen, because Freeze is the only code that sets
            // the flag to 1.
            return new ConvenientMatrixPreparationConfiguration
            {
                MatrixesCount = MatrixesCount,
                IsProcessAllMatrixes = IsProcessAllMatrixes,
                IsAspectRatio = IsAspectRatio,
                ConvenientZone = ConvenientZone,
                ProcessArea = ProcessArea,
                RealZone1 = RealZone1,
                RealZone2 = RealZone2,
                PlateMinSize = PlateMinSize,
                BufferFrameCount = BufferFrameCount,
                BufferFrameDutyRatio = BufferFrameDutyRatio,
                IsProcessing = IsProcessing,
                IsSuspendMainProcessing = IsSuspendMainProcessing
            };
        }

        public void Save(IObjectStorageWriter writer)
        {
            Argument.IsNotNull(writer, "writer");

            // Single values are written as parameters, and composite values as child objects with
            // one attribute per component. Load looks them up under these same names.
            writer.WriteParameter("MatrixesCount", MatrixesCount);
            writer.WriteParameter("IsProcessAllMatrixes", IsProcessAllMatrixes);
            writer.WriteParameter("IsAspectRatio", IsAspectRatio);

            // Each child writer comes from BeginChildObject and is closed with EndChildObject on
            // the parent writer before the next child begins.
            var plateMinSizeWriter = writer.BeginChildObject("PlateMinSize");
            plateMinSizeWriter.WriteAttribute("Width", PlateMinSize.Width);
            plateMinSizeWriter.WriteAttribute("Height", PlateMinSize.Height);
            writer.EndChildObject(plateMinSizeWriter);

            var processAreaWriter = writer.BeginChildObject("ProcessArea");
            processAreaWriter.WriteAttribute("Left", ProcessArea.Left);
            processAreaWriter.WriteAttribute("Top", ProcessArea.Top);
            processAreaWriter.WriteAttribute("Right", ProcessArea.Right);
            processAreaWriter.WriteAttribute("Bottom", ProcessArea.Bottom);
            writer.EndChildObject(processAreaWriter);

            var realZone1 = writer.BeginChildObject("RealZone1");
            realZone1.WriteAttribute("X", RealZone1.X);
            realZone1.WriteAttribute("Y", RealZone1.Y);
            realZone1.WriteAttribute("Width", RealZone1.Width);
            realZone1.WriteAttribute("Height", RealZone1.Height);
            writer.EndChildObject(realZone1);

            var realZone2 = writer.BeginChildObject("RealZone2");
            realZone2.WriteAttribute("X", RealZone2.X);
            realZone2.WriteAttribute("Y", RealZone2.Y);
            realZone2.WriteAttribute("Width", RealZone2.Width);
            realZone2.WriteAttribute("Height", RealZone2.Height);
            writer.EndChildObject(realZone2);

            writer.WriteParameter("BufferFrameCount", BufferFrameCount);
            writer.WriteParameter("BufferFrameDutyRatio", BufferFrameDutyRatio);
            writer.WriteParameter("IsProcessing", IsProcessing);
            writer.WriteParameter("IsSuspendMainProcessing", IsSuspendMainProcessing);
        }

        public void Load(IObjectStorageReader reader)
        {
            Argument.IsNotNull(reader, "reader");
            // Checked before anything is read, so a frozen object throws without any property
            // changing.
            MustNotBeFrozen();

            // Load parameters
            MatrixesCount = reader.TryReadParameter("MatrixesCount", Defaults.MatrixesCount);
            IsProcessAllMatrixes = reader.TryReadParameter("IsProcessAllMatrixes", Defaults.IsProcessAllMatrixes);
            IsAspectRatio = reader.TryReadParameter("IsAspectRatio", Defaults.IsAspectRatio);

            // Each parameter above falls back to its Defaults value when missing and goes through
            // its setter. If a child object is absent, the property keeps its current value rather
            // than the default. If only one attribute is missing, only that component falls back:
            // a stored Width of 60 with no Height gives 60 by 12.
            var minPlateReader = reader.TryGetChildStorage("PlateMinSize");
            if (minPlateReader != null)
            {
                var plateWidth = minPlateReader.TryReadAttribute("Width", Defaults.PlateMinSize.Width);
                var plateHeight = minPlateReader.TryReadAttribute("Height", Defaults.PlateMinSize.Height);
                // GetSafeValueUpper converts each value read before the Size is built. The setter
                // then rejects a width or height below 1.
                PlateMinSize = new Size(plateWidth.GetSafeValueUpper(), plateHeight.GetSafeValueUpper());
            }

            var processArea = reader.TryGetChildStorage("ProcessArea");
            if (processArea != null)
            {
                var left = processArea.TryReadAttribute("Left", Defaults.Roi.Left);
                var top = processArea.TryReadAttribute("Top", Defaults.Roi.Top);
                var right = processArea.TryReadAttribute("Right", Defaults.Roi.Right);
                var bottom = processArea.TryReadAttribute("Bottom", Defaults.Roi.Bottom);
                // Cropping takes left, top, right and bottom in that order, and the setter rejects
                // any negative side.
                ProcessArea = new Cropping(left.GetSafeValueUpper(), top.GetSafeValueUpper(), right.GetSafeValueUpper(), bottom.GetSafeValueUpper());
            }

            var realZone1 = reader.TryGetChildStorage("RealZone1");
            if (realZone1 != null)
            {
                var x = realZone1.TryReadAttribute("X", Defaults.RealZone1.X);
                var y = realZone1.TryReadAttribute("Y", Defaults.RealZone1.Y);
                var width = realZone1.TryReadAttribute("Width", Defaults.RealZone1.Width);
                var height = realZone1.TryReadAttribute("Height", Defaults.RealZone1.Height);
                // Float rectangles are stored as read, because the RealZone1 setter has no range
                // check.
                RealZone1 = new RectangleF(x, y, width, height);
            }

            var realZone2 = reader.TryGetChildStorage("RealZone2");
            if (realZone2 != null)
            {
                var x = realZone2.TryReadAttribute("X", Defaults.RealZone2.X);
                var y = realZone2.TryReadAttribute("Y", Defaults.RealZone2.Y);
                var width = realZone2.TryReadAttribute("Width", Defaults.RealZone2.Width);
                var height = realZone2.TryReadAttribute("Height", Defaults.RealZone2.Height);
                RealZone2 = new RectangleF(x, y, width, height);
            }

            // These four fall back to Defaults when missing and are stored without any range
            // check.
            BufferFrameCount = reader.TryReadParameter("BufferFrameCount", Defaults.BufferFrameCount);
            BufferFrameDutyRatio = reader.TryReadParameter("BufferFrameDutyRatio", Defaults.BufferFrameDutyRatio);
            IsProcessing = reader.TryReadParameter("IsProcessing", Defaults.IsProcessing);
            IsSuspendMainProcessing = reader.TryReadParameter("IsSuspendMainProcessing", Defaults.IsSuspendMainProcessing);
        }

        // Private

        private void MustNotBeFrozen()
        {
            // Volatile.Read makes a Freeze done on another thread visible here without taking a
            // lock.
            if (Volatile.Read(ref _isFrozen) == 1)
                throw new InvalidOperationException();
        }

        internal void Freeze()
        {
            // Freezing an object that is already frozen just writes 1 again and does not throw.
            Interlocked.Exchange(ref _isFrozen, 1);
        }

        internal void Unfreeze()
        {
            // Exchange returns the old flag. Unfreezing an object that was not frozen therefore
            // throws, and the flag stays 0.
            if (Interlocked.Exchange(ref _isFrozen, 0) == 0)
                throw new InvalidOperationException();
        }

        // ICloneable

        object ICloneable.Clone()
        {
            // Explicit ICloneable member that forwards to the typed Clone, so callers holding the
            // concrete type get a typed copy.
            return Clone();
        }

        // Nested Types

        public static class Defaults
        {
            /// <summary>
            /// Seeded from Minimum.MatrixesCount, so a new configuration starts with a count of 0.
            /// </summary>
            public static readonly int MatrixesCount = Minimum.MatrixesCount;

            /// <summary>
            /// Crop margins of 0.05 on all four sides, within the ProcessArea setter's non-negative
            /// rule.
            /// </summary>
            public static readonly Cropping Roi = new Cropping(0.05, 0.05, 0.05, 0.05);

            public static readonly bool IsAspectRatio = true;

            public static readonly bool IsProcessAllMatrixes = false;

            public static readonly Size ConvenientZone = new Size(80, 20);

            public static readonly RectangleF RealZone1 = new RectangleF(0, 0, 0.07f, 0.031f);

            public static readonly RectangleF RealZone2 = new RectangleF(0, 0, 0.17f, 0.075f);

            /// <summary>
            /// Both dimensions are positive, as the PlateMinSize setter requires. Load uses them as
            /// per-attribute fallbacks.
            /// </summary>
            public static readonly Size PlateMinSize = new Size(40, 12);

            public static readonly int BufferFrameCount = 10;

            public static readonly int BufferFrameDutyRatio = 1;

            public static readonly bool IsProcessing = true;

            public static readonly bool IsSuspendMainProcessing = false;
        }

        public static class Minimum
        {
            public static readonly int MatrixesCount = 0;

            public static readonly Size Roi = new Size(60, 40);

            public static readonly Size RealZone = new Size(40, 12);
        }

        public static class Maximum
        {
            public static readonly int MatrixCount = 10;
        }
    }
}
