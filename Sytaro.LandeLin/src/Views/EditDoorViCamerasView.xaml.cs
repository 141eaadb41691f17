/*
 * Lists a door's assigned cameras in a grid, exports that grid to CSV, and shows a camera image in
 * a modal over the main window. The modal is opened from the view model's ExpandImage stream. It
 * is closed either by the modal's own CloseEvent or by any mouse press on the main window. Both
 * paths run Modal_CloseEvent, which detaches the handlers and clears the dialog fields.
 */
using System;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Sytaro.LandeLin.Views.Common;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditDoorViCamerasView.xaml
    /// </summary>
    public partial class EditDoorViCamerasView : ReactiveUserControl<IEditDoorViCamerasViewModel>
    {
        
        /// <summary>
        /// Both dialog fields are set by ShowPhotoExpanded and reset to null by Modal_CloseEvent.
        /// </summary>
        private CustomDialog imageDialog = null;
        private ImageModal modal;
        public EditDoorViCamerasView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Makes the view model the DataContext so that plain XAML bindings in the view
                // resolve against it.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.AssignedCameras, v => v.gridCameras.ItemsSource));
                d(ViewModel.ExpandImage.Subscribe(x => ShowPhotoExpanded(x)));
                
            });
            // Attached once in the constructor, outside WhenActivated, so the handler stays for
            // the control's lifetime.
            btnExport.Click += btnExport_Click;
        }

        private void btnExport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Columns 0 and 1 of the grid are left out of the export.
            int[] columnsToIgnore = { 0, 1 };
            // The export name is the title with spaces removed, so "Door Cameras" becomes
            // "DoorCameras".
            GridExport.ExportToCSV(ViewModel.Title.Replace(" ", ""), gridCameras, columnsToIgnore);
        }

        private void ShowPhotoExpanded(BitmapSource source)
        {
            var parent = System.Windows.Application.Current.MainWindow as MetroWindow;
            modal = new ImageModal { ImageSource = source };
            imageDialog = new CustomDialog() { Content = modal };
            modal.CloseEvent += Modal_CloseEvent;
            // A mouse press anywhere on the main window also closes the image.
            parent.MouseDown += MetroWindow_MouseDown;
            DialogManager.ShowMetroDialogAsync(parent, imageDialog);
        }

        private void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Modal_CloseEvent();
        }

        private void Modal_CloseEvent()
        {
            var parent = System.Windows.Application.Current.MainWindow as MetroWindow;
            if( imageDialog != null)
            {
                DialogManager.HideMetroDialogAsync(parent, imageDialog);
            }
                
            // Detaches both handlers so that a later ShowPhotoExpanded call starts with only its
            // own subscriptions.
            parent.MouseDown -= MetroWindow_MouseDown;
            modal.CloseEvent -= Modal_CloseEvent;
            modal = null;
            imageDialog = null;
        }
    }
}
