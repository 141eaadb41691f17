using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Media: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Media : ReactiveEntityBase
    {
        private int _mediaId;
        private byte[] _content;
        private FileType _fileType;
        private MediaType _mediaType;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int MediaId { get => _mediaId; set => this.RaiseAndSetIfChanged(ref _mediaId, value); }

        [DataMember]
        public byte[] Content { get => _content; set => this.RaiseAndSetIfChanged(ref _content, value); }

        [DataMember]
        public FileType FileType { get => _fileType; set => this.RaiseAndSetIfChanged(ref _fileType, value); }

        [DataMember]
        public MediaType MediaType { get => _mediaType; set => this.RaiseAndSetIfChanged(ref _mediaType, value); }

        [DataMember]
        public int EntityId { get => MediaId; set => MediaId = value; }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }
    }
}
