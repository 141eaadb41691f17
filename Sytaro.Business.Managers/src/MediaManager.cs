/*
 * Serves Media records as a WCF service: each operation gets an IMediaRepository from the injected
 * factory and passes its call through ExecuteFaultHandledOperation, inherited from ManagerBase.
 * The factory is the only instance state. A lookup of an unknown id reaches the client as a typed
 * FaultException<NotFoundException>. A single save call both adds and updates, depending on
 * whether the record already has an id.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Repositories.Interfaces;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.ServiceModel;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// PerCall gives each request its own instance, so the factory field is never shared between
    /// concurrent calls even though ConcurrencyMode is Multiple.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class MediaManager : ManagerBase, IMediaService
    {
        /// <summary>
        /// Filled by [Import] when the instance is composed; the second constructor sets it
        /// directly instead.
        /// </summary>
        [Import]
        private IDataRepositoryFactory _DataRepositoryFactory;

        public MediaManager() { }

        public MediaManager(IDataRepositoryFactory dataRepositoryFactory)
        {
            this._DataRepositoryFactory = dataRepositoryFactory;
        }

        public Media GetMedia(int mediaId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                Media media = mediaRepository.Get(mediaId);
                
                // Checks if media is null
                // If does then throw a notFoundException
                if (media == null)
                {
                    NotFoundException notFoundException = new NotFoundException(string.Format("Media with ID of {0} was not found", mediaId));
                    // The NotFoundException travels as the fault detail and its message as the
                    // fault reason, so a client can catch this case by type.
                    throw new FaultException<NotFoundException>(notFoundException, notFoundException.Message);
                }

                return media;
            });
        }

        public IEnumerable<Media> GetAllMedias()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                return mediaRepository.Get();
            });
        }

        public IEnumerable<Media> GetAllMediasOfMediaType(MediaType mediaType)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                return mediaRepository.GetAllMediasOfMediaType(mediaType);
            });
        }

        public IEnumerable<Media> GetAllMediasOfFileType(FileType fileType)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                return mediaRepository.GetAllMediasOfFileType(fileType);
            });
        }

        /// <summary>
        /// A transaction is required because an update first reads the stored row and then writes,
        /// and both should see the same data.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public Media UpdateMedia(Media media)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                Media updatedMedia = null;

                // A MediaId of 0 marks a record not yet stored, so it is added; any other id is
                // treated as an update of an existing row.
                if (media.MediaId == 0)
                {
                    updatedMedia = mediaRepository.Add(media);
                }
                else
                {
                    var previousMedia = mediaRepository.Get(media.MediaId);
                    // The creation time is copied from the stored row, so whatever CreatedDateTime
                    // the caller sends is ignored on update.
                    media.CreatedDateTime = previousMedia.CreatedDateTime;
                    updatedMedia = mediaRepository.Update(media);
                }

                return updatedMedia;
            });
        }

        public void DeleteMedia(int mediaId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                mediaRepository.Delete(mediaId);
            });
        }

        public void DeleteMedias(IEnumerable<int> mediaIds)
        {
            // Unlike UpdateMedia this operation has no transaction attribute, so the deletes in
            // the loop are not grouped into one transaction by this method.
            ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _DataRepositoryFactory.GetRepository<IMediaRepository>();
                foreach (int mediaId in mediaIds)
                {
                    mediaRepository.Delete(mediaId);
                }
            });
        }
    }
}
