/*
 * Describes a read-only details view for one audit log entry, with event text, a camera visibility
 * flag, the cameras, and a command mapping a camera to a BitmapSource.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Windows.Media.Imaging;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditLogDetailsViewModel : IRoutableViewModel
    {
        AuditLog AuditLog { get; }
        string EventDetails { get; }
        bool ShowViCameras { get; }
        List<ViCamera> ViCameras { get; }
        ReactiveCommand<ViCamera, BitmapSource> ExpandImage { get; }
    }
}
