// Stand-in for Punchclock's OperationQueue: runs queued operations on the thread that dispatches them, highest priority first, at most N at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Punchclock
{
    /// <summary>
    /// Unlike Punchclock's OperationQueue, this stub has no keyed Enqueue overloads and no pause or
    /// shutdown. Pump starts operations synchronously inside Enqueue, and equal priorities run in
    /// enqueue order.
    /// </summary>
    public class OperationQueue
    {
        readonly int maximumConcurrent;
        readonly List<(int Priority, long Order, Func<Task> Run)> waiting = new List<(int, long, Func<Task>)>();
        int running;
        long order;

        public OperationQueue(int maximumConcurrent = 4)
        {
            this.maximumConcurrent = maximumConcurrent;
        }

        public Task Enqueue(int priority, Func<Task> operation)
        {
            return Enqueue(priority, async () => { await operation(); return true; });
        }

        public Task<T> Enqueue<T>(int priority, Func<Task<T>> operation)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (waiting)
                waiting.Add((priority, order++, async () =>
                {
                    try { done.SetResult(await operation()); }
                    catch (OperationCanceledException) { done.SetCanceled(); }
                    catch (Exception e) { done.SetException(e); }
                }));
            Pump();
            return done.Task;
        }

        void Pump()
        {
            while (true)
            {
                Func<Task> next;
                lock (waiting)
                {
                    if (running >= maximumConcurrent || waiting.Count == 0)
                        return;
                    var item = waiting.OrderByDescending(w => w.Priority).ThenBy(w => w.Order).First();
                    waiting.Remove(item);
                    next = item.Run;
                    running++;
                }
                Start(next);
            }
        }

        // Starts the operation on the dispatching thread; when it ends, its slot goes to the next one there.
        async void Start(Func<Task> operation)
        {
            await operation();
            lock (waiting) running--;
            Pump();
        }
    }
}
