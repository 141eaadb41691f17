/*
 * Hosts an assistance-button editor as tabs and keeps a shared header in step with whichever tab
 * is selected. On activation the view model becomes the DataContext, the tabs and the selection
 * are bound, and the header view model is passed to a child header view. Whenever the selected
 * tab, its breadcrumbs or its header commands change, they are copied onto the header view model,
 * so the header shows the current tab's navigation and commands.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditAssistanceButtonView.xaml
    /// </summary>
    public partial class EditAssistanceButtonView : UserControl, IViewFor<EditAssistanceButtonViewModel>
    {
        /// <summary>
        /// Backs ViewModel as a dependency property with a null default, so WPF binding and
        /// WhenAnyValue observe assignments.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(EditAssistanceButtonViewModel), typeof(EditAssistanceButtonView), new PropertyMetadata(null));
        public EditAssistanceButtonView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                // The chained path fires when either SelectedItem or its Breadcrumbs changes, so
                // switching tabs also refreshes the header.
                d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
                {
                    ViewModel.Header.Breadcrumbs = b;
                }));
                // Each change assigns a new collection instead of clearing the old one. A null
                // command list gives an empty collection rather than null.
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

            });
        }

        public EditAssistanceButtonViewModel ViewModel
        {
            get { return (EditAssistanceButtonViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Non-generic access used by ReactiveUI. Assigning an object of another type stores null
        /// through the as cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = value as EditAssistanceButtonViewModel; }
        }
    }
}
