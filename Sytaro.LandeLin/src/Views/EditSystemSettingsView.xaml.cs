/*
 * Hosts the system settings editor. When it activates and a non-null view model is present, it
 * runs the view model's GetApplicationSettings command to load the settings. It answers the save
 * confirmation with an OK-only dialog and two-way binds the current language to the language combo
 * box. The activation block reads ViewModel directly to register the handler, so the view model
 * must already be set when the view activates.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Serilog.Events;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditSystemSettingsView.xaml
    /// </summary>
    public partial class EditSystemSettingsView : UserControl, IViewFor<IEditSystemSettingsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IEditSystemSettingsViewModel), typeof(EditSystemSettingsView), new PropertyMetadata(null));

        public EditSystemSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);

                // Null view models are filtered out, and each value is mapped to Unit as the
                // command argument. The command therefore runs on activation if a view model is
                // already set, and again each time a new one is assigned. InvokeCommand skips the
                // call while the command cannot execute.
                d(this.WhenAnyValue(x => x.ViewModel).Where(x => x != null).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.GetApplicationSettings));

                d(ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    MahApps.Metro.Controls.MetroWindow metroWindow = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    MahApps.Metro.Controls.Dialogs.MetroDialogSettings settings = new()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme
                    };

                    // Affirmative style shows only the OK button, so the output is true when the
                    // user presses OK.
                    MahApps.Metro.Controls.Dialogs.MessageDialogResult r = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(metroWindow,
                            Sytaro.Core.Properties.Resources.ResourceManager.GetString("SettingsDoorSettingsSaved", TranslationSource.Instance.CurrentCulture),
                            string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("SettingsDoorSettingsSavedDesc", TranslationSource.Instance.CurrentCulture)), MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative, settings);

                    interaction.SetOutput(r == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative);
                }));

                // Two-way binding: choosing a language in the combo box writes it to
                // Configuration.CurrentLanguage, and changes on the model update the selection.
                d(this.Bind(ViewModel, vm => vm.Configuration.CurrentLanguage, v => v.comboAvailableLanguages.SelectedItem));
            });
        }

        public IEditSystemSettingsViewModel ViewModel
        {
            get => (IEditSystemSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Non-generic access used by ReactiveUI; assigning a value of any other type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditSystemSettingsViewModel)value;
        }
    }
}
