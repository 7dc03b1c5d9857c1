using System.Windows.Input;

namespace WPF.Base
{
    /// <summary>
    /// A command whose work is a task that callers can await.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}
