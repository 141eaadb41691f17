using System;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class EditOperatorView : IViewFor<IEditOperatorViewModel>
    {
        /// <summary>
        /// Backing dependency property, so that ViewModel changes are observable by WhenAnyValue.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IEditOperatorViewModel), typeof(EditOperatorView),
                new PropertyMetadata(null));

        public EditOperatorView()
        {
            InitializeComponent();
            this.WhenActivated(disposables =>
            {
                /* Handle a new View Model being set. */
                disposables(this.WhenAnyValue(x => x.ViewModel)
                    .BindTo(this, x => x.DataContext));

                /* Bind the HeaderViewModel's Breadcrumbs and Commands */
                disposables(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));

                /* Binds one way to View Model's TabItems collection */
                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);
                /* Binds two way to View Model's SelectedItem */
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                /* Handles the View Model's SelectedItem's breadcrumb updates, which is created when the selected item is changed. */
                disposables(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
                {
                    // Header must already be set whenever the selected tab emits breadcrumbs,
                    // since it is dereferenced without a check. Selecting another tab re-emits
                    // through the chain.
                    ViewModel.Header.Breadcrumbs = b;
                }));

                /* Handles the View Model's SelectedItem's command updates, which is created when the selected item is changed. */
                disposables(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    // A null command list still gives the header an empty collection instead of
                    // null.
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                    else
                    {
                        // Replaced rather than cleared, so commands from the previously selected
                        // tab never remain. Because the items are copied, later additions to the
                        // tab's collection show up only after HeaderCommands is reassigned.
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                        foreach (var c in commands) ViewModel.Header.HeaderCommands.Add(c);
                    }
                }));
            });
        }

        public IEditOperatorViewModel ViewModel
        {
            get => (IEditOperatorViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditOperatorViewModel)value;
        }
    }
}
