/*
 * Shows cloud settings as tabs under a shared header, binding the view model's header and tab list
 * one way and the selected tab both ways while the control is active. The breadcrumbs and header
 * commands of the selected tab are copied onto the header whenever they change.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for CloudSettingsView.xaml
    /// </summary>
    public partial class CloudSettingsView

    : UserControl, IViewFor<ICloudSettingsViewModel>, IDisposable
    {

        public CloudSettingsView()
        {

            InitializeComponent();

            // Subscriptions passed to d are disposed when the control deactivates and are set up
            // again on each activation.
            this.WhenActivated(d =>
            {

                // Keeps DataContext following ViewModel, so plain XAML bindings see the same
                // object.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                this.OneWayBind(ViewModel, vm => vm.Header,
                    v => v.header.ViewModel);

                this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource);

                this.Bind(ViewModel, vm => vm.SelectedItem, 
                    v => v.tabs.SelectedItem);

                // Fires again when ViewModel, SelectedItem or Breadcrumbs changes; with no header,
                // the value is dropped.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs)
                    .Subscribe(b =>
                    {
                        if (ViewModel?.Header != null)
                            ViewModel.Header.Breadcrumbs = b;
                    }));

                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands)
                  .Subscribe(commands =>
                  {
                      if (ViewModel?.Header == null) return;
                      // A tab without commands gives the header an empty collection rather than
                      // null.
                      if (commands is null) ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
                      else
                      {
                          // A new collection is built on each change, so the header never holds
                          // the tab's own collection object.
                          ViewModel.Header.HeaderCommands = new Core.Common.CustomObservableCollection<Core.UI.CommandWrapper>();
                          foreach (var command in commands)
                          {
                              ViewModel.Header.HeaderCommands.Add(command);
                          }
                      }
                  }));

            }).DisposeWith(_disposables);

        }

        /// <summary>
        /// Owns the activation subscription, which Dispose ends.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public void Dispose()
        {
            _disposables.Dispose();
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ICloudSettingsViewModel), typeof(CloudSettingsView));

        public ICloudSettingsViewModel ViewModel
        {
            get => (ICloudSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value that is not an ICloudSettingsViewModel throws InvalidCastException, and null
            // passes through.
            set => ViewModel = (ICloudSettingsViewModel)value;
        }
    }
}
