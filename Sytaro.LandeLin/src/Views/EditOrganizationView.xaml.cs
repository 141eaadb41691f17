/*
 * Code-behind for a tabbed organization editor that hosts a shared header above the tabs. On
 * activation it fills the tab strip from the view model and keeps tab selection in sync both ways.
 * Whenever the selected tab changes, it pushes that tab's breadcrumbs and header commands into the
 * header view model.
 */
#region Using Directives

using System;
using System.Reactive.Disposables;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Common;
using ReactiveUI;

#endregion

namespace Sytaro.LandeLin.Views
{
    public partial class EditOrganizationView : IViewFor<EditOrganizationViewModel>
    {
        #region Constructors

        public EditOrganizationView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x=>x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource));
                // Two-way, so switching tabs in the UI updates SelectedItem and the two
                // subscriptions below follow it.
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem));
                // The chained expression fires again when ViewModel, SelectedItem or its
                // Breadcrumbs changes, so the header tracks the current tab.
                d(this.WhenAnyValue(x=>x.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
                {
                    ViewModel.Header.Breadcrumbs = b;
                }));
                // The header receives a fresh collection copied from the tab's commands rather
                // than the tab's own list. A tab with two commands yields a two-item collection,
                // and a tab whose HeaderCommands is null yields an empty one.
                d(this.WhenAnyValue(x=>x.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
                {
                    if (commands == null)
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                    else
                    {                        
                        ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                        foreach (var c in commands)
                        {
                            ViewModel.Header.HeaderCommands.Add(c);
                        }
                    }
                }));
                
            });
        }

        #endregion

        #region Fields

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(EditOrganizationViewModel), typeof(EditOrganizationView));

        #endregion

        #region Properties

        public EditOrganizationViewModel ViewModel
        {
            get => (EditOrganizationViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A non-null value of another type throws InvalidCastException here.
            set => ViewModel = (EditOrganizationViewModel)value;
        }

        #endregion
    }
}
