/*
 * Hosts the settings editor. On activation it feeds the view model's header to the header control,
 * lists the tabs and keeps the selected tab in two-way sync, then, whenever the selected tab or
 * its values change, copies that tab's breadcrumbs and header commands into the shared header. The
 * WhenActivated registration itself is added to _disposables, so calling Dispose removes it.
 */
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditSettingsView.xaml
    /// </summary>
    public partial class EditSettingsView : UserControl, IViewFor<IEditSettingsViewModel>, IDisposable
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IEditSettingsViewModel), typeof(EditSettingsView), new PropertyMetadata(null));
        /// <summary>
        /// Owns the activation registration; disposing it ends the activation subscriptions for
        /// this view.
        /// </summary>
        private readonly CompositeDisposable _disposables = new();

        public EditSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                /* Header */
                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);

                /* List Tabs */
                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);

                /* Sync tabs SelectedItem */
                this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem);

                /* Breadcrumbs */
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b => ViewModel.Header.Breadcrumbs = b));

                /* Header commands */
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                    {
                        // A tab without commands gives the header an empty collection instead of
                        // null, so consumers can enumerate it without a null check.
                        if (commands is null)
                        {
                            ViewModel.Header.HeaderCommands = new();
                        }
                        else
                        {
                            // A new collection is assigned on every change rather than clearing
                            // the old one, which drops the previous tab's commands; the new tab's
                            // commands are then added in their original order.
                            ViewModel.Header.HeaderCommands = new();
                            foreach (Core.UI.CommandWrapper c in commands)
                            {
                                ViewModel.Header.HeaderCommands.Add(c);
                            }
                        }
                    }));
            }).DisposeWith(_disposables);
        }

        /// <summary>
        /// Disposes the composite that holds the activation registration. A CompositeDisposable
        /// ignores repeat disposal, so calling this twice is harmless.
        /// </summary>
        public void Dispose()
        {
            Console.WriteLine("EditSettingsView Dispose");
            _disposables.Dispose();
        }

        public IEditSettingsViewModel ViewModel
        {
            get => (IEditSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditSettingsViewModel)value;
        }
    }
}
