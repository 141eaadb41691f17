// Stand-in for MahApps.Metro's MetroWindow: a window whose template has a layer over its content where
// dialogs are shown.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A window that shows <see cref="BaseMetroDialog"/>s over its content; the content is disabled while a
    /// dialog is open.
    /// </summary>
    public class MetroWindow : Window
    {
        private const string ContentPartName = "PART_Content";
        private const string DialogContainerPartName = "PART_MetroActiveDialogContainer";

        public MetroWindow()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter), ContentPartName);
            var dialogs = new FrameworkElementFactory(typeof(Grid), DialogContainerPartName);
            dialogs.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0)));
            dialogs.SetValue(VisibilityProperty, Visibility.Collapsed);
            var layers = new FrameworkElementFactory(typeof(Grid));
            layers.AppendChild(content);
            layers.AppendChild(dialogs);
            var decorator = new FrameworkElementFactory(typeof(AdornerDecorator));
            decorator.AppendChild(layers);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding(nameof(Background)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            border.AppendChild(decorator);
            Template = new ControlTemplate(typeof(MetroWindow)) { VisualTree = border };
            Background = Brushes.White;
        }

        internal void AddDialog(BaseMetroDialog dialog)
        {
            var container = GetPart<Grid>(DialogContainerPartName);
            if (container.Children.Contains(dialog))
            {
                return;
            }

            container.Children.Add(dialog);
            Refresh(container);
        }

        internal void RemoveDialog(BaseMetroDialog dialog)
        {
            var container = GetPart<Grid>(DialogContainerPartName);
            container.Children.Remove(dialog);
            Refresh(container);
        }

        private void Refresh(Grid container)
        {
            // Only the dialog on top takes input.
            var open = container.Children.OfType<BaseMetroDialog>().ToList();
            for (var i = 0; i < open.Count; i++)
            {
                open[i].IsEnabled = i == open.Count - 1;
            }

            container.Visibility = open.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            GetPart<ContentPresenter>(ContentPartName).IsEnabled = open.Count == 0;
        }

        private T GetPart<T>(string name)
            where T : FrameworkElement
        {
            ApplyTemplate();
            return (T)Template.FindName(name, this);
        }
    }
}
