/*
 * Saves, removes and reads organization credential user records through a repository taken from
 * the removable repository factory, and checks "users" claim permissions against the record's
 * organization Guid before each write. A save gives a record with no organization Guid the master
 * organization. It then adds the record when its id is 0 and updates it otherwise. Removal takes
 * one of two repository paths, Remove or Delete, chosen by a flag. Every public operation runs its
 * work inside ExecuteFaultHandledOperation.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Sytaro.Communication.Logging;

namespace Sytaro.Business.Managers
{
    [Export]
    public class OrganizationCredentialUserManager : ManagerBase, ILoggable
    {
        #region Private Fields

        [Import] private IRemovableDataRepositoryFactory _removableRepositoryFactory;
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        /// <summary>
        /// The organization service is used only to look up the master organization during saves.
        /// </summary>
        [Import] Sytaro.Business.Contracts.ServiceContracts.IOrganizationService _organizationManager;

        #endregion

        #region Constructor

        public OrganizationCredentialUserManager()
        {
        }
        #endregion
        /// <summary>
        /// Runs the add or update inside a transaction scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public OrganizationCredentialUser UpdateOrganizationCredentialUser(OrganizationCredentialUser organizationCredentialUser)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // The master organization is fetched on every save, even when the incoming record
                // already carries an organization Guid.
                Organization organization = _organizationManager.GetMasterOrganization();
                // new Guid() equals Guid.Empty, so an unset Guid places the record under the
                // master organization. Both the id and the Guid are overwritten, which keeps the
                // pair consistent. The permission check below then uses the master organization's
                // Guid.
                if (organizationCredentialUser.OrganizationGuid == new Guid()) 
                {
                    organizationCredentialUser.OrganizationId = organization.OrganizationId;
                    organizationCredentialUser.OrganizationGuid = organization.OrganizationGuid;

                }
                IOrganizationCredentialUserRepository organizationCredentialUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationCredentialUserRepository>();
                OrganizationCredentialUser returnOrganizationCredentialUser= null;
                // An id of 0 marks a new record and needs "create" permission; any other id needs
                // "update". Each check runs before its repository call, so a denied check stops
                // the write.
                if (organizationCredentialUser.OrganizationCredentialUserId == 0)
                {
                    ClaimPermission.CheckAccess("users", "create", new Guid[] { organizationCredentialUser.OrganizationGuid });
                    returnOrganizationCredentialUser = organizationCredentialUserRepository.Add(organizationCredentialUser);
                
                }
                else
                {
                    ClaimPermission.CheckAccess("users", "update", new Guid[] { organizationCredentialUser.OrganizationGuid });
                     returnOrganizationCredentialUser = organizationCredentialUserRepository.Update(organizationCredentialUser);
                 }
                return returnOrganizationCredentialUser;
            });

        }
        public void RemoveOrganizationCredentialUser(int organizationCredentialUserId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                IOrganizationCredentialUserRepository organizationCredentialUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationCredentialUserRepository>();
                OrganizationCredentialUser storedOrganizationCredentialUser = organizationCredentialUserRepository.Get(organizationCredentialUserId);
                // If no stored record exists, no permission check is made and Remove still runs
                // with the given id.
                if (storedOrganizationCredentialUser != null)
                    ClaimPermission.CheckAccess("users", "delete", new Guid[] { storedOrganizationCredentialUser.OrganizationGuid });
                organizationCredentialUserRepository.Remove(organizationCredentialUserId);
            }); 
        }
        private void DeleteOrganizationCredentialUser(int organizationCredentialUserId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                IOrganizationCredentialUserRepository organizationCredentialUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationCredentialUserRepository>();
                OrganizationCredentialUser storedOrganizationCredentialUser = organizationCredentialUserRepository.Get(organizationCredentialUserId);
                // Same lookup and check as the Remove path, but the record is passed to the
                // repository's Delete instead.
                if (storedOrganizationCredentialUser != null)
                    ClaimPermission.CheckAccess("users", "delete", new Guid[] { storedOrganizationCredentialUser.OrganizationGuid });
                organizationCredentialUserRepository.Delete(organizationCredentialUserId);
            }); 
        }
        /// <summary>
        /// true takes the private Delete path and false the Remove path. The chosen method wraps
        /// its work in ExecuteFaultHandledOperation again, inside this call's own wrapper.
        /// </summary>
        public void RemoveOrganizationCredentialUser(int organizationCredentialUserId, bool fullDelete)
        {
            ExecuteFaultHandledOperation(() =>
            {
                if (fullDelete)
                {
                    DeleteOrganizationCredentialUser(organizationCredentialUserId);
                }
                else
                {
                    RemoveOrganizationCredentialUser(organizationCredentialUserId);
                }
            });
        }

        /// <summary>
        /// Returns whatever GetByUserId yields for the user and organization pair, with no
        /// permission check.
        /// </summary>
        public OrganizationCredentialUser GetOrganizationCredentialUser(int userId, int organizationId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IOrganizationCredentialUserRepository organizationCredentialUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationCredentialUserRepository>();
                return organizationCredentialUserRepository.GetByUserId(userId, organizationId);
            });
        }

    }
}
