using System;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageSystemSchedulesView.xaml
    /// </summary>
    public partial class ManageSystemSchedulesView : UserControl, IViewFor<ManageSystemSchedulesViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ManageSystemSchedulesViewModel), typeof(ManageSystemSchedulesView), new PropertyMetadata(null));

        public ManageSystemSchedulesView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem));
                // The header shows the selected tab's breadcrumbs and commands.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b => ViewModel.Header.Breadcrumbs = b));
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    var headerCommands = new CustomObservableCollection<CommandWrapper>();
                    foreach (var command in commands ?? new CommandWrapper[0])
                    {
                        headerCommands.Add(command);
                    }
                    ViewModel.Header.HeaderCommands = headerCommands;
                }));
            });
        }

        public ManageSystemSchedulesViewModel ViewModel
        {
            get => (ManageSystemSchedulesViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ManageSystemSchedulesViewModel)value;
        }
    }
}
