/*
 * Lets the user edit the default settings for credentials by binding its controls to the view
 * model. It two-way binds the editable controls to the view model's Configuration and one-way
 * binds the choice lists and visibility flags. On activation it mirrors the view model into
 * DataContext and runs GetApplicationSettings once a non-null view model is present. It also
 * answers the SaveConfirmation interaction with a MahApps message dialog. Every subscription
 * handed to d is disposed when the view deactivates.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using Sytaro.LandeLin.ViewModels;

using ReactiveUI;

using System;

using System.Reactive;
using System.Reactive.Linq;


using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.Services;
using NodaTime;
using Sytaro.LandeLin.Converters;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditCredentialDefaultSettingsView.xaml
    /// </summary>
    public partial class EditCredentialDefaultSettingsView : UserControl, IViewFor<IEditCredentialDefaultSettingsViewModel>
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EditCredentialDefaultSettingsView()
        {
            // Must run before WhenActivated sets up bindings, so that named controls such as
            // txtValidationPeriod and cbMpds already exist.
            InitializeComponent();

            this.WhenActivated((Action<IDisposable> d) =>
            {

                // Copies ViewModel into DataContext so that XAML bindings resolve against the same
                // object as the code-behind bindings.
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);

                // The null filter means the command only runs when a view model exists. Each later
                // non-null ViewModel assignment runs it again and reloads the settings.
                d(
                 this.WhenAnyValue(x => x.ViewModel)
                     .Where(x => x != null)
                     .Select(_ => Unit.Default)
                     .InvokeCommand(this, x => x.ViewModel.GetApplicationSettings)
                );


                // This is a two-way Bind, so the converter instance handles both directions: from
                // ValidationPeriod to the numeric box's Value, and from edits back to
                // ValidationPeriod.
                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.ValidationPeriod,
                    v => v.txtValidationPeriod.Value,
                    new CustomIntToDoubleBindingTypeConverter()
                ));

                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.ExpirationPeriod,
                    v => v.txtExpirationPeriod.Value,
                    new CustomIntToDoubleBindingTypeConverter()
                ));

                // The selection is matched against the items supplied by the AccessProfiles
                // one-way binding below.
                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.DefaultAccessProfile,
                    v => v.cbAccessProfiles.SelectedValue
                ));

                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.DefaultMPD,
                    v => v.cbMpds.SelectedValue
                ));

                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.DefaultExpirationSetting,
                    v => v.cbExpirationSetting.SelectedValue
                ));

                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.AccessProfiles,
                    v => v.cbAccessProfiles.ItemsSource
                ));

                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.MPDs,
                    v => v.cbMpds.ItemsSource
                ));

                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.ExpirationSetting,
                    v => v.cbExpirationSetting.ItemsSource
                ));

                // Inverse flips the mapping. The "required" label shows when HasValidPeriod is
                // false and is hidden when it is true.
                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.HasValidPeriod,
                    v => v.lblPeriodRequired.Visibility,
                    BooleanToVisibilityHint.Inverse
                ));

                d(this.Bind(
                   ViewModel,
                   vm => vm.Configuration.EnablePreciseCredentialActivation,
                   v => v.cbEnablePreciseCredentialActivation.IsChecked
               ));

                // The expiration and activation combos share the same TimeOptions list, so their
                // choices are always identical.
                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.TimeOptions,
                    v => v.comboDefaultExpiration.ItemsSource
                ));

                d(this.OneWayBind(
                     ViewModel,
                     vm => vm.TimeOptions,
                     v => v.comboDefaultActivation.ItemsSource
                 ));

                d(this.Bind(
                    ViewModel,
                    vm => vm.Configuration.DefaultExpirationTime,
                    v => v.comboDefaultExpiration.SelectedValue
                ));

                d(this.Bind(
                     ViewModel,
                     vm => vm.Configuration.DefaultActivationTime,
                     v => v.comboDefaultActivation.SelectedValue
                 ));



                // No hint is given, so the default boolean-to-visibility conversion applies. The
                // label shows only while precise activation is enabled, and the same pattern
                // drives the other three time controls below.
                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.Configuration.EnablePreciseCredentialActivation,
                    v => v.lblActivationTime.Visibility
                ));



                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.Configuration.EnablePreciseCredentialActivation,
                    v => v.comboDefaultActivation.Visibility
                ));


                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.Configuration.EnablePreciseCredentialActivation,
                    v => v.lblExpirationTime.Visibility
                ));

                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.Configuration.EnablePreciseCredentialActivation,
                    v => v.comboDefaultExpiration.Visibility
                ));


                // The registration is passed to d, so the handler stops answering SaveConfirmation
                // once the view deactivates.
                d(ViewModel.SaveConfirmation.RegisterHandler(async (interaction) =>
                {
                    // DialogManager needs a MetroWindow as the dialog host, so the application's
                    // main window is cast to one.
                    var mainWindow = Application.Current.MainWindow as MetroWindow;

                    // The OK button text is read from resources using TranslationSource's current
                    // culture. The title and message below are fixed strings.
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    MessageDialogResult r = await DialogManager.ShowMessageAsync(
                        mainWindow,
                        "Credential Settings Saved",
                        $"The credential default settings have been saved",
                        MessageDialogStyle.Affirmative,
                        settings);

                    // The view model receives true when the dialog returns Affirmative, and false
                    // for any other result.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            }
            );
        }

        #endregion Constructors

        /// <summary>
        /// The view model dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditCredentialDefaultSettingsViewModel), typeof(EditCredentialDefaultSettingsView), new PropertyMetadata(null));

        /// <summary>
        /// Backed by ViewModelProperty, so setting the view model goes through WPF's property
        /// system, which WhenAnyValue observes.
        /// </summary>
        public IEditCredentialDefaultSettingsViewModel ViewModel
        {
            get { return (IEditCredentialDefaultSettingsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// This is the untyped IViewFor member that ReactiveUI uses. The cast in the setter throws
        /// InvalidCastException for an object of any other type, while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IEditCredentialDefaultSettingsViewModel)value; }
        }
    }
}
