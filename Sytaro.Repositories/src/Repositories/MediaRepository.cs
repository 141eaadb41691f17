/*
 * Queries Media rows by file type or by media type, alongside the generic repository hooks keyed
 * by MediaId. Each filter has two overloads. The one taking a context returns a deferred query
 * that runs when enumerated, so that context must stay open until then. The other opens its own
 * context, materializes the results with ToList and disposes the context before returning.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Sytaro.Repositories.Repositories
{
    using System.Threading.Tasks;
    [Export(typeof(IMediaRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MediaRepository : DataRepositoryBase<Media, CommonModelContext>, IMediaRepository
    {
        /// <summary>
        /// Method GetAllMediasOfFileType to retrieve medias of the given fileType value.
        /// </summary>
        /// <param name="fileType">Value of FileType</param>
        /// <returns>Medias of the given file type</returns>
        public IEnumerable<Media> GetAllMediasOfFileType(FileType fileType)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                // ToList must run inside the using block, because returning the deferred query
                // would enumerate it after the context is disposed.
                return this.GetAllMediasOfFileType(entityContext, fileType).ToList();
            }
        }

        public IEnumerable<Media> GetAllMediasOfFileType(CommonModelContext entityContext, FileType fileType)
        {
            // Filtering happens in the database when the query is enumerated, not at this call.
            return entityContext.Medias.Where(e => e.FileType == fileType);
        }

        public IEnumerable<Media> GetAllMediasOfMediaType(MediaType mediaType)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return this.GetAllMediasOfMediaType(entityContext, mediaType).ToList();
            }
        }

        public IEnumerable<Media> GetAllMediasOfMediaType(CommonModelContext entityContext, MediaType mediaType)
        {
            return entityContext.Medias.Where(e => e.MediaType == mediaType);
        }

        protected override Media AddEntity(CommonModelContext entityContext, Media entity)
        {
            // Only attaches the media to the set; no save happens here.
            return entityContext.Medias.Add(entity);
        }

        protected override IEnumerable<Media> GetEntities(CommonModelContext entityContext)
        {
            // Returns an unexecuted query over all media, bound to the passed context.
            return entityContext.Medias.Select(e => e);
        }

        protected override async Task<IEnumerable<Media>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.Medias.Select(e => e).ToListAsync();
        }

        protected override Media GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Medias.Where(e => e.MediaId == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the tracked stored media with the same MediaId, or null if it is absent; the
        /// passed entity's values are not applied here.
        /// </summary>
        protected override Media UpdateEntity(CommonModelContext entityContext, Media entity)
        {
            var query = entityContext.Medias.Where(e => e.MediaId == entity.MediaId);
            return query.FirstOrDefault();
        }


    }
}
