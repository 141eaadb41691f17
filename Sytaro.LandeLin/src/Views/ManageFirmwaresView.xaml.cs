using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageFirmwaresView.xaml: the uploaded firmware files, the upload (with
    /// its hash prompt) and the deletes.
    /// </summary>
    public partial class ManageFirmwaresView : UserControl, IViewFor<IManageFirmwaresViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageFirmwaresViewModel), typeof(ManageFirmwaresView), new PropertyMetadata(null));

        public ManageFirmwaresView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.FirmwareFiles, v => v.gridFirmwareFiles.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.SelectedItemsText, v => v.lblSelectedItems.Text));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));
                ViewModel.Selector.Receive(gridFirmwareFiles);

                d(this.BindCommand(ViewModel, vm => vm.UploadControllerFirmwareCommand, v => v.btnUpload));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnRefresh));
                d(this.BindCommand(ViewModel, vm => vm.DeleteSelectedControllerFirmwaresCommand, v => v.btnDeleteSelected));
                d(this.BindCommand(ViewModel, vm => vm.DeleteControllerFirmwareCommand, v => v.btnDelete,
                    this.WhenAnyValue(x => x.gridFirmwareFiles.SelectedItem).Select(x => x as FirmwareFile)));

                d(ViewModel.ConfirmDelete.RegisterHandler(async interaction =>
                {
                    var r = await ShowMessageAsync(interaction.Input, MessageDialogStyle.AffirmativeAndNegative);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
                d(ViewModel.UploadValidateHash.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    interaction.SetOutput(await metroWindow.ShowInputAsync(ViewModel.Title,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("FirmwareHash", TranslationSource.Instance.CurrentCulture)));
                }));
                d(ViewModel.ConfirmInvalidHash.RegisterHandler(async interaction =>
                {
                    await ShowMessageAsync(interaction.Input, MessageDialogStyle.Affirmative);
                    interaction.SetOutput(false);
                }));

                ViewModel.RefreshCommand.Execute().Subscribe();
            });
        }

        private Task<MessageDialogResult> ShowMessageAsync(string message, MessageDialogStyle style)
        {
            var metroWindow = Application.Current.MainWindow as MetroWindow;
            var settings = new MetroDialogSettings
            {
                AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                ColorScheme = MetroDialogColorScheme.Theme
            };
            return DialogManager.ShowMessageAsync(metroWindow, ViewModel.Title, message, style, settings);
        }

        public IManageFirmwaresViewModel ViewModel
        {
            get => (IManageFirmwaresViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageFirmwaresViewModel)value;
        }
    }
}
