using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WPF.Base
{
    /// <summary>
    /// Command whose work is a task. While the task runs CanExecute is false, so a bound button
    /// cannot start it twice; otherwise CanExecute is the optional canExecute function, which WPF
    /// re-queries through CommandManager.RequerySuggested. The task gets CancellationToken.None.
    /// Exceptions are not caught: ExecuteAsync rethrows them to its awaiter, and Execute (used by
    /// WPF's Command bindings) lets them reach the dispatcher like any event-handler exception.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;
        private EventHandler _canExecuteChanged;
        private bool _isExecuting;

        public AsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null)
            : this((_, token) => execute(token), canExecute)
        {
        }

        private protected AsyncCommand(Func<object, CancellationToken, Task> execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Raised when a run starts or ends, and (with a canExecute function) whenever WPF
        /// suggests a re-query. Handlers are held strongly, which also keeps them alive for
        /// CommandManager's weak list.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                if (_canExecute != null)
                {
                    AddRequerySuggested(value);
                }
            }
            remove
            {
                _canExecuteChanged -= value;
                if (_canExecute != null)
                {
                    RemoveRequerySuggested(value);
                }
            }
        }

        public bool CanExecute(object parameter) => !_isExecuting && (_canExecute?.Invoke() ?? true);

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object parameter)
        {
            SetExecuting(true);
            try
            {
                await _execute(parameter, CancellationToken.None);
            }
            finally
            {
                SetExecuting(false);
            }
        }

        // CommandManager is touched only in these two methods, so a command without a canExecute
        // function works where WPF's PresentationCore cannot be loaded (the Linux tests).
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddRequerySuggested(EventHandler handler) => CommandManager.RequerySuggested += handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveRequerySuggested(EventHandler handler) => CommandManager.RequerySuggested -= handler;

        private void SetExecuting(bool value)
        {
            _isExecuting = value;
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// AsyncCommand whose task receives the command parameter cast to T (null gives default(T)).
    /// </summary>
    public class AsyncCommand<T> : AsyncCommand
    {
        public AsyncCommand(Func<T, CancellationToken, Task> execute, Func<bool> canExecute = null)
            : base((parameter, token) => execute(parameter is null ? default : (T)parameter, token), canExecute)
        {
        }
    }
}
