/*
 * Shows a grid of the credentials assigned for door access, fed by a ReactiveUI view model, and
 * swaps the grid for a hosted node graph view whenever the view model has a node selected. On
 * activation it mirrors the view model into DataContext, fills the grid from AssignedCredentials,
 * runs LoadAssignedCredentials for each non-null view model that is set, and wires the close
 * button. The view model lives in a dependency property, so XAML bindings and ReactiveUI, through
 * the untyped IViewFor member, both reach the same value.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Sytaro.LandeLin.Views
{
    public partial class ViewDoorAccessAuditView : UserControl, IViewFor<IViewDoorAccessAuditViewModel>
    {
        public ViewDoorAccessAuditView()
        {
            InitializeComponent();
            // Every binding handed to d is disposed when the control deactivates, so re-activation
            // builds fresh bindings without doubling them.
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.AssignedCredentials, v => v.dgDoorAccessAudit.ItemsSource));

                // Load assigned credentials
                d(this.WhenAnyValue(x => x.ViewModel)
                    .Where(x => x != null)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.LoadAssignedCredentials));

                d(this.BindCommand(this.ViewModel, vm => vm.CloseNodeView, v => v.btnCloseNodeView));

                // Null means no node is selected, so the host is emptied and the audit grid is
                // shown again.
                d(this.WhenAnyValue(x => x.ViewModel.SelectedNodeViewVM).Subscribe(nodeVM =>
                {
                    if (nodeVM != null)
                    {
                        viewHostGraphView.ViewModel = nodeVM;
                        gridNodeView.Visibility = Visibility.Visible;
                        dgDoorAccessAudit.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        viewHostGraphView.ViewModel = null;
                        // Hidden keeps the node area's layout space reserved, unlike the Collapsed
                        // state used for the grid.
                        gridNodeView.Visibility = Visibility.Hidden;
                        dgDoorAccessAudit.Visibility = Visibility.Visible;
                    }
                }));
            });

        }
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IViewDoorAccessAuditViewModel), typeof(ViewDoorAccessAuditView), new PropertyMetadata(null));

        public IViewDoorAccessAuditViewModel ViewModel
        {
            get => (IViewDoorAccessAuditViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value of any other type makes this cast throw InvalidCastException.
            set => ViewModel = (IViewDoorAccessAuditViewModel)value;
        }
    }
}
