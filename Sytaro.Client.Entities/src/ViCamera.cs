using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ViCamera: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ViCamera : ReactiveObject
    {
        private string _viCameraId;
        private string _name;

        [DataMember]
        public string ViCameraId { get => _viCameraId; set => this.RaiseAndSetIfChanged(ref _viCameraId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }


        private object _thumbnail;
        /// <summary>
        /// Client only: the camera picture the view shows (an image source made by the view model).
        /// </summary>
        public object Thumbnail { get => _thumbnail; set => this.RaiseAndSetIfChanged(ref _thumbnail, value); }
    }
}
