/*
 * Wraps an asynchronous delegate as an ICommand and exposes its running task through a
 * NotifyTaskCompletion, so bindings can observe the task and the command disables itself while it
 * runs. ExecuteAsync starts the delegate, publishes the new Execution, raises CanExecuteChanged,
 * awaits TaskCompletion and then raises CanExecuteChanged again. Execute is an un-awaited wrapper
 * around ExecuteAsync. The generic variant casts the parameter to TParam and also checks
 * CanExecute before starting.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;

namespace SolriTra.Mobile
{
    public class AsyncRelayCommand : IAsyncCommand, INotifyPropertyChanged
    {
        private readonly Func<Task> _command;

        public AsyncRelayCommand(Func<Task> command)
        {
            _command = command;
        }

        public NotifyTaskCompletion Execution { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// async void, so the caller cannot await the run; callers that need to wait use
        /// ExecuteAsync.
        /// </summary>
        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// True before the first run and once the latest Execution has completed, so the command
        /// reads as disabled while a run is pending.
        /// </summary>
        public bool CanExecute(object parameter) =>
            Execution == null || Execution.IsCompleted;

        public async Task ExecuteAsync(object parameter)
        {
            // The delegate is invoked here, and the task it returns is handed to
            // NotifyTaskCompletion.
            Execution = new NotifyTaskCompletion(_command());
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Execution)));
            RaiseCanExecuteChanged();
            await Execution.TaskCompletion;
            // Raised a second time once TaskCompletion finishes, so bound controls re-query
            // CanExecute and enable again.
            RaiseCanExecuteChanged();
        }
    }

    public class AsyncRelayCommand<TParam> : IAsyncCommand, INotifyPropertyChanged
    {
        private readonly Func<TParam, Task> _command;

        public AsyncRelayCommand(Func<TParam, Task> command)
        {
            _command = command;
        }

        public NotifyTaskCompletion Execution { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter) =>
            Execution == null || Execution.IsCompleted;

        public async Task ExecuteAsync(object parameter)
        {
            if (CanExecute(parameter))
            {
                // A null parameter throws here when TParam is a value type, and a parameter of
                // another type throws InvalidCastException.
                Execution = new NotifyTaskCompletion(_command((TParam)parameter));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Execution)));
                RaiseCanExecuteChanged();
                await Execution.TaskCompletion;
                RaiseCanExecuteChanged();
            }
        }
    }
}
