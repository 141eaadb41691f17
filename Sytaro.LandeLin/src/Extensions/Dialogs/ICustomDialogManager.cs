using System;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Extensions.Dialogs
{
    /// <summary>
    /// Shows the client's dialogs over the main window.
    /// </summary>
    public interface ICustomDialogManager
    {
        /// <summary>
        /// Shows the view of <paramref name="viewModel"/> and completes with its result once it closes.
        /// </summary>
        Task<T> ShowDialogAsync<T>(CustomDialogViewModel<T> viewModel);

        /// <summary>
        /// Shows the view of <paramref name="viewModel"/> with the buttons of <paramref name="type"/>; completes
        /// with the view model when accepted and null when cancelled.
        /// </summary>
        Task<object> ShowCustomDialogAsync(CustomDialogType type, object viewModel);

        Task ShowErrorDialog(Exception exception);

        Task ShowSaveErrorDialog(string message, Exception exception);

        Task ShowAccessRightsSaveErrorDialog(Exception exception);
    }
}
