/*
 * Immutable set of three motion flags, with shared presets for the common cases.
 */
namespace Recar2.Algorithms
{
    public struct MotionResult
    {
        public bool IsPresent { get; }
        public bool IsStartMotion { get; }
        public bool IsEndMotion { get; }

        public MotionResult(bool isPresent, bool isStartMotion = false, bool isEndMotion = false)
            : this()
        {
            IsPresent = isPresent;
            IsStartMotion = isStartMotion;
            IsEndMotion = isEndMotion;
        }

        public override string ToString() => $"Has motion: {IsPresent}, start motion {IsStartMotion}, end motion {IsEndMotion}";

        public static MotionResult Present { get; } = new MotionResult(true);
        public static MotionResult StartMotion { get; } = new MotionResult(true, true);
        /// <summary>
        /// The only preset with the end flag set, and it reports IsPresent as false.
        /// </summary>
        public static MotionResult EndMotion { get; } = new MotionResult(false, false, true);
        public static MotionResult NoPresent { get; } = new MotionResult(false);
    }
}
