/*
 * Hosts an edit screen whose tab control is bound to the view model's tab items and selected item,
 * and keeps a shared header view in step with whichever tab is selected. On activation the view
 * model becomes the DataContext, the header view gets the view model's Header, and two
 * subscriptions copy the selected tab's Breadcrumbs and HeaderCommands into that header whenever
 * the selection or those properties change.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using System.Reactive;
using Sytaro.LandeLin.Support;
using Sytaro.Core.Common;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditLogView.xaml
    /// </summary>
    public partial class EditLogView : UserControl, IViewFor<IEditLogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IEditLogViewModel), typeof(EditLogView), new PropertyMetadata(null));

        public EditLogView()
        {
            InitializeComponent();

            // Bindings passed to d are disposed when the view is deactivated and recreated on the
            // next activation.
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);
                // Two-way, so picking a tab writes SelectedItem back and setting SelectedItem in
                // the view model switches the visible tab.
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs)
                    .Subscribe(b =>
                    {
                        ViewModel.Header.Breadcrumbs = b;
                    }));

                // WhenAnyValue watches the whole path, so this fires both when another tab is
                // selected and when the selected tab replaces its HeaderCommands; a null list
                // leaves the header with an empty collection.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands)
                    .Subscribe(commands =>
                    {
                        if (commands == null)
                            ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                        else
                        {
                            // The header gets its own copy of the commands, so later Add or Remove
                            // calls on the tab's collection do not reach it until HeaderCommands
                            // is reassigned.
                            ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                            foreach (var c in commands)
                            {
                                ViewModel.Header.HeaderCommands.Add(c);
                            }
                        }
                    }));
            });
        }

        public IEditLogViewModel ViewModel
        {
            get { return (IEditLogViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The untyped setter casts, so assigning an object that is not an IEditLogViewModel throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IEditLogViewModel)value; }
        }
    }
}
