/*
 * Hosts the privileges part of a door access audit. The only code-behind work is making the
 * assigned view model the DataContext while the control is active, so the XAML bindings resolve
 * against it. ViewModel is backed by a dependency property, and the untyped IViewFor.ViewModel
 * casts into it.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views;

public partial class ViewDoorAccessAuditPrivilegesView : UserControl, IViewFor<IViewDoorAccessAuditPrivilegesViewModel>
{
    public ViewDoorAccessAuditPrivilegesView()
    {
        InitializeComponent();

        this.WhenActivated(d =>
        {
            this.WhenAnyValue(x => x.ViewModel)
                .BindTo(this, x => x.DataContext)
                .DisposeWith(d);
        });
    }

    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(IViewDoorAccessAuditPrivilegesViewModel), typeof(ViewDoorAccessAuditPrivilegesView));

    public IViewDoorAccessAuditPrivilegesViewModel ViewModel
    {
        get => (IViewDoorAccessAuditPrivilegesViewModel)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// Assigning an object of any other type throws InvalidCastException, while null passes
    /// through.
    /// </summary>
    object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (IViewDoorAccessAuditPrivilegesViewModel)value; }
}
