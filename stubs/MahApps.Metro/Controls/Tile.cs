// Stand-in for MahApps.Metro's Tile: a square button showing its content with a title at the bottom.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A dashboard tile.
    /// </summary>
    public class Tile : Button
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(Tile), new PropertyMetadata(null));

        public Tile()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { RelativeSource = RelativeSource.TemplatedParent });
            title.SetValue(VerticalAlignmentProperty, VerticalAlignment.Bottom);
            title.SetValue(MarginProperty, new Thickness(6));
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(title);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            border.SetBinding(Border.BorderBrushProperty, new Binding(nameof(BorderBrush)) { RelativeSource = RelativeSource.TemplatedParent });
            border.SetBinding(Border.BorderThicknessProperty, new Binding(nameof(BorderThickness)) { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(grid);
            Template = new ControlTemplate(typeof(Tile)) { VisualTree = border };
            Width = 140;
            Height = 140;
            Margin = new Thickness(3);
            Foreground = Brushes.White;
            Background = Brushes.SteelBlue;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
