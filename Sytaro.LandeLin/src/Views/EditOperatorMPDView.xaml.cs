/*
 * Hosts an operator MPD editor as tabs. On activation it exposes the view model as DataContext,
 * binds the tab list, the selected tab and the header, and then mirrors the selected tab's
 * breadcrumbs and header commands into the shared header view model. The header therefore always
 * shows what belongs to the tab currently selected.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Extensions;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class EditOperatorMPDView : UserControl, IViewFor<IEditOperatorMPDViewModel>
    {
        /// <summary>
        /// Registered as a dependency property so ViewModel can be set from XAML or a binding as
        /// well as from code.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IEditOperatorMPDViewModel), typeof(EditOperatorMPDView));

        public IEditOperatorMPDViewModel ViewModel
        {
            get => (IEditOperatorMPDViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel {
            get => ViewModel;
            set => ViewModel = (IEditOperatorMPDViewModel)value;
        }

        public EditOperatorMPDView() {
            this.InitializeComponent();

            this.WhenActivated(d => {
                // Feeding the view model into DataContext lets plain XAML bindings in the markup
                // resolve against it.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));

                // WhenAnyValue on this property chain emits again whenever ViewModel, SelectedItem
                // or Breadcrumbs changes, so switching tabs updates the header.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b=> ViewModel.Header.Breadcrumbs = b));
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    // A null command list still gives the header an empty collection, so the
                    // header never holds null.
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                    else
                    {
                        // A fresh collection is built each time so commands from the previously
                        // selected tab never stay in the header.
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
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
