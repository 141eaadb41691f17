using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.LandeLin.Extensions.Dialogs
{
    /// <summary>
    /// Shows dialogs in the application's main window, which must be a MetroWindow: a view model's dialog view
    /// is found through the view locator and stays until the view model closes it.
    /// </summary>
    public class CustomDialogManager : ICustomDialogManager
    {
        public async Task<T> ShowDialogAsync<T>(CustomDialogViewModel<T> viewModel)
        {
            if (viewModel is null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            var window = MainWindow();
            var view = ViewLocator.Current.ResolveView(viewModel) as BaseMetroDialog
                ?? throw new InvalidOperationException($"No dialog view is registered for {viewModel.GetType().FullName}.");
            ((IViewFor)view).ViewModel = viewModel;
            await window.ShowMetroDialogAsync(view);
            try
            {
                return await viewModel.Result;
            }
            finally
            {
                await window.HideMetroDialogAsync(view);
            }
        }

        public async Task<object> ShowCustomDialogAsync(CustomDialogType type, object viewModel)
        {
            var window = MainWindow();
            var accepted = new TaskCompletionSource<bool>();
            var save = new Button { Content = Text("Save"), MinWidth = 80, IsDefault = true };
            var cancel = new Button { Content = Text("Cancel"), MinWidth = 80, IsCancel = true, Margin = new Thickness(5, 0, 0, 0) };
            save.Click += (s, e) => accepted.TrySetResult(true);
            cancel.Click += (s, e) => accepted.TrySetResult(false);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            buttons.Children.Add(save);
            buttons.Children.Add(cancel);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new ViewModelViewHost { ViewModel = viewModel });

            var dialog = new CustomDialog { Content = panel };
            await window.ShowMetroDialogAsync(dialog);
            try
            {
                return await accepted.Task ? viewModel : null;
            }
            finally
            {
                await window.HideMetroDialogAsync(dialog);
            }
        }

        public Task ShowErrorDialog(Exception exception) =>
            ShowMessageAsync(Text("Error"), exception?.Message);

        public Task ShowSaveErrorDialog(string message, Exception exception) =>
            ShowMessageAsync(message, exception?.Message);

        public Task ShowAccessRightsSaveErrorDialog(Exception exception) =>
            ShowMessageAsync(Text("Error"), exception?.Message);

        private static Task ShowMessageAsync(string title, string message) =>
            MainWindow().ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Theme });

        private static MetroWindow MainWindow() =>
            Application.Current?.MainWindow as MetroWindow
            ?? throw new InvalidOperationException("Dialogs need the application's main window to be a MetroWindow.");

        private static string Text(string key) => Resources.ResourceManager.GetString(key, TranslationSource.Instance.CurrentCulture);
    }
}
