using System.Threading.Tasks;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Extensions.Dialogs
{
    /// <summary>
    /// Base of the view models of dialogs that return a <typeparamref name="T"/>: the dialog stays open until
    /// <see cref="Close"/> gives its result.
    /// </summary>
    public abstract class CustomDialogViewModel<T> : DisposableReactiveObject
    {
        private readonly TaskCompletionSource<T> _result = new TaskCompletionSource<T>();

        /// <summary>
        /// Completes with the dialog's result when it closes.
        /// </summary>
        public Task<T> Result => _result.Task;

        /// <summary>
        /// Closes the dialog with <paramref name="result"/>; later calls are ignored.
        /// </summary>
        protected void Close(T result) => _result.TrySetResult(result);
    }
}
