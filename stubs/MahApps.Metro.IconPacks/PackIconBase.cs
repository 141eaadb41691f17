// Stand-in for MahApps.Metro.IconPacks' icon control base. The icon packs' vector data is the maker's, so an
// icon is drawn as its kind's name, scaled to the control's size.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// An icon control whose Kind is an enum of <typeparamref name="TKind"/>.
    /// </summary>
    public abstract class PackIconBase<TKind> : Control
        where TKind : struct, Enum
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(nameof(Kind), typeof(TKind), typeof(PackIconBase<TKind>), new PropertyMetadata(default(TKind)));

        protected PackIconBase()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Kind)) { RelativeSource = RelativeSource.TemplatedParent });
            text.SetBinding(TextBlock.ForegroundProperty, new Binding(nameof(Foreground)) { RelativeSource = RelativeSource.TemplatedParent });
            var box = new FrameworkElementFactory(typeof(Viewbox));
            box.SetValue(Viewbox.StretchProperty, Stretch.Uniform);
            box.AppendChild(text);
            Template = new ControlTemplate(GetType()) { VisualTree = box };
            Width = 16;
            Height = 16;
        }

        public TKind Kind
        {
            get => (TKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
