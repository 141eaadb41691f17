/*
 * Defines the camera tab for a door, identified by DoorId, with loaded camera lists exposed
 * read-only. The add and remove commands each take a ViCamera. ExpandImage maps a ViCamera to a
 * BitmapSource.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Windows.Media.Imaging;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorViCamerasViewModel : IRoutableViewModel, ITabViewModel
    {
        #region Reactive Commands

        ReactiveCommand<Unit, Unit> LoadAllCameras { get; } //get all available cameras for the current door
        ReactiveCommand<Unit, Unit> LoadAssignedCameras {get;} //get cameras currently assigned to the current door
        ReactiveCommand<ViCamera, Unit> AddCameraToDoor {get;}
        ReactiveCommand<ViCamera, Unit> RemoveCameraFromDoor { get; }
        ReactiveCommand<ViCamera, BitmapSource> ExpandImage { get; }

        #endregion

        #region Properties

        int DoorId { get; }
        ViCamera SelectedCameraInput { get; set; }
        /// <summary>
        /// Links back to an IEditDoorViewModel, the door editor type that exposes tab items.
        /// </summary>
        IEditDoorViewModel ParentViewModel { get; }

        ReadOnlyObservableCollection<ViCamera> Cameras { get; }
        ReadOnlyObservableCollection<ViCamera> AssignedCameras { get; }

        #endregion
    }
}
