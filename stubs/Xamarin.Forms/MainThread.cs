// Stand-in for the phone's UI thread (part of the Xamarin.Forms stand-in): runs the continuations posted
// to it one at a time and counts the async void handlers started on it, so that the host can wait for them.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Xamarin.Forms.Internals
{
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int pending;

        /// <summary>
        /// Posted work runs only inside Run, unlike a UI loop that always runs.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            queue.Add(() => { });
        }

        public void Run(Action action)
        {
            var outer = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                while (pending > 0 || queue.Count > 0)
                {
                    if (!queue.TryTake(out var work, 30000)) throw new TimeoutException("the main thread's work did not end in 30 s");
                    work();
                }
            }
            finally
            {
                SetSynchronizationContext(outer);
            }
        }
    }
}
