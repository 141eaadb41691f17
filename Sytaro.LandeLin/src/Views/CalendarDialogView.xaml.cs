/*
 * Edits one calendar in a MahApps Metro dialog by binding its controls to a
 * CalendarDialogViewModel through ReactiveUI. When the view activates, calendar fields are bound
 * both ways, the two buttons are bound to the OK and Cancel commands, and view-model flags decide
 * which organization controls show and which can be edited. Each binding is handed to the
 * activation callback, so all of them are disposed when the view deactivates.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views;

public partial class CalendarDialogView : BaseMetroDialog, IViewFor<CalendarDialogViewModel>
{
    public CalendarDialogView()
    {
        InitializeComponent();

        this.WhenActivated(d =>
        {
            d(this.Bind(ViewModel, vm => vm.CurrentCalendar.Name, v => v.txtName.Text));
            d(this.Bind(ViewModel, vm => vm.CurrentCalendar.Notes, v => v.txtNotes.Text));
            d(this.Bind(ViewModel, vm => vm.CurrentCalendar.ExternalId, v => v.txtExternalId.Text));
            d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
            d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton));
            d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));

            d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, x => x.pnlOrgLabel.Visibility));
            d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, x => x.pnlOrgSettings.Visibility));
            d(this.OneWayBind(ViewModel, vm => vm.AvailableOrganizations, x => x.comboOrganization.ItemsSource));
            d(this.Bind(ViewModel, vm => vm.CurrentCalendar.OrganizationGuid, x => x.comboOrganization.SelectedValue));
            d(this.Bind(ViewModel, vm => vm.CurrentCalendar.ShareWithChildrenOrgs, x => x.cbShareWithChildOrgs.IsChecked));
            d(this.OneWayBind(ViewModel, vm => vm.HasParentOrg, x => x.cbShareWithChildOrgs.Visibility));
            d(this.OneWayBind(ViewModel, vm => vm.HasParentOrg, x => x.lblShareWithChildOrgs.Visibility));



            // The converter x => !x locks these three controls for a default calendar: IsDefault
            // true gives IsEnabled false. Notes and external id stay editable.
            d(this.OneWayBind(ViewModel, vm => vm.CurrentCalendar.IsDefault, x => x.txtName.IsEnabled, x => !x));
            d(this.OneWayBind(ViewModel, vm => vm.CurrentCalendar.IsDefault, x => x.comboOrganization.IsEnabled, x => !x));
            d(this.OneWayBind(ViewModel, vm => vm.CurrentCalendar.IsDefault, x => x.cbShareWithChildOrgs.IsEnabled, x => !x));
        });
    }

    /// <summary>
    /// Backs ViewModel with a WPF dependency property that defaults to null, so the bindings above
    /// see no view model until one is assigned.
    /// </summary>
    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register("ViewModel", typeof(CalendarDialogViewModel), typeof(CalendarDialogView), new PropertyMetadata(null));

    public CalendarDialogViewModel ViewModel
    {
        get { return (CalendarDialogViewModel)GetValue(ViewModelProperty); }
        set { SetValue(ViewModelProperty, value); }
    }

    /// <summary>
    /// Gives ReactiveUI untyped access to the view model. The setter casts, so a value of any other
    /// type throws InvalidCastException.
    /// </summary>
    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (CalendarDialogViewModel)value;
    }
}
