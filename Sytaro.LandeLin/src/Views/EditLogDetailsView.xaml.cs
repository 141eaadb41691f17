/*
 * Shows one audit log entry read-only and can open an enlarged photo as a dialog over the
 * application's main window. On activation, the view model's fields are bound one way into text
 * boxes; enum values pass through an `EnumDescriptionConverter`, and the camera grid shows or
 * hides as one unit. Each `ExpandImage` emission builds a dialog and stores it in the `modal` and
 * `imageDialog` fields. There are two ways to close it, the modal's own close event or any mouse
 * press on the main window. Both go through `Modal_CloseEvent`, which hides the dialog, detaches
 * both handlers and clears the fields.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Common;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using ReactiveUI;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Splat;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditLogDetailsView.xaml
    /// </summary>
    public partial class EditLogDetailsView : UserControl, IViewFor<IEditLogDetailsViewModel>
    {
        /// <summary>
        /// Backing dependency property, so `ViewModel` can be set through WPF bindings; it starts
        /// as null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IEditLogDetailsViewModel), typeof(EditLogDetailsView), new PropertyMetadata(null));

        public IEditLogDetailsViewModel ViewModel
        {
            get { return (IEditLogDetailsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Explicit `IViewFor` member through which ReactiveUI sets the view model as `object`; the
        /// cast throws if a different type is assigned.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IEditLogDetailsViewModel)value; }
        }

        public EditLogDetailsView()
        {
            InitializeComponent();

            // Every subscription passed to `d` is disposed when the view deactivates, so bindings
            // exist only while the control is shown.
            this.WhenActivated(d =>
            {
                 // One converter instance is shared by both enum bindings below.
                 var ect = new EnumDescriptionConverter();
                // Keeps `DataContext` equal to `ViewModel`, so plain XAML `{Binding}` expressions
                // resolve against the same object as these code bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.AuditLog.EventDateTime, v => v.txtEventDateTime.Text));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLog.EventCodeItem.EventCodeName, v => v.txtEventCodeName.Text));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLog.EventCodeItem.EventCodeType, v => v.txtEventCodeType.Text, vmToViewConverterOverride: ect));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLog.EventCodeItem.EventSourceType, v => v.txtEventSourceType.Text, vmToViewConverterOverride: ect));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLog.SourceEntityName, v => v.txtSourceEntityName.Text));
                d(this.OneWayBind(ViewModel, vm => vm.EventDetails, v => v.txtAdvancedDetails.Text));


                // The same flag drives both the label and the grid, so they appear and disappear
                // together.
                d(this.OneWayBind(ViewModel, vm => vm.ShowViCameras, v => v.gridCamerasLabel.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowViCameras, v => v.gridCameras.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ViCameras, v => v.gridCameras.ItemsSource));

                // Reads `ViewModel` directly, so a view model must already be assigned when the
                // view activates.
                d(this.ViewModel.ExpandImage.Subscribe(x => ShowPhotoExpanded(x)));

            });
        }

        /// <summary>
        /// Holds the dialog currently shown, so the close handler can hide it and unhook its
        /// events.
        /// </summary>
        private MahApps.Metro.Controls.Dialogs.CustomDialog imageDialog = null;
        private ImageModal modal;
        /// <summary>
        /// Wraps the bitmap in an `ImageModal` inside a `CustomDialog` on the main window, which
        /// must be a `MetroWindow`.
        /// </summary>
        private void ShowPhotoExpanded(BitmapSource source)
        {


            var mainWindow = Application.Current.MainWindow as MetroWindow;
            modal = new ImageModal { ImageSource = source };

            imageDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog { Content = modal };


            // Both close paths are wired before the dialog is shown.
            modal.CloseEvent += Modal_CloseEvent;
            mainWindow.MouseDown += MetroWindow_MouseDown;

            // The show task is discarded, so this method returns before the dialog finishes
            // appearing.
            _ = DialogManager.ShowMetroDialogAsync(mainWindow, imageDialog);


        }
        private void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Modal_CloseEvent();
        }

        /// <summary>
        /// Hides the dialog, then removes both handlers so a later `ShowPhotoExpanded` starts with
        /// exactly one subscription of each.
        /// </summary>
        private void Modal_CloseEvent()
        {

            var mainWindow = Application.Current.MainWindow as MetroWindow;

            if (imageDialog != null)
            {
                _ = DialogManager.HideMetroDialogAsync(mainWindow, imageDialog);

            }

            mainWindow.MouseDown -= MetroWindow_MouseDown;
            modal.CloseEvent -= Modal_CloseEvent;

            // Clearing the fields releases the modal and the image it holds.
            modal = null;
            imageDialog = null;


        }
    }
}
