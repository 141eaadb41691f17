using System;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditUserView.xaml
    /// </summary>
    public partial class EditUserView : UserControl, IViewFor<IEditUserViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditUserViewModel), typeof(EditUserView), new PropertyMetadata(null));

        public IEditUserViewModel ViewModel
        {
            get => (IEditUserViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditUserViewModel)value;
        }

        public EditUserView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);
                // The header shows the breadcrumbs of the selected tab, refreshed when the tab or
                // its Breadcrumbs change.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
                {
                    ViewModel.Header.Breadcrumbs = b;
                }));
                // The header always gets a new collection, never null. A null list from the tab
                // yields an empty header command list.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
                    else
                    {
                        // Items are copied into a new collection, so the header never holds the
                        // tab's own collection instance.
                        ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();

                        foreach (var c in commands)
                        {
                            ViewModel.Header.HeaderCommands.Add(c);
                        }
                    }

                }));
            });
        }
    }
}
