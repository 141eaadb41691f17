using System;
using System.Reactive.Linq;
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
    /// Interaction logic for ManageCredentialsDynamicView.xaml
    /// </summary>
    public partial class ManageCredentialsDynamicView : UserControl, IViewFor<IManageCredentialsDynamicViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageCredentialsDynamicViewModel), typeof(ManageCredentialsDynamicView), new PropertyMetadata(null));

        public ManageCredentialsDynamicView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Credentials, v => v.grid.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.cbSelectAll.IsChecked));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));

                var selected = this.WhenAnyValue(x => x.grid.SelectedItem).Select(x => x as CredentialDTO);
                d(this.BindCommand(ViewModel, vm => vm.NewCredentialCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnReload));
                grid.MouseDoubleClick += (s, e) =>
                {
                    if (grid.SelectedItem is CredentialDTO item)
                        ViewModel.EditCredentialCommand.Execute(item).Subscribe();
                };

            });
        }

        public IManageCredentialsDynamicViewModel ViewModel
        {
            get => (IManageCredentialsDynamicViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageCredentialsDynamicViewModel)value;
        }
    }
}
