/*
 * Forwards the view model's back text, breadcrumbs, header commands and back command one-way into
 * the header control, so it refreshes whenever those properties change while the view is active.
 */
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Disposables;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for HeaderView.xaml
    /// </summary>
    public partial class HeaderView : ReactiveUserControl<HeaderViewModel>
    {
        public HeaderView()
        {
            InitializeComponent();

            this.WhenActivated(disposables =>
            {
                disposables(this.OneWayBind(ViewModel, vm => vm.BackText, v => v.header.BackText));
                disposables(this.OneWayBind(ViewModel, vm => vm.Breadcrumbs, v => v.header.Breadcrumbs));
                disposables(this.OneWayBind(ViewModel, vm => vm.HeaderCommands, v => v.header.HeaderCommands));
                // The command is bound like data, so replacing BackCommand on the view model
                // changes the command the header invokes.
                disposables(this.OneWayBind(ViewModel, vm => vm.BackCommand, v => v.header.BackCommand));
            });
        }
    }
}
