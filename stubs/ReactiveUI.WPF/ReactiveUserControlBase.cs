// Stand-in for ReactiveUI.WPF: the non-generic ReactiveUserControl, base of ReactiveUserControl<TViewModel>, so
// that XAML property elements such as <rxui:ReactiveUserControl.Resources> resolve to an owner type.
using System.Windows.Controls;

namespace ReactiveUI
{
    /// <summary>
    /// The non-generic base of <see cref="ReactiveUserControl{TViewModel}"/>.
    /// </summary>
    public class ReactiveUserControl : UserControl
    {
    }
}
