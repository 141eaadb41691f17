using System;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class EditDoorGroupView : IViewFor<IEditDoorGroupViewModel>
    {
        /// <summary>
        /// Backing dependency property so that WhenAnyValue sees ViewModel changes.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IEditDoorGroupViewModel), typeof(EditDoorGroupView),
                new PropertyMetadata(null));

        public EditDoorGroupView()
        {
            InitializeComponent();

            this.WhenActivated(disposables =>
            {
                /* Handle a new View Model being set. */
                disposables(this.WhenAnyValue(x => x.ViewModel)
                    .BindTo(this, x => x.DataContext));

                /* Binds the TabControl's TabItems to the view model's TabItems collection */
                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);

                /* Binds two way to View Model's SelectedItem */
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                /* Bind the HeaderViewModel's Breadcrumbs and Commands */
                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);

                // Header is dereferenced here, so it must be set before the selected tab publishes
                // breadcrumbs. Switching tabs re-emits through the property chain.
                disposables(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(
                    b => { ViewModel.Header.Breadcrumbs = b; }));

                /* Handles the View Model's SelectedItem's command updates, which is created when the selected item is changed. */
                disposables(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    // A tab without commands gets an empty collection, so the header never
                    // receives null.
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                    else
                    {
                        // A fresh collection is built each time rather than clearing the old one,
                        // so a previous tab's commands never linger. Items are copied, so commands
                        // added later to the tab's own collection reach the header only when
                        // HeaderCommands itself is reassigned.
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                        foreach (CommandWrapper c in commands) ViewModel.Header.HeaderCommands.Add(c);
                    }
                }));
            });
        }

        /* Dependency prop for ViewModel */
        public IEditDoorGroupViewModel ViewModel
        {
            get => (IEditDoorGroupViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /* Required for implementation ReactiveUI.IViewFor<IEditDoorGroupViewModel> */
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditDoorGroupViewModel)value;
        }
    }
}
