using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Albevo.Mobile.Bindables
{
    /// <summary>
    /// Bindable view of a Task: raises PropertyChanged for its members once the task ends.
    /// TaskCompletion completes (never faults) after those notifications.
    /// </summary>
    public class NotifyTaskCompletion : INotifyPropertyChanged
    {
        static readonly string[] Members = { "Task", "IsCompleted", "IsSuccessfullyCompleted", "Exception", "Result" };

        public NotifyTaskCompletion(Task task)
        {
            Watch(task);
        }

        protected NotifyTaskCompletion()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; private set; }

        public Task TaskCompletion { get; private set; }

        public bool IsCompleted { get { return Task.IsCompleted; } }

        public bool IsSuccessfullyCompleted { get { return Task.Status == TaskStatus.RanToCompletion; } }

        public Exception Exception { get { return Task.Exception; } }

        protected void Watch(Task task)
        {
            Task = task;
            RaiseChanged();
            TaskCompletion = WatchAsync(task);
        }

        async Task WatchAsync(Task task)
        {
            try
            {
                await task;
            }
            catch
            {
            }
            // A restart with another task makes this watcher stale.
            if (task == Task)
                RaiseChanged();
        }

        void RaiseChanged()
        {
            foreach (var name in Members)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class NotifyTaskCompletion<TResult> : NotifyTaskCompletion
    {
        readonly TResult defaultResult;
        TResult shownResult;

        public NotifyTaskCompletion(Task<TResult> task) : this(task, default(TResult))
        {
        }

        /// <summary>
        /// Result reads defaultResult until the task succeeds, and stays so if it fails.
        /// </summary>
        public NotifyTaskCompletion(Task<TResult> task, TResult defaultResult)
        {
            this.defaultResult = defaultResult;
            Start(task);
        }

        public new Task<TResult> Task { get { return (Task<TResult>)base.Task; } }

        public TResult Result { get { return IsSuccessfullyCompleted ? Task.Result : shownResult; } }

        /// <summary>
        /// Restarts this instance on a new task, so bindings keep their reference. With
        /// keepExistingResult the current Result stays visible until the new task succeeds.
        /// </summary>
        public void Start(Task<TResult> task, bool keepExistingResult = false)
        {
            shownResult = keepExistingResult ? Result : defaultResult;
            Watch(task);
        }
    }
}
