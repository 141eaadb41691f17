/*
 * A WPF control for editing the general settings of an assistance button, kept in step with its
 * view model through ReactiveUI bindings. Each time it is activated, it copies the view model into
 * DataContext. It then binds the label, style, incoming message support, four check boxes and
 * three text fields both ways, and binds the option lists and IsEditable one way. It also
 * registers a handler that answers the view model's save confirmation with a MahApps message
 * dialog. Everything created on activation is disposed on deactivation, so reactivating the
 * control does not add duplicate bindings or handlers.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Resources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditAssistanceButtonGeneralView.xaml
    /// </summary>
    public partial class EditAssistanceButtonGeneralView : UserControl, IViewFor<EditAssistanceButtonGeneralViewModel>
    {

        #region View Model

        /// <summary>
        /// Backed by a dependency property, so it can be set from XAML and WhenAnyValue sees each
        /// change.
        /// </summary>
        public EditAssistanceButtonGeneralViewModel ViewModel
        {
            get => (EditAssistanceButtonGeneralViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The as cast means an object of any other type sets ViewModel to null rather than
            // throwing.
            set => ViewModel = value as EditAssistanceButtonGeneralViewModel;
        }

        /// <summary>
        /// The default is null, so the bindings below have nothing to read until a view model is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(EditAssistanceButtonGeneralViewModel), typeof(EditAssistanceButtonGeneralView), new PropertyMetadata(null));

        #endregion

        public EditAssistanceButtonGeneralView()
        {
            // This must run before WhenActivated so that the named controls used in the bindings
            // exist.
            InitializeComponent();

            this.WhenActivated(disposables =>
            {
                // This mirrors ViewModel into DataContext, so XAML bindings and these code
                // bindings use the same object, and replacing ViewModel updates both.
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext).DisposeWith(disposables);

                // The two-way binding goes through the nested ButtonConfiguration, so typed text
                // is written straight into that configuration object.
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.ButtonLabel, v => v.txtButtonLabel.Text)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, vm => vm.ButtonStyleOptions, v => v.comboButtonStyle.ItemsSource)
                    .DisposeWith(disposables);
                // The selected style lives on the view model itself rather than in
                // ButtonConfiguration, unlike the other edited fields.
                this.Bind(ViewModel, vm => vm.SelectedButtonStyle, v => v.comboButtonStyle.SelectedItem)
                    .DisposeWith(disposables);

                this.OneWayBind(ViewModel, vm => vm.IncomingMessageSupportOptions, v => v.comboIncomingMessageSupport.ItemsSource)
                    .DisposeWith(disposables);
                // This binds SelectedValue, not SelectedItem, so ButtonConfiguration stores what
                // the combo reports as its value, which is not necessarily the option object from
                // IncomingMessageSupportOptions.
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.IncomingMessageSupport, v => v.comboIncomingMessageSupport.SelectedValue)
                    .DisposeWith(disposables);

                // IsChecked is a nullable bool; ReactiveUI converts between it and the view-model
                // property in both directions.
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.RequiresConfirmation, v => v.chkRequiresConfirmation.IsChecked)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.RequiresNearestDeviceAddress, v => v.chkRequiresDeviceAddress.IsChecked)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.RequiresBiometrics, v => v.chkRequiresBiometrics.IsChecked)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.IsActive, v => v.chkIsActive.IsChecked)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.ConfirmationMessage, v => v.txtConfirmationMessage.Text)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.SuccessMessage, v => v.txtSuccessMessage.Text)
                    .DisposeWith(disposables);
                this.Bind(ViewModel, vm => vm.ButtonConfiguration.Notes, v => v.txtNotes.Text)
                    .DisposeWith(disposables);

                // One IsEditable flag enables or disables every input. A new input needs its own
                // line here to follow it.
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.txtButtonLabel.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.comboButtonStyle.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.comboIncomingMessageSupport.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.chkRequiresConfirmation.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.chkRequiresDeviceAddress.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.chkRequiresBiometrics.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.chkIsActive.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.txtConfirmationMessage.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.txtSuccessMessage.IsEnabled)
                    .DisposeWith(disposables);
                this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.txtNotes.IsEnabled)
                    .DisposeWith(disposables);

                // The handler is registered on the view model present at this activation and is
                // removed when the activation's disposables are disposed.
                ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    var metroWindow = (Application.Current.MainWindow as MetroWindow);
                    // The OK caption is looked up in the shared resources for the culture that
                    // TranslationSource currently holds, like the dialog's title and message.
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme,
                    };

                    // ReSharper disable once PossibleNullReferenceException
                    var r = await metroWindow.ShowMessageAsync(Sytaro.Core.Properties.Resources.ResourceManager.GetString("Saved", TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("AssistanceButtonSaved", TranslationSource.Instance.CurrentCulture), MessageDialogStyle.Affirmative, settings);

                    // The interaction gets true only when the affirmative button closed the
                    // dialog. Awaiting the dialog means the view model's call waits until the user
                    // answers.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }).DisposeWith(disposables);

            });
        }
    }
}
