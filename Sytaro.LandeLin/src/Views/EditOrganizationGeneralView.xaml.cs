/*
 * Code-behind for an organization edit form. On activation it binds the view model's Organization
 * name, notes, external id and GUID two-way to text boxes, and gives the custom fields panel its
 * data and visibility. It also answers the view model's save-confirmation interaction with a
 * localized message dialog. Every binding and the handler are registered through the activation
 * callback, so they are disposed when the view deactivates.
 */
#region Using Directives

using System;
using System.Reactive.Disposables;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using PResources = Sytaro.Core.Properties.Resources;

#endregion

namespace Sytaro.LandeLin.Views
{
    public partial class EditOrganizationGeneralView : IViewFor<EditOrganizationGeneralViewModel>
    {
        #region Constructors

        public EditOrganizationGeneralView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                // Setting DataContext to the view model lets bindings declared in the markup
                // resolve against it alongside these code bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.Bind(ViewModel, vm => vm.Organization.Name, v => v.txtOrganizationName.Text));
                d(this.Bind(ViewModel, vm => vm.Organization.Notes, v => v.txtNotes.Text));
                d(this.Bind(ViewModel, vm => vm.Organization.ExternalId, v => v.txtExternalId.Text));
                d(this.Bind(ViewModel, vm => vm.Organization.OrganizationGuid, v => v.txtOrganizationGuid.Text));
                // The custom fields control gets the collection as its DataContext rather than
                // through a typed property, and the next line converts HasCustomFields to
                // Visibility so the panel collapses when it is false.
                d(this.OneWayBind(ViewModel, vm => vm.Organization.CustomFields, v => v.customFields.DataContext));
                d(this.OneWayBind(ViewModel, x => x.Organization.HasCustomFields, x => x.customFields.Visibility));
                // ViewModel must already be set when the view activates, because the handler is
                // attached to its SaveConfirmation directly; the handler runs each time the view
                // model invokes that interaction.
                d(this.ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = PResources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    var result = await DialogManager.ShowMessageAsync(metroWindow, PResources.ResourceManager.GetString("OrganizationSaved", TranslationSource.Instance.CurrentCulture),
                        String.Format(PResources.ResourceManager.GetString("OrganizationSavedDesc", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);

                    // The view model receives true when the user closes the dialog with the
                    // localized Ok button.
                    interaction.SetOutput(result == MessageDialogResult.Affirmative);
                }));
            });
        }

        #endregion

        #region Fields

        /// <summary>
        /// Backing store for ViewModel, registered as a WPF dependency property so it can be set by
        /// bindings and observed by WhenAnyValue.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(EditOrganizationGeneralViewModel), typeof(EditOrganizationGeneralView));

        #endregion

        #region Properties

        public EditOrganizationGeneralViewModel ViewModel
        {
            get => (EditOrganizationGeneralViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A non-null value of another type throws InvalidCastException here, while null passes
            // through and clears the view model.
            set => ViewModel = (EditOrganizationGeneralViewModel)value;
        }

        #endregion
    }
}
