/*
 * Runs data-load functions through a priority queue that executes at most four at a time. After
 * each load it saves a statistics record for the loaded type and broadcasts the data through the
 * default messenger, using the type's name as the token. Background loads register a per-type
 * completion source in a dictionary guarded by an async lock, so EnsureDataLoaded can wait until a
 * load for that type finishes and WaitOnCurrentQueue can wait on every source in flight. Tasks
 * from background enqueues are also kept in a list under a separate lock until
 * CheckAndClearBackgroundQueue awaits and removes them, while foreground loads skip both
 * registries and rethrow their failures.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Albevo.Mobile.Core;
using Albevo.Mobile.Utility;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using Punchclock;
using System.Net.Http;
using Flurl.Http;
using Albevo.Mobile.Threading;

namespace SolriTra.Mobile.Framework
{
    public class ApiDataLoader
    {
        /// <summary>
        /// Passed to the OperationQueue as its concurrency limit, so a fifth queued operation waits
        /// until one of the four running ones finishes.
        /// </summary>
        private const int ConcurrentDataLoadOperations = 4;
        private readonly DatabaseMediator DbMediator;
        private readonly ILogUtility Log;
        private readonly OperationQueue DataLoadQueue;
        private readonly AsyncLock locker = new AsyncLock();
        private readonly object queueLocker = new object();
        /// <summary>
        /// Keyed by the load key type, which is the element type for generic collections; an entry
        /// lives from the first GetDataLoader call for that type until CompleteDataLoader removes
        /// that same source, and every access holds locker.
        /// </summary>
        private readonly Dictionary<Type, TaskCompletionSource<bool>> DataLoadTasks = new Dictionary<Type, TaskCompletionSource<bool>>();
        /// <summary>
        /// Only background enqueues add here, always under queueLocker.
        /// </summary>
        private readonly List<Task> QueuedTasks = new List<Task>();

        public ApiDataLoader(DatabaseMediator dbMediator, ILogUtility log)
        {
            DbMediator = dbMediator;
            Log = log;

            DataLoadQueue = new OperationQueue(ConcurrentDataLoadOperations);
        }

        public void EnqueueBackgroundDataLoad<TData>(Func<Task<TData>> loadTask, AsyncPriority priority = AsyncPriority.Medium)
        {
            lock (queueLocker)
            {
                // The queue's task is recorded so CheckAndClearBackgroundQueue can await it; the
                // lock keeps this add from racing with its snapshot and removal.
                QueuedTasks.Add(DataLoadQueue.Enqueue((int)priority, () => LoadDataInBackground<TData>(loadTask)));
            }
        }

        public void EnqueueBackgroundDataLoad<TData, TList>(Func<Task<TList>> loadTask, AsyncPriority priority = AsyncPriority.Medium) where TList : List<TData>
        {
            lock (queueLocker)
            {
                // Binds to the one-parameter LoadDataInBackground with TList as its type, so the
                // key comes from TList's generic arguments.
                QueuedTasks.Add(DataLoadQueue.Enqueue((int)priority, () => LoadDataInBackground(loadTask)));
            }
        }

        public void EnqueueBackgroundTask(Func<Task> task, AsyncPriority priority = AsyncPriority.Medium)
        {
            lock (queueLocker)
            {
                QueuedTasks.Add(DataLoadQueue.Enqueue((int)priority, task));
            }
        }

        public Task EnqueueDataLoad<TData>(Func<Task<TData>> loadTask, AsyncPriority priority = AsyncPriority.Medium)
        {
            // Not tracked in QueuedTasks; a failure inside LoadData surfaces through the task
            // returned here.
            return DataLoadQueue.Enqueue((int)priority, () => LoadData(loadTask));
        }

        public Task EnqueueDataLoad<TData, TList>(Func<Task<TList>> loadTask, AsyncPriority priority = AsyncPriority.Medium) where TList : List<TData>
        {
            // Resolves to the one-parameter generic overload with TList inferred, not to itself,
            // since TData here cannot be inferred.
            return EnqueueDataLoad(loadTask, priority);
        }

        public Task EnqueueDataLoad(Func<Task> loadTask, AsyncPriority priority = AsyncPriority.Medium)
        {
            // Runs the function as is, with no statistics, message or completion source.
            return DataLoadQueue.Enqueue((int)priority, loadTask);
        }

        private async Task LoadData<TData>(Func<Task<TData>> loadTask)
        {
            try
            {
                // If the type we're loading is a collection, we store supportingly under the generic type
                var dataType = typeof(TData);
                // For List<Order> the key becomes Order, and for Dictionary<K,V> it becomes K; a
                // non-generic subclass of List<Order> has no generic arguments of its own and
                // stays keyed as itself.
                if (dataType.GenericTypeArguments != null && dataType.GenericTypeArguments.Length > 0)
                {
                    dataType = dataType.GenericTypeArguments[0];
                }

                var data = await loadTask();
                var dataStats = DataStatistics.For(dataType);

                await DbMediator.SaveEntityAsync(dataStats);

                // Only subscribers registered with this type name as their token receive the data.
                Messenger.Default.Send(DataLoadMessage.Create(data, dataStats), dataType.Name);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error during LoadData");
                // Rethrown wrapped so the queued operation fails; unlike the background path, no
                // completion source is touched, so EnsureDataLoaded waiters are not released by
                // this load.
                throw new SolriTraFrameworkException(ExceptionMessages.GenericErrorMessage, e);
            }
        }

        private Task LoadData<TData, TList>(Func<Task<TList>> loadTask) where TList : List<TData>
        {
            return LoadData(loadTask);
        }

        private async Task LoadDataInBackground<TData>(Func<Task<TData>> loadTask)
        {
            // If the type we're loading is a collection, we store supportingly under the generic type
            var dataType = typeof(TData);
            if (dataType.GenericTypeArguments != null && dataType.GenericTypeArguments.Length > 0)
            {
                dataType = dataType.GenericTypeArguments[0];
            }

            // This lets other jobs await this one if we are already loading
            var loadingTask = await GetDataLoader(dataType);
            // A completed source means another load for this key has just finished, so this one is
            // skipped; a source that is still pending is shared, and both loads run.
            if (loadingTask.Task.IsCompleted)
            {
                return;
            }

            try
            {
                var dataTask = loadTask();
                Log.Info("Running data load task for {0}", dataType);

                var data = await dataTask;
                var dataStats = DataStatistics.For(dataType);

                // Statistics are saved before the source completes, so a waiter released in
                // EnsureDataLoaded finds them when it reads again.
                await DbMediator.SaveEntityAsync(dataStats);

                Log.Info("Stats saved for {0}; Last Updated: {1}", dataType, dataStats.LastUpdated);

                await CompleteDataLoader(dataType, loadingTask, true);

                // The source is completed and removed before subscribers get the message.
                Messenger.Default.Send(DataLoadMessage.Create(data, dataStats), dataType.Name);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error during background data load task for {0}", dataType);
                // The failure is logged and swallowed: waiters are released with false and the
                // queued task completes normally.
                await CompleteDataLoader(dataType, loadingTask, false);
            }
        }

        private Task LoadDataInBackground<TData, TList>(Func<Task<TList>> loadTask) where TList : List<TData>
        {
            return LoadDataInBackground(loadTask);
        }

        public async Task EnsureDataLoaded<TData>()
        {
            var dataStats = await GetStatistics<TData>();

            // A LastUpdated of MinValue counts as never loaded.
            if (dataStats == null || dataStats.LastUpdated == DateTime.MinValue)
            {
                Log.Debug("No data stats for {0}; waiting for data load to complete", typeof(TData));

                // The key is typeof(TData) itself, so to match a collection load, callers pass the
                // element type, such as Order rather than List<Order>.
                var loadingTask = await GetDataLoader<TData>();

                // A load that finished after the statistics were read completes no source taken
                // since; read them again, and when it has, the source is completed and let go.
                dataStats = await GetStatistics<TData>();
                if (dataStats != null && dataStats.LastUpdated != DateTime.MinValue)
                    await CompleteDataLoader(typeof(TData), loadingTask);

                try
                {
                    // The wait ends only when a background load for this key, or the re-check
                    // above, completes the source; a false result from a failed load is just
                    // logged.
                    var result = await loadingTask.Task;
                    Log.Debug("Completed waiting for data load of {0}, data load result is {1}", typeof(TData), result);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error waiting for initial data load task");
                }
            }
        }

        public Task EnsureDataLoaded<TData1, TData2>()
        {
            // Both checks run at once, and the returned task ends when both have ended.
            return Task.WhenAll(EnsureDataLoaded<TData1>(), EnsureDataLoaded<TData2>());
        }

        public Task EnsureDataLoaded<TData1, TData2, TData3>()
        {
            return Task.WhenAll(EnsureDataLoaded<TData1>(), EnsureDataLoaded<TData2>(), EnsureDataLoaded<TData3>());
        }

        private Task<TaskCompletionSource<bool>> GetDataLoader<TData>()
        {
            return GetDataLoader(typeof(TData));
        }

        private async Task<TaskCompletionSource<bool>> GetDataLoader(Type dataType, bool generate = false)
        {
            TaskCompletionSource<bool> loadingTask;

            using (await locker.LockAsync())
            {
                // With generate true, a fresh source replaces any stored one even if it is still
                // pending; otherwise an existing source is shared by every caller.
                if (generate || !DataLoadTasks.TryGetValue(dataType, out loadingTask))
                {
                    loadingTask = new TaskCompletionSource<bool>();

                    DataLoadTasks[dataType] = loadingTask;

                    return loadingTask;
                }
            }

            return loadingTask;
        }

        private async Task CompleteDataLoader(Type type, TaskCompletionSource<bool> loadingTask, bool success = true)
        {
            // Set before taking the lock, so waiters are released even while the lock is busy;
            // TrySetResult ignores a second completion, such as when EnsureDataLoaded and a load
            // both complete the same source.
            loadingTask.TrySetResult(success);

            using (await locker.LockAsync())
            {
                // Only this source is removed: a newer one registered for the type since stays
                // for the load that will complete it.
                if (DataLoadTasks.TryGetValue(type, out var current) && current == loadingTask)
                {
                    DataLoadTasks.Remove(type);
                }
            }
        }

        public Task<DataStatistics> GetStatistics<TData>()
        {
            // Looks up the record by the type's simple name, so two types with the same name in
            // different namespaces share one record.
            return DbMediator.GetByIdAsync<DataStatistics>(ds => ds.Id == typeof(TData).Name);
        }

        public async Task WaitOnCurrentQueue()
        {
            // Holds each source task already awaited, so the loop never revisits one that is still
            // in the dictionary.
            var completedTasks = new HashSet<Task>();

            TaskCompletionSource<bool> loadTask;
            using (await locker.LockAsync())
            {
                loadTask = DataLoadTasks.Values.FirstOrDefault();
            }

            // Each pass awaits one unseen source, then re-reads the dictionary under the lock, so
            // sources registered meanwhile are awaited too. For example, with A and B registered,
            // it awaits A, then B, then a C added while B ran.
            while (loadTask != null && loadTask.Task != null)
            {
                completedTasks.Add(loadTask.Task);
                if (!loadTask.Task.IsCompleted)
                {
                    await loadTask.Task;
                }

                using (await locker.LockAsync())
                {
                    loadTask = DataLoadTasks.Values.FirstOrDefault(t => !completedTasks.Contains(t.Task));
                }
            }
            completedTasks.Clear();
        }

        public async Task<int> CheckAndClearBackgroundQueue()
        {
            // The count is read without the lock only as a quick check; the snapshot itself is
            // taken under the lock.
            if (QueuedTasks != null && QueuedTasks.Count > 0)
            {
                Task[] tasks = null;
                var taskCt = 0;

                lock (queueLocker)
                {
                    taskCt = QueuedTasks.Count;
                    tasks = new Task[taskCt];
                    QueuedTasks.CopyTo(tasks);
                }

                // Only the snapshot is awaited; tasks queued meanwhile stay in the list for a
                // later call. A faulted queued task makes this await throw, once: the snapshot is
                // removed all the same.
                try
                {
                    await Task.WhenAll(tasks);
                }
                finally
                {
                    lock (queueLocker)
                    {
                        QueuedTasks.RemoveAll(qt => tasks.Contains(qt));
                        tasks = null;
                    }
                }

                // Returns the snapshot size: with three tasks queued and one more added during the
                // await, it returns 3 and leaves that one in the list.
                return taskCt;
            }

            return 0;
        }
    }
}
