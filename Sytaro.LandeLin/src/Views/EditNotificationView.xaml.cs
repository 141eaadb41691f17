/*
 * Hosts a tabbed notification editor and keeps its shared header in step with whichever tab is
 * selected. While active, the view model becomes the DataContext for the XAML bindings. The tab
 * list and selection are bound, the header view gets the view model's Header, and the selected
 * tab's breadcrumbs and command list are copied into that header. Every tab change therefore
 * replaces what the header shows. The selected tab does not need to own the header.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.UI;
using Sytaro.Core.Common;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditNotificationView.xaml
    /// </summary>
    public partial class EditNotificationView : UserControl, IViewFor<IEditNotificationViewModel>
    {
        public EditNotificationView()
        {
            InitializeComponent();
            
            this.WhenActivated(d =>
            {
                // DataContext follows ViewModel, including null, so plain XAML bindings see the
                // same object as the code bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);
                // Two-way: picking a tab in the control updates SelectedItem, and setting
                // SelectedItem in the view model selects the tab.
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);

                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(
                    b => ViewModel.Header.Breadcrumbs = b
                ));
                
                // Commands are copied on the UI thread, where the header's collection is built and
                // filled.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(commands =>
                    {
                        // A tab without commands leaves the header with an empty collection rather
                        // than null.
                        if (commands == null)
                            ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                        else
                        {
                            // A new collection is built on each change, so commands from the
                            // previous tab are not kept.
                            ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                            foreach (var c in commands)
                            {
                                ViewModel.Header.HeaderCommands.Add(c);
                            }
                        }
                    }
                ));
            });
        }


        public IEditNotificationViewModel ViewModel
        {
            get { return (IEditNotificationViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IEditNotificationViewModel), typeof(EditNotificationView), new PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // Assigning any object that is not an IEditNotificationViewModel throws
            // InvalidCastException; null is accepted.
            set { ViewModel = (IEditNotificationViewModel)value; }
        }
    }
}
