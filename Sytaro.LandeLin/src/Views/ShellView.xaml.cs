using System.Reflection;
using System.Windows;
using MahApps.Metro.Controls;
using ReactiveUI;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// The main window: the shell's router shown in ContentView, its status line and the signed-in
    /// operator below it.
    /// </summary>
    public partial class ShellView : MetroWindow, IViewFor<ShellViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(ShellViewModel), typeof(ShellView), new PropertyMetadata(null));

        public ShellView(ShellViewModel viewModel)
        {
            Title = Core.Properties.Resources.ResourceManager.GetString("ClientWindowTitle", TranslationSource.Instance.CurrentCulture);

            InitializeComponent();

            ViewModel = viewModel;

            menuExit.Header = Core.Properties.Resources.ResourceManager.GetString("Exithdr", TranslationSource.Instance.CurrentCulture);
            menuVersionNumber.Header = $"{Assembly.GetExecutingAssembly().GetName().Version}";

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Router, v => v.ContentView.Router));
                d(this.OneWayBind(ViewModel, vm => vm.StatusUpdate, v => v.txtStatusUpdate.Text));
                d(this.OneWayBind(ViewModel, vm => vm.UserName, v => v.txtUserName.Text));
                d(this.BindCommand(ViewModel, vm => vm.Close, v => v.menuExit));
            });
        }

        public ShellViewModel ViewModel
        {
            get => (ShellViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ShellViewModel)value;
        }
    }
}
