/*
 * Code-behind for a MahApps Metro dialog that edits one location. On activation it makes the view
 * model the DataContext and binds the name, address, city, state, country and postal code fields
 * two ways to the view model's CurrentLocation. It fills the city, postal code and state lists one
 * way and links the buttons and title to the view model. Each binding is passed to the activation
 * disposable, so it is released when the view deactivates.
 */
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditLocationDialogView.xaml
    /// </summary>
    public partial class EditLocationDialogView : BaseMetroDialog, IViewFor<EditLocationDialogViewModel>
    {
        public EditLocationDialogView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // WhenAnyValue emits again on each new ViewModel, so DataContext follows later
                // replacements and not only the first one.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Two-way bindings push edits into CurrentLocation and pull back any change the
                // view model makes to these properties.
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.LocationName, v => v.txtLocationName.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.AddressLine1, v => v.txtAddressLine1.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.AddressLine2, v => v.txtAddressLine2.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ExistingCities, v => v.comboCity.ItemsSource));
                // The combo boxes bind Text rather than a selected item, so CurrentLocation
                // receives whatever text the box shows.
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.City, v => v.comboCity.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.Country, v => v.comboCountry.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.PostalCode, v => v.comboPostalCode.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ExistingPostalCodeList, v => v.comboPostalCode.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.USStates, v => v.comboState.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentLocation.State, v => v.comboState.Text));
              
                // The OK and cancel buttons get their commands through a plain one-way binding on
                // Command, while the remove button below uses BindCommand.
                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.BindCommand(ViewModel, vm => vm.RemoveLocation, v => v.btnRemoveLocation));
              d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
           });
        }
        /// <summary>
        /// A dependency property lets ReactiveUI see when the view model is assigned or replaced.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(EditLocationDialogViewModel), typeof(EditLocationDialogView));
        public EditLocationDialogViewModel ViewModel
        {
            get => (EditLocationDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped IViewFor access; a value of another type fails at the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (EditLocationDialogViewModel)value;
        }
    }
}
