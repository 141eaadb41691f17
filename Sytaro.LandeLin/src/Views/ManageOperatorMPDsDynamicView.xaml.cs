/*
 * Lists operator MPDs in a grid with reload and new-item buttons and a confirmation dialog before
 * deletion. The activation subscription returned by WhenActivated is collected in a
 * CompositeDisposable, so Dispose tears down the bindings and the delete handler and then detaches
 * the view model. Deletion is confirmed through the view model's ConfirmDelete interaction, which
 * this view answers with a Yes/No dialog.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Extensions;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class ManageOperatorMPDsDynamicView : UserControl, IViewFor<IManageOperatorMPDsDynamicViewModel>, IDisposable
    {
        /// <summary>
        /// Holds the activation subscription so Dispose can release it.
        /// </summary>
        private CompositeDisposable disposables;

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IManageOperatorMPDsDynamicViewModel), typeof(ManageOperatorMPDsDynamicView));

        public IManageOperatorMPDsDynamicViewModel ViewModel
        {
            get => (IManageOperatorMPDsDynamicViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel {
            get => ViewModel;
            set => ViewModel = (IManageOperatorMPDsDynamicViewModel)value; 
        }

        public ManageOperatorMPDsDynamicView() {
            this.InitializeComponent();
            this.disposables = new CompositeDisposable();
            this.HandleDisposableViewModel();

            // WhenActivated returns an IDisposable for the whole activation; keeping it is what
            // lets Dispose undo every binding registered below.
            var activation = this.WhenActivated(d => {

                d(this.OneWayBind(ViewModel, vm => vm.OperatorMPDs, v => v.gridOperatorMPDs.ItemsSource));
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                d(this.OneWayBind(ViewModel, vm => vm.NewOperatorMPDCommand, v => v.btnNewOperatorMPD.Command));
                // The view model raises ConfirmDelete and awaits the bool set here. The handler is
                // only registered while the view is active.
                d(ViewModel.ConfirmDelete.RegisterHandler(async interaction => {
                    var mainWindow = System.Windows.Application.Current.MainWindow as MetroWindow;
                    // The same localized text in the current culture serves as both the dialog
                    // title and its message.
                    var deleteMessage = Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceDeleteConfirm", TranslationSource.Instance.CurrentCulture);
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    // Awaiting the dialog keeps the interaction pending until the user chooses a
                    // button.
                    MessageDialogResult r =
                        await mainWindow.ShowMessageAsync(
                            deleteMessage,
                            deleteMessage,
                            MessageDialogStyle.AffirmativeAndNegative,
                            settings
                        );

                    // Only Affirmative (Yes) confirms. Any other result, such as No, answers
                    // false.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
            });
            disposables.Add(activation);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        public void Dispose()
        {
            if (this.disposables != null)
            {
                this.disposables.Dispose();
                // Clearing ViewModel after disposing drops the view's reference to the view model.
                this.ViewModel = null;
            }
        }
    }
}
