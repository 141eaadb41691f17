using System;
using System.Threading.Tasks;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sections.Tests
{
    /// <summary>
    /// The dialogs a section shows, answered by the test as an operator would answer them (WPF
    /// does not run here): Answer gets the dialog's view model and presses its buttons.
    /// </summary>
    public sealed class AnsweringDialogManager : ICustomDialogManager
    {
        public Action<object> Answer { get; set; } = _ => { };

        public Task<T> ShowDialogAsync<T>(CustomDialogViewModel<T> viewModel)
        {
            Answer(viewModel);
            return viewModel.Result;
        }

        public Task<object> ShowCustomDialogAsync(CustomDialogType type, object viewModel)
        {
            Answer(viewModel);
            return Task.FromResult(viewModel);
        }

        public Task ShowErrorDialog(Exception exception) => throw exception;

        public Task ShowSaveErrorDialog(string message, Exception exception) => throw new InvalidOperationException(message, exception);

        public Task ShowAccessRightsSaveErrorDialog(Exception exception) => throw exception;
    }
}
