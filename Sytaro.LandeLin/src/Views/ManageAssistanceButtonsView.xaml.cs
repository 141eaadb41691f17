/*
 * Lists assistance-button configurations with a shared header and a select-all checkbox. Add and
 * refresh are available through both buttons and key bindings. On activation the view model
 * becomes the DataContext and its commands and properties are bound. The view also answers the
 * view model's ConfirmRemove interaction with a Yes/No MahApps dialog on the main window,
 * returning true only when the affirmative button is chosen.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Properties;
using ReactiveUI;
namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageAssistanceButtonsView.xaml
    /// </summary>
    public partial class ManageAssistanceButtonsView : UserControl, IViewFor<ManageAssistanceButtonsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(ManageAssistanceButtonsViewModel), typeof(ManageAssistanceButtonsView), new PropertyMetadata(null));

        public ManageAssistanceButtonsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                //Bindings
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.ButtonConfigurations, v => v.gridButtons.ItemsSource));

                //Button Commands
                d(this.BindCommand(ViewModel, vm => vm.NewButtonCommand, v => v.btnAddNewButton));
                // Refresh and new-button are each bound twice, to a button and to a keyboard
                // gesture, so both routes run the same command.
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));
                d(this.BindCommand(ViewModel, vm => vm.NewButtonCommand, v => v.keyNew));
                // Two-way, so ticking the checkbox sets AllSelected and view-model changes update
                // the checkbox.
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.chkSelectAll.IsChecked));

                // Holds the handler registration so it is disposed together with the activation.
                // Assigning a new Disposable disposes the previous one.
                var confirmRemoveRegistration = new SerialDisposable();
                d(confirmRemoveRegistration);
                // Take(1) registers the handler only for the first non-null view model. A view
                // model assigned later during the same activation gets no handler.
                d(this.WhenAnyValue(x => x.ViewModel).Where(vm => vm != null).Take(1).Subscribe((ManageAssistanceButtonsViewModel vm) =>
                    confirmRemoveRegistration.Disposable = vm.ConfirmRemove.RegisterHandler(async (IInteractionContext<string, bool> interaction) =>
                    {
                        var metroWindow = (Application.Current.MainWindow as MetroWindow);
                        // Button captions come from the resource strings Yes and No, looked up in
                        // the translation source's current culture.
                        var settings = new MetroDialogSettings
                        {
                            AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", Core.Localization.TranslationSource.Instance.CurrentCulture),
                            NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", Core.Localization.TranslationSource.Instance.CurrentCulture),
                            ColorScheme = MetroDialogColorScheme.Theme
                        };
                        // The interaction's input string becomes the dialog message under a fixed
                        // title.
                        var r = await DialogManager.ShowMessageAsync(metroWindow, "Confirm Remove", interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                        // Any result other than Affirmative, including Negative, is reported as
                        // false.
                        interaction.SetOutput(r == MessageDialogResult.Affirmative);
                    }))
                );
            });
        }


        public ManageAssistanceButtonsViewModel ViewModel
        {
            get { return (ManageAssistanceButtonsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Non-generic access used by ReactiveUI. Assigning an object of another type stores null
        /// through the as cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = value as ManageAssistanceButtonsViewModel; }
        }
    }
}
