// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Diagnostics.Logs),
// written from this library's calls: a log that writes to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dalledor.Diagnostics.Logs
{
    public interface ILog
    {
        void Error(string message, Exception exception);
    }

    public static class LogManager
    {
        public static ILog GetLog(Type type) => new TraceLog(type.FullName);

        /// <summary>
        /// The log of the class whose member calls this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLog() => GetLog(new StackFrame(1, false).GetMethod().DeclaringType);

        private sealed class TraceLog : ILog
        {
            private readonly string _name;

            public TraceLog(string name)
            {
                _name = name;
            }

            public void Error(string message, Exception exception) =>
                Trace.TraceError("{0}: {1} {2}", _name, message, exception);
        }
    }
}
