/*
 * Counts nested update scopes: IsUpdating is true while any token from BeginUpdate has not yet
 * been disposed, and each token decrements the counter once.
 */
using System;
using System.Threading;

namespace Recar2.Algorithms
{
    internal sealed class UpdateTracker
    {
        private int _counter;

        public bool IsUpdating => _counter > 0;

        public IDisposable BeginUpdate()
        {
            return new UpdateToken(this);
        }

        private sealed class UpdateToken : IDisposable
        {
            private int _isDisposed;

            public UpdateToken(UpdateTracker tracker)
            {
                Tracker = tracker;
                Interlocked.Increment(ref Tracker._counter);
            }

            private UpdateTracker Tracker { get; }

            public void Dispose()
            {
                // The exchange lets only the first Dispose call decrement, so disposing a token
                // twice cannot push the counter below its true count.
                if (Interlocked.Exchange(ref _isDisposed, 1) == 0)
                {
                    Interlocked.Decrement(ref Tracker._counter);
                }
            }
        }
    }
}
