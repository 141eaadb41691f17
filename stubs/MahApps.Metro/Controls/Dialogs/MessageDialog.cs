// Stand-in for MahApps.Metro's message dialog: a message with up to three buttons, and for input dialogs a
// text box, closed by the button pressed.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// A message dialog; <see cref="WaitForButtonPressAsync"/> completes with the button pressed.
    /// </summary>
    internal class MessageDialog : BaseMetroDialog
    {
        private readonly TaskCompletionSource<MessageDialogResult> _result = new TaskCompletionSource<MessageDialogResult>();
        private readonly TextBox _input;

        public MessageDialog(MetroWindow window, string title, string message, MessageDialogStyle style, MetroDialogSettings settings, bool withInput)
            : base(window, settings)
        {
            Title = title;
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 5, 0, 5) });
            if (withInput)
            {
                _input = new TextBox { Text = DialogSettings.DefaultText ?? string.Empty, Margin = new Thickness(0, 5, 0, 5) };
                panel.Children.Add(_input);
            }

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            buttons.Children.Add(CreateButton(DialogSettings.AffirmativeButtonText, MessageDialogResult.Affirmative, isDefault: true));
            if (style != MessageDialogStyle.Affirmative || withInput)
            {
                buttons.Children.Add(CreateButton(DialogSettings.NegativeButtonText, MessageDialogResult.Negative, isCancel: true));
            }

            if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary)
            {
                buttons.Children.Add(CreateButton(DialogSettings.FirstAuxiliaryButtonText, MessageDialogResult.FirstAuxiliary));
            }

            panel.Children.Add(buttons);
            Content = panel;
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    _result.TrySetResult(style == MessageDialogStyle.Affirmative && !withInput ? MessageDialogResult.Affirmative : MessageDialogResult.Negative);
                }
            };
            Loaded += (s, e) => (_input as UIElement ?? buttons.Children[0]).Focus();
        }

        public string Input => _input?.Text;

        public Task<MessageDialogResult> WaitForButtonPressAsync() => _result.Task;

        private Button CreateButton(string text, MessageDialogResult result, bool isDefault = false, bool isCancel = false)
        {
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(5, 0, 0, 0), IsDefault = isDefault, IsCancel = isCancel };
            button.Click += (s, e) => _result.TrySetResult(result);
            return button;
        }
    }
}
