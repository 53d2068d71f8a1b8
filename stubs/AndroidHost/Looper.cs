// Stand-in for Android's main looper: the app's main thread. Work that the app posts to it (the
// continuations of its awaits) runs in order on the thread that runs the looper.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AndroidHost
{
    public class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add((d, state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Each async void handler of the app counts as one operation while it runs.
        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        /// <summary>
        /// Runs the action on this thread as the main thread, then the work it posts, until no
        /// handler is left running or the time limit has passed.
        /// </summary>
        public void Run(Action action, TimeSpan limit)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                var end = DateTime.UtcNow + limit;
                while (Volatile.Read(ref operations) > 0 || queue.Count > 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (left < TimeSpan.Zero || !queue.TryTake(out var work, left))
                        break;
                    work.Callback(work.State);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
