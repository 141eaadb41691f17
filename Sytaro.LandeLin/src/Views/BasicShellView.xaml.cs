/*
 * Hosts the main window. It sets a localized title, shows the executing assembly's version in a
 * menu item, and then, on each activation, binds the view model to DataContext, links the routed
 * content host to the view model's router, wires the exit menu item to the Close command and
 * answers the remove-configuration confirmation with a Yes/No dialog. The view model is assigned
 * in the constructor, so it is already set when the activation block reads it directly to register
 * that handler. Each registration inside WhenActivated is handed to d, so it is disposed when the
 * window deactivates.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.ReactiveUI.Custom;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class BasicShellView : MetroWindow, IViewFor<BasicShellViewModel>, IEnableLogger
    {
        /// <summary>
        /// Backing dependency property that stores the view model, so WhenAnyValue can observe when
        /// it changes; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(BasicShellViewModel), typeof(BasicShellView), new PropertyMetadata(null));

        public BasicShellView(BasicShellViewModel viewModel)
        {
            // The title is read once, in the culture current at construction, and is not bound, so
            // a later language switch does not change it.
            Title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("ClientWindowTitle", TranslationSource.Instance.CurrentCulture);

            InitializeComponent();

            // Setting the view model here guarantees it is non-null when the activation block
            // registers the interaction handler.
            ViewModel = viewModel;

            menuVersionNumber.Header = $"{Assembly.GetExecutingAssembly().GetName().Version}";

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Two-way Bind keeps the content host's router and the screen's router pointing to
                // the same instance.
                d(this.Bind(this.ViewModel, vm => vm.HostScreen.Router, v => v.ContentView.Router));

                d(this.BindCommand(this.ViewModel, vm => vm.Close, v => v.menuExit));

                // The dialog opens over the application's main window, which is cast to
                // MetroWindow. The output is true only when Yes is chosen, and any other result
                // gives false.
                d(ViewModel.ConfirmRemoveClientConfiguration.RegisterHandler(async interaction =>
                {
                    MetroWindow metroWindow = Application.Current.MainWindow as MetroWindow;
                    MetroDialogSettings settings = new()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    MessageDialogResult r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("ConfirmConfigDelete", TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("ConfirmConfigDeleteDesc", TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative, settings);

                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public BasicShellViewModel ViewModel
        {
            get => (BasicShellViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Non-generic access used by ReactiveUI; assigning an object of another type throws
        /// InvalidCastException.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BasicShellViewModel)value;
        }
    }
}
