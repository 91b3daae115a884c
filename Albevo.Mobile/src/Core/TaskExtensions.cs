using System.Threading.Tasks;

namespace Albevo.Mobile.Core
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Cancels the current task if it's still running and returns a new task.
        /// If the task is not running anymore it returns a new one.
        /// If the task cannot be canceled this taskCompletionSource will be returned 
        /// </summary>
        public static TaskCompletionSource<TResult> CancelOrCreateNew<TResult>(this TaskCompletionSource<TResult> taskCompletionSource)
        {
            // A completed, canceled or faulted source cannot be set again, so a fresh one is
            // returned.
            if (taskCompletionSource == null || taskCompletionSource.Task.Status >= TaskStatus.RanToCompletion)
                return new TaskCompletionSource<TResult>();
                
            // Any earlier status is still pending, and canceling it ends it for awaiting callers.
            // If another thread completes it first, TrySetCanceled fails and the same source is
            // returned.
            if (taskCompletionSource.Task.Status <= TaskStatus.WaitingForChildrenToComplete)
                if (taskCompletionSource.TrySetCanceled())
                    return new TaskCompletionSource<TResult>();
                else
                    return taskCompletionSource;

            return new TaskCompletionSource<TResult>();
        }
    }
}
