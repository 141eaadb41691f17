// Stand-in for MahApps.Metro's BaseMetroDialog: the base of every dialog shown inside a MetroWindow.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// A dialog panel that stretches across the window's dialog layer, with an optional title above its content.
    /// </summary>
    public class BaseMetroDialog : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(BaseMetroDialog), new PropertyMetadata(null));

        public BaseMetroDialog()
        {
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { RelativeSource = RelativeSource.TemplatedParent });
            title.SetValue(TextBlock.FontSizeProperty, 26.0);
            title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(MarginProperty, new Thickness(25, 10, 25, 10));
            panel.AppendChild(title);
            panel.AppendChild(content);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(panel);
            Template = new ControlTemplate(typeof(BaseMetroDialog)) { VisualTree = border };
            Background = Brushes.White;
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            DialogSettings = new MetroDialogSettings();
        }

        public BaseMetroDialog(MetroWindow owningWindow, MetroDialogSettings settings)
            : this()
        {
            OwningWindow = owningWindow;
            DialogSettings = settings ?? new MetroDialogSettings();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public MetroDialogSettings DialogSettings { get; internal set; }

        internal MetroWindow OwningWindow { get; set; }
    }
}
