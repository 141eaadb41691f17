/*
 * Code-behind for a digital-ID settings editor that wires a ReactiveUI view model to WPF controls
 * while the view is active. On activation it copies the view model into DataContext, runs
 * GetApplicationSettings for each non-null view model, and binds the enable checkbox, panel
 * visibility, header-type panels and the add-logo command. The background hex text is checked with
 * IsValidHex to tint the text box red and to fill a preview rectangle through GetColorFromHex. It
 * also answers the view model's SaveConfirmation interaction with a MahApps message dialog.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Properties;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditDigitalIdSettingsView.xaml
    /// </summary>
    public partial class EditDigitalIdSettingsView : IViewFor<IEditDigitalIdSettingsViewModel>
    {
        /// <summary>
        /// The view model dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel),
            typeof(IEditDigitalIdSettingsViewModel),
            typeof(EditDigitalIdSettingsView),
            new PropertyMetadata(null));

        public EditDigitalIdSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(
                d =>
                {
                    this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);
                    // Each time ViewModel changes to a non-null value, it is turned into Unit and
                    // GetApplicationSettings is invoked, so a replacement view model reloads its
                    // settings too.
                    d(this.WhenAnyValue(x => x.ViewModel).Where(x => x != null).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.GetApplicationSettings));
                    // This is two-way, so ticking the checkbox writes DigitalIdEnabled back into
                    // the configuration, and the panel binding below reacts to the same flag.
                    d(this.Bind(ViewModel, vm => vm.Configuration.DigitalIdSettings.DigitalIdEnabled, v => v.digitalIdEnabledCheckBox.IsChecked));

                    d(this.OneWayBind(ViewModel, x => x.Configuration.DigitalIdSettings.DigitalIdEnabled, x => x.digitalIdStack.Visibility));

                    // The meta-field area gets the whole Configuration as its own DataContext, so
                    // its XAML bindings resolve against the configuration rather than the view
                    // model.
                    d(this.OneWayBind(ViewModel, vm => vm.Configuration, v => v.digitalIdMetaFieldReferences.DataContext));

                    // An invalid hex string paints the text box red; a valid one sets Background
                    // to null, so no brush is painted behind the text.
                    d(this.OneWayBind(ViewModel,
                        vm => vm.Configuration.DigitalIdSettings.BackgroundColorHex,
                        x => x.backgroundColorHexTextBox.Background,
                        x => IsValidHex(x) ? null : Brushes.Red));
                    d(this.OneWayBind(ViewModel,
                        vm => vm.Configuration.DigitalIdSettings.BackgroundColorHex,
                        x => x.backgroundColorHexRect.Fill,
                        x => GetColorFromHex(x)));

                    // The header type picks exactly one panel: Text shows headerTypeText and Logo
                    // shows headerTypeLogo, and any other value collapses both.
                    d(this.OneWayBind(ViewModel,
                        vm => vm.Configuration.DigitalIdSettings.DigitalIdHeaderType,
                        x => x.headerTypeText.Visibility,
                        x => x == Core.Enums.DigitalIdHeaderType.Text ? Visibility.Visible : Visibility.Collapsed));
                    d(this.OneWayBind(ViewModel,
                        vm => vm.Configuration.DigitalIdSettings.DigitalIdHeaderType,
                        x => x.headerTypeLogo.Visibility,
                        x => x == Core.Enums.DigitalIdHeaderType.Logo ? Visibility.Visible : Visibility.Collapsed));

                    d(this.BindCommand(ViewModel, x => x.AddDigitalIdLogoCommand, x => x.btnAddLogo));
                    d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.btnAddLogo.IsEnabled, BooleanToVisibilityHint.Inverse));

                    // The handler shows a localized "saved" message on the main window and sets
                    // the interaction output to true only when the affirmative OK button closed
                    // the dialog.
                    d(ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                    {
                        var metroWindow = Application.Current.MainWindow as MetroWindow;
                        var settings = new MetroDialogSettings
                        {
                            AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                            ColorScheme = MetroDialogColorScheme.Theme
                        };

                        var r = await DialogManager.ShowMessageAsync(metroWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("SettingsDigitalIdSettingsSaved", TranslationSource.Instance.CurrentCulture), string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("SettingsDigitalIdSettingsSavedDesc", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);
                        interaction.SetOutput(r == MessageDialogResult.Affirmative);
                    }));
                });
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public IEditDigitalIdSettingsViewModel ViewModel
        {
            get => (IEditDigitalIdSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditDigitalIdSettingsViewModel)value;
        }

        /// <summary>
        /// The pattern takes an optional leading '#' followed by exactly 3 or 6 hex digits, in
        /// either case: "#1A2B3C" and "abc" match, while "#1A2B" (4 digits) and "#1A2B3C4D" (8
        /// digits, with alpha) do not.
        /// </summary>
        private bool IsValidHex(string hex)
        {
            bool isValid = Regex.IsMatch(hex, "^#?([0-9a-fA-F]{3}|[0-9a-fA-F]{6})$");

            return isValid;
        }

        /// <summary>
        /// Turns the hex text into a preview brush and returns Transparent whenever the text can't
        /// become a color, so the rectangle is always given a brush.
        /// </summary>
        private Brush GetColorFromHex(string hex)
        {
            if (!IsValidHex(hex))
            {
                return Brushes.Transparent;
            }

            // Passing the regex does not guarantee that BrushConverter accepts the string, so a
            // conversion that throws also ends in Transparent.
            try
            {
                return (SolidColorBrush)new BrushConverter().ConvertFrom(hex);
            }
            catch (Exception)
            {
                return Brushes.Transparent;
            }
        }
    }
}
