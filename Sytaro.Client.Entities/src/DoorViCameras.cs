using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorViCameras: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorViCameras : ReactiveEntityBase
    {
        private int _doorId;
        private List<string> _viCameraIds;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public List<string> ViCameraIds { get => _viCameraIds; set => this.RaiseAndSetIfChanged(ref _viCameraIds, value); }

        [DataMember]
        public string ViCamerasIdsAsString { get => string.Join(";", (ViCameraIds ?? new List<string>()).Where(x => !string.IsNullOrEmpty(x))); set => ViCameraIds = (value ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToList(); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private IEnumerable<ViCamera> _viCameras;
        /// <summary>
        /// Client only: the cameras of ViCameraIds.
        /// </summary>
        public IEnumerable<ViCamera> ViCameras { get => _viCameras; set => this.RaiseAndSetIfChanged(ref _viCameras, value); }

        /// <summary>
        /// Fills ViCameras with the cameras of <paramref name="all"/> whose ids this door holds.
        /// </summary>
        public void SetViCamerasFromAll(IEnumerable<ViCamera> all)
        {
            ViCameras = (all ?? Enumerable.Empty<ViCamera>()).Where(c => ViCameraIds != null && ViCameraIds.Contains(c.ViCameraId)).ToList();
        }
    }
}
