/*
 * Code-behind for the operator settings view: it holds its view model in a dependency property
 * and, on activation, makes that view model the DataContext so the XAML bindings resolve against
 * it. Unlike the custom-field view it sets up no code-behind bindings or interaction handlers.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;

using Resources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.Views
{
    public partial class EditOperatorSettingsView : UserControl, IViewFor<IEditOperatorSettingsViewModel>
    {
        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditOperatorSettingsViewModel), typeof(EditOperatorSettingsView), new PropertyMetadata(null));

        public EditOperatorSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Tracks later ViewModel changes too, so reassigning ViewModel updates the
                // DataContext.
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);
            });
        }

        public IEditOperatorSettingsViewModel ViewModel
        {
            get => (IEditOperatorSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Lets ReactiveUI's non-generic view location set the view model; a value of the wrong
        /// type throws on the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditOperatorSettingsViewModel)value;
        }
    }
}
