// Stands in for Android.OS.Looper and Handler: the one main-thread message loop, which a host pumps or runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly object gate = new object();
        readonly SortedDictionary<(long due, long seq), Action> queue = new SortedDictionary<(long, long), Action>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly SynchronizationContext context;
        long seq;
        int depth;

        Looper() { context = new LooperContext(this); }

        /// <summary>The main thread: the thread running the loop now, else the last one that ran it.</summary>
        public Thread Thread { get; private set; }
        public bool IsCurrentThread => Thread == System.Threading.Thread.CurrentThread;

        public void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public void PostDelayed(Action action, TimeSpan delay)
        {
            lock (gate)
            {
                // A negative delay gives a due time earlier than now, so the action can run ahead
                // of messages already waiting, while Android's Handler clamps a negative delay to
                // zero. Delays are cut to whole milliseconds.
                queue.Add((clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, seq++), action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs action on the calling thread as the main thread, with the loop as SynchronizationContext.</summary>
        public void Run(Action action)
        {
            lock (gate)
            {
                if (depth > 0 && !IsCurrentThread) throw new InvalidOperationException("The main loop is running on another thread.");
                Thread = System.Threading.Thread.CurrentThread;
                depth++;
            }
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { action(); }
            finally { SynchronizationContext.SetSynchronizationContext(old); lock (gate) depth--; }
        }

        /// <summary>Runs every message that is due now, including ones posted meanwhile; returns how many ran.</summary>
        public int Pump()
        {
            int count = 0;
            Run(() => { for (Action next; (next = Next(0)) != null; count++) next(); });
            return count;
        }

        /// <summary>Runs messages as they fall due until done() holds (true) or the timeout passes (false).</summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var end = clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            bool result = false;
            Run(() =>
            {
                while (!(result = done()))
                {
                    var wait = end - clock.ElapsedMilliseconds;
                    if (wait < 0) return;
                    Next(wait)?.Invoke();
                }
            });
            return result;
        }

        Action Next(long maxWait)
        {
            lock (gate)
            {
                var until = clock.ElapsedMilliseconds + maxWait;
                while (true)
                {
                    var now = clock.ElapsedMilliseconds;
                    var any = false; KeyValuePair<(long due, long seq), Action> first = default;
                    foreach (var kv in queue) { first = kv; any = true; break; }
                    if (any && first.Key.due <= now) { queue.Remove(first.Key); return first.Value; }
                    var wait = (any ? Math.Min(until, first.Key.due) : until) - now;
                    if (wait <= 0) return null;
                    Monitor.Wait(gate, (int)Math.Min(wait, int.MaxValue));
                }
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper looper;
            public LooperContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
