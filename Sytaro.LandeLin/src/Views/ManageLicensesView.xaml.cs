/*
 * A MahApps dialog that shows the current license holder, expiration text and licensed features,
 * with buttons to close it or update the license. A warning label appears once the view model
 * reports the license as updated. `StringConverter` is a one-way WPF converter that turns boolean
 * strings into enabled or disabled and a zero count into unlimited.
 */
using ReactiveUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Reactive;
using Sytaro.Client.Entities;


namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageLicensesView.xaml
    /// </summary>
    public partial class ManageLicensesView : BaseMetroDialog, IViewFor<ManageLicensesViewModel>
    {

        /// <summary>
        /// Backing dependency property for `ViewModel`, starting as null, so it can be set through
        /// WPF bindings.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ManageLicensesViewModel), typeof(ManageLicensesView), new PropertyMetadata(null));

        public ManageLicensesViewModel ViewModel
        {
            get { return (ManageLicensesViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Explicit `IViewFor` member through which ReactiveUI sets the view model as `object`;
        /// assigning any other type throws on the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (ManageLicensesViewModel)value; }
        }

        public ManageLicensesView()
        {
            InitializeComponent();

            // Command and property bindings live only while the dialog is active and are disposed
            // through `d`.
            this.WhenActivated(d =>
            {
                
                d(this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.btnCancel)); 
                d(this.BindCommand(ViewModel, vm => vm.UpdateLicenseCommand, v => v.btnUpdateLicense));

                // ReactiveUI observes each link of the `CurrentLicense.X` chains, so replacing
                // `CurrentLicense` refreshes all of these labels and the feature grid.
                d(this.OneWayBind(ViewModel, vm => vm.CurrentLicense.LicenseHolderName, v => v.lblLicenseeName.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CurrentLicense.LicenseHolderEmail, v => v.lblLicenseeEmail.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CurrentLicense.LicenseHolderCompany, v => v.lblLicenseeCompany.Content));
                d(this.OneWayBind(ViewModel, vm => vm.LicenseExpirationText, v => v.lblExpirationText.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CurrentLicense.LicensedFeatures, v => v.gridFeatures.ItemsSource));

                // `LicenseUpdated` is converted to `Visibility`, so the warning shows only while
                // it is true.
                d(this.OneWayBind(ViewModel, vm => vm.LicenseUpdated, v => v.lblLicenseeWarning.Visibility));

            });
        
        }

    }

        /// <summary>
        /// One-way converter from feature value strings to display text; any other input is
        /// returned unchanged.
        /// </summary>
        public class StringConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Non-string values, including null, skip both checks and are returned as they
                // are.
                if (value is string isValue)
                {
                    // The boolean check runs first and ignores case: "True" becomes "enabled" and
                    // "false" becomes "disabled".
                    if (bool.TryParse(isValue, out bool boolValue))
                    {
                        return boolValue ? "enabled" : "disabled";
                    }

                    // For integers, only zero is replaced: "0" becomes "unlimited", while "25" is
                    // returned as the original string. Non-numeric text such as "abc" falls
                    // through unchanged.
                    if (int.TryParse(isValue, out int intValue))
                    {
                        return intValue == 0 ? "unlimited" :  isValue;
                    }
                }

                return value;
            }

            /// <summary>
            /// The converter supports only the view direction; any two-way binding that calls
            /// `ConvertBack` throws `NotSupportedException`.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
}
