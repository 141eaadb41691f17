/*
 * Adds two listings to the Media repository, one filtered by MediaType and one by FileType.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Repositories.Interfaces
{
    public interface IMediaRepository : IDataRepository<Media>
    {
        IEnumerable<Media> GetAllMediasOfMediaType(MediaType mediaType);
        IEnumerable<Media> GetAllMediasOfFileType(FileType fileType);
    }
}
