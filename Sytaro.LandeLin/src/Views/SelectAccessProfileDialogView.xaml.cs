/*
 * Code-behind for a MahApps Metro dialog that, while active, lists a view model's access profiles,
 * keeps the chosen profile in sync with the model, and wires the title and both buttons to it.
 * Unlike the user-privilege dialog, it also makes the view model its DataContext and sets the
 * commands straight onto the buttons' Command properties.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    ///     Interaction logic for SelectAccessProfileDialogView.xaml
    /// </summary>
    public partial class SelectAccessProfileDialogView : BaseMetroDialog, IViewFor<SelectAccessProfileDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(SelectAccessProfileDialogViewModel),
                typeof(SelectAccessProfileDialogView),
                new PropertyMetadata(null));

        public SelectAccessProfileDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Tracking ViewModel, rather than reading it once, keeps DataContext current when
                // a new model is assigned, so plain XAML bindings resolve against the same object.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.AccessProfiles, v => v.selectedAccessProfile.ItemsSource));
                // Two-way on SelectedItem, so the model receives the chosen profile object itself.
                d(this.Bind(ViewModel, vm => vm.SelectedAccessProfile, v => v.selectedAccessProfile.SelectedItem));

                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
            });
        }

        public SelectAccessProfileDialogViewModel ViewModel
        {
            get => (SelectAccessProfileDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (SelectAccessProfileDialogViewModel)value;
        }
    }
}
