/*
 * Hosts a tabbed editor whose shared header mirrors the selected tab. On activation it binds the
 * tab list, keeps the selected tab in sync both ways, and hands the header view model to the
 * header control. It then copies the selected tab's breadcrumbs and header commands into that
 * header whenever the selection or those properties change. Subscriptions created inside the
 * activation block end on deactivation, while the activation registration itself lives in a
 * composite that Dispose releases.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditDoorView.xaml
    /// </summary>
    public partial class EditDoorView : ReactiveUserControl<EditDoorViewModel>, IDisposable
    {
        /// <summary>
        /// Holds the WhenActivated registration so that Dispose can tear it down.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public EditDoorView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);
                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);

                // WhenAnyValue follows the whole property chain, so both selecting another tab and
                // that tab replacing its Breadcrumbs push the new value into the header.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
                {
                    ViewModel.Header.Breadcrumbs = b;
                }));
                // Each change assigns a new header command collection instead of clearing the old
                // one, so bindings see a fresh instance. A null command list yields an empty
                // collection.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
                    else
                    {
                        ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
                        foreach (var c in commands)
                        {
                            ViewModel.Header.HeaderCommands.Add(c);
                        }
                    }
                }));
            }).DisposeWith(_disposables);
        }
        public void Dispose()
        {
            Console.WriteLine($"EditDoorView Dispose");
            _disposables.Dispose();
        }
    }
}
