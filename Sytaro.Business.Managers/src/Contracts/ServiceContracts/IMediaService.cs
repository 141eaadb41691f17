using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// Server side only: stored media (portraits, logos, firmware binaries).
    /// </summary>
    [ServiceContract]
    public interface IMediaService
    {
        [OperationContract]
        Media GetMedia(int mediaId);

        [OperationContract]
        IEnumerable<Media> GetAllMedias();

        [OperationContract]
        IEnumerable<Media> GetAllMediasOfMediaType(MediaType mediaType);

        [OperationContract]
        IEnumerable<Media> GetAllMediasOfFileType(FileType fileType);

        [OperationContract]
        Media UpdateMedia(Media media);

        [OperationContract]
        void DeleteMedia(int mediaId);

        [OperationContract]
        void DeleteMedias(IEnumerable<int> mediaIds);
    }
}
