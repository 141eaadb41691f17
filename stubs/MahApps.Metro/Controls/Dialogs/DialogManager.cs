// Stand-in for MahApps.Metro's DialogManager: shows and hides dialogs in a MetroWindow's dialog layer.
using System;
using System.Threading.Tasks;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Shows dialogs over a <see cref="MetroWindow"/>'s content.
    /// </summary>
    public static class DialogManager
    {
        /// <summary>
        /// Shows a message and completes with the button the user pressed.
        /// </summary>
        public static async Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            var dialog = new MessageDialog(Check(window), title, message, style, settings, withInput: false);
            window.AddDialog(dialog);
            try
            {
                return await dialog.WaitForButtonPressAsync();
            }
            finally
            {
                window.RemoveDialog(dialog);
            }
        }

        /// <summary>
        /// Asks for a line of text; completes with null when the user cancels.
        /// </summary>
        public static async Task<string> ShowInputAsync(this MetroWindow window, string title, string message, MetroDialogSettings settings = null)
        {
            var dialog = new MessageDialog(Check(window), title, message, MessageDialogStyle.AffirmativeAndNegative, settings, withInput: true);
            window.AddDialog(dialog);
            try
            {
                return await dialog.WaitForButtonPressAsync() == MessageDialogResult.Affirmative ? dialog.Input : null;
            }
            finally
            {
                window.RemoveDialog(dialog);
            }
        }

        /// <summary>
        /// Shows a dialog; it stays until <see cref="HideMetroDialogAsync"/> is called for it.
        /// </summary>
        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            if (dialog is null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            dialog.OwningWindow = Check(window);
            if (settings != null)
            {
                dialog.DialogSettings = settings;
            }

            window.AddDialog(dialog);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes a dialog shown by <see cref="ShowMetroDialogAsync"/>.
        /// </summary>
        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            if (dialog is null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            Check(window).RemoveDialog(dialog);
            return Task.CompletedTask;
        }

        private static MetroWindow Check(MetroWindow window) =>
            window ?? throw new InvalidOperationException("Dialogs are shown in a MetroWindow; none was given.");
    }
}
