// Stand-in for the missing CarControl assembly, written from this library's calls.
using System;
using System.Threading;

namespace CarControl
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True for failures after which the process cannot go on safely.
        /// </summary>
        public static bool IsCritical(this Exception exception) =>
            exception is OutOfMemoryException
            || exception is StackOverflowException
            || exception is AccessViolationException
            || exception is ThreadAbortException;
    }
}
