/*
 * A ReactiveUI view that shows either a grid of door access audit items or a single selected node
 * view. The ViewModel dependency property backs both the typed and the untyped IViewFor property.
 * On activation it mirrors the view model into DataContext and binds the grid rows and the close
 * button. It runs LoadDoorAccessAuditItems each time a non-null view model is assigned, and it
 * switches between the grid and the node panel as SelectedNodeViewVM changes. Every subscription
 * is passed to d, so each is disposed when the view deactivates.
 */
using MahApps.Metro.IconPacks;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ViewUserAccessAuditView.xaml
    /// </summary>
    public partial class ViewUserAccessAuditView : UserControl, IViewFor<IViewUserAccessAuditViewModel>
    {

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
           nameof(ViewModel),
           typeof(IViewUserAccessAuditViewModel),
           typeof(ViewUserAccessAuditView),
           new PropertyMetadata(null));

        public IViewUserAccessAuditViewModel ViewModel
        {
            get { return (IViewUserAccessAuditViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // A null value passes through the cast, but a value of any other type throws
            // InvalidCastException.
            set { ViewModel = (IViewUserAccessAuditViewModel)value; }
        }

        public ViewUserAccessAuditView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, v => v.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.DoorAccessAuditItems, v => v.dgAccessAudit.ItemsSource));

                d(this.WhenAnyValue(x => x.ViewModel)
                       .Where(x => x != null)
                       .Select(_ => Unit.Default)
                       .InvokeCommand(this, x => x.ViewModel.LoadDoorAccessAuditItems));
                
                d(this.BindCommand(ViewModel, vm => vm.CloseNodeView, v => v.btnCloseNodeView));

                // A non-null node view model is pushed into the view host and shown in place of
                // the grid. A null one clears the host and brings the grid back. The node grid is
                // set to Hidden rather than Collapsed, so it still takes up layout space while the
                // grid is showing.
                d(this.WhenAnyValue(x => x.ViewModel.SelectedNodeViewVM)
                    .Subscribe((nodeVM) =>
                    {
                        if (nodeVM != null)
                        {
                            viewHostGraphView.ViewModel = nodeVM;
                            gridNodeView.Visibility = Visibility.Visible;
                            dgAccessAudit.Visibility = Visibility.Collapsed;
                        } 
                        else
                        {
                            viewHostGraphView.ViewModel = null;
                            gridNodeView.Visibility = Visibility.Hidden;
                            dgAccessAudit.Visibility = Visibility.Visible;
                        }
                    }));
            });
        }
    }
}
