/*
 * Code-behind for a settings view that shows one checkbox per custom-field category (system,
 * organization, credential, user, door, door group) and shows or hides that category's panel to
 * match. When the view is activated it makes the view model its DataContext and, each time a
 * non-null view model is assigned, runs the view model's GetApplicationSettings command. It then
 * binds each checkbox two-way to a flag under Configuration.CustomFieldSettings and answers the
 * view model's two interactions with MahApps message dialogs on the main window. The handlers and
 * bindings passed to d are disposed when the view deactivates.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;


namespace Sytaro.LandeLin.Views
{
    public partial class EditCustomFieldSettingsView : UserControl, IViewFor<IEditCustomFieldSettingsViewModel>
    {
        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditCustomFieldSettingsViewModel), typeof(EditCustomFieldSettingsView), new PropertyMetadata(null));

        public EditCustomFieldSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);

                // Fires once per distinct non-null view model, so swapping in a new view model
                // reloads settings for it; InvokeCommand skips the call while the command cannot
                // execute.
                d(this.WhenAnyValue(x => x.ViewModel)
                    .Where(x => x is not null)
                    .Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.GetApplicationSettings));

                // Each category uses a pair: a two-way bind between the flag and its checkbox, and
                // a one-way bind from the same flag to the panel's Visibility. ReactiveUI's
                // bool-to-Visibility conversion means unticking the checkbox hides that category's
                // fields.
                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomSystemFieldsEnabled, v => v.customSystemFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomSystemFieldsEnabled, x => x.customSystemFields.Visibility));

                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomOrganizationFieldsEnabled, v => v.customOrganizationFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomOrganizationFieldsEnabled, x => x.customOrganizationFields.Visibility));

                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomCredentialFieldsEnabled, v => v.customCredentialFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomCredentialFieldsEnabled, x => x.customCredentialFields.Visibility));

                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomUserFieldsEnabled, v => v.customUserFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomUserFieldsEnabled, x => x.customUserFields.Visibility));

                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomDoorFieldsEnabled, v => v.customDoorFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomDoorFieldsEnabled, x => x.customDoorFields.Visibility));

                d(this.Bind(ViewModel, vm => vm.Configuration.CustomFieldSettings.CustomDoorGroupFieldsEnabled, v => v.customDoorGroupFieldsEnabledCheckBox.IsChecked));
                d(this.OneWayBind(ViewModel, x => x.Configuration.CustomFieldSettings.CustomDoorGroupFieldsEnabled, x => x.customDoorGroupFields.Visibility));

                // Registers on the view model present at activation, so ViewModel must already be
                // set by then. Each call shows a localized "saved" message in the current culture.
                d(ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    // The dialog is attached to the application's main window, which must be a
                    // MetroWindow for DialogManager to show it.
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString(nameof(Sytaro.Core.Properties.Resources.Ok), TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme,
                    };

                    // Affirmative style gives a single OK button, so r is Affirmative when the
                    // user closes the dialog with it.
                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString(nameof(Sytaro.Core.Properties.Resources.SettingsCustomFieldSettingsSaved),
                            TranslationSource.Instance.CurrentCulture),
                        $"{Sytaro.Core.Properties.Resources.ResourceManager.GetString(nameof(Sytaro.Core.Properties.Resources.SettingsCustomFieldSettingsSavedDesc), TranslationSource.Instance.CurrentCulture)}",
                        MessageDialogStyle.Affirmative, settings);

                    // The interaction's output is true only when the dialog came back as
                    // Affirmative.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));

                // The interaction's input string is shown as the dialog body under a fixed
                // localized "custom field" title.
                d(ViewModel.ValidationError.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString(nameof(Sytaro.Core.Properties.Resources.Ok), TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme,
                    };

                    await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString(nameof(Sytaro.Core.Properties.Resources.Settings_CustomField), TranslationSource.Instance.CurrentCulture),
                        interaction.Input,
                        MessageDialogStyle.Affirmative, settings);

                    // Outputs true once the user closes the dialog, whatever button closed it, so
                    // the view model only waits for acknowledgement.
                    interaction.SetOutput(true);
                }));
            });
        }

        /// <summary>
        /// Backed by a dependency property, so the view model can be set from XAML bindings as well
        /// as from code.
        /// </summary>
        public IEditCustomFieldSettingsViewModel ViewModel
        {
            get => (IEditCustomFieldSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value of another type throws InvalidCastException; null is accepted and clears the
            // view model.
            set => ViewModel = (IEditCustomFieldSettingsViewModel)value;
        }
    }
}
