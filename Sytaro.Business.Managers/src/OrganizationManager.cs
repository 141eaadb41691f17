/*
 * Creates, updates, removes and reads organizations as a WCF service that MEF exports as
 * IOrganizationService, and manages which operators are assigned to which organizations.
 * Organization writes and lookups go through repositories from the imported removable repository
 * factory. Operator assignments are read straight from a SytaroIdentityDbContext, and the
 * OperatorOrganization records found there are turned into Organization objects, with descendants
 * added where the method asks for them. Permissions are checked inline with
 * ClaimPermission.CheckAccess or declared with ClaimPermission attributes. Apart from the
 * MEF-imported dependencies, each call keeps its state in locals.
 */
using LandeVex;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Helpers;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using System;
using System.Collections.Generic;
using Sytaro.Security.Identity;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using Sytaro.Business.Entities;
using System.Data.Entity;
using Microsoft.AspNet.Identity;
using System.Windows.Forms;
using System.Security.Principal;
using NodaTime;
using Sytaro.Communication.Logging;
using Sytaro.Security.Identity.Interfaces;
using Organization = Sytaro.Business.Entities.Organization;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run several calls on one instance at once, so methods must
    /// not keep per-call data in fields.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IOrganizationService))]
    [System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class OrganizationManager : ManagerBase, IOrganizationService, ILoggable
    {
        /// <summary>
        /// MEF sets imported fields after the constructor has run, so none of these dependencies
        /// can be used from the constructor.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory;
        [System.ComponentModel.Composition.Import]
        private IDataRepositoryFactory _dataRepositoryFactory;
        // Injected object to interact with OperatorUsers in the back end.
        [System.ComponentModel.Composition.Import]
        private OperatorUserStore _operatorUserStore;

        [System.ComponentModel.Composition.Import]
        private IOperatorService _operatorManager;

        /// <summary>
        /// OrganizationManager ctor
        /// </summary>
        public OrganizationManager() { Console.WriteLine("OrganizationManager "); }

        #region Add Update and Remove operators 

        /// <summary>
        /// TransactionScopeRequired makes WCF run the call inside a transaction scope, so the
        /// organization write and the operator-organization write in either branch share one
        /// transaction.
        /// </summary>
        [System.ServiceModel.OperationBehavior(TransactionScopeRequired = true)]
        public Organization UpdateOrganization(Organization organization)
        {
            // Creates the organization when OrganizationId is 0 and updates it otherwise; both
            // paths return the entity from the organization repository, not the
            // operator-organization result.
            return ExecuteFaultHandledOperation(() =>
            {
                
                // A null argument fails with a NotFoundException fault before any repository is
                // touched.
                if (organization == null)
                {
                    var ex = new NotFoundException(String.Format("No Organizations Found. Global org is missing!"));
                    throw new System.ServiceModel.FaultException<NotFoundException>(ex, ex.Message);
                }

                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var repository = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();
                Organization entity = null;
                OperatorOrganization operatorOrganization = null;

                // A blank or missing ExternalId is replaced by a new GUID string, so the lookup
                // below always has a key.
                if (string.IsNullOrWhiteSpace(organization.ExternalId)) organization.ExternalId = Guid.NewGuid().ToString();

                var existorg =orgRepository.GetByExternalId(organization.ExternalId);

                // The comparison uses the incoming OrganizationGuid, which on create is read
                // before it is replaced further down. When another organization already holds this
                // ExternalId, the id gets "_" plus the result of HexGenerator.GenerateRandomHex(6)
                // appended; an update that finds its own record keeps the id unchanged.
                if (existorg != null && existorg.OrganizationGuid != organization.OrganizationGuid)  organization.ExternalId = organization.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                if (organization.OrganizationId == 0)
                {
                    // The cap on organizations comes from the server license; an absent, invalid
                    // or feature-less license leaves the cap at one.
                    var licMger = ObjectBase.Container.GetExportedValue<ILicenseService>();
                    //default to one for starter
                    var licenseValidation = licMger.GetServerLicense();
                    var maxOrg = 1;
                    if (licenseValidation!=null && licenseValidation.LicensedFeatures != null && licenseValidation.IsValid)  {
                        var orgFeature = licenseValidation.LicensedFeatures.Where(x => x.Key == "OrganizationModule").FirstOrDefault();
                        // TryParse writes 0 into maxOrg when parsing fails, so the cap is reset to
                        // 1 explicitly. Example: a feature value of "5" with 4 existing
                        // organizations allows the create, while 5 existing ones reject it.
                        if (orgFeature == null || !Int32.TryParse(orgFeature.Value, out maxOrg)) { maxOrg = 1; }
                    }

                    var orgCount = orgRepository.GetOrganizationCount();
                    // The strict less-than means the count must be below the cap. With the default
                    // cap of 1, a create only succeeds while the repository reports no
                    // organizations.
                    if (orgCount < maxOrg) {
                        var master = orgRepository.GetMasterOrganization();
                        // New organizations always hang directly under the master organization,
                        // whatever ParentId the caller supplied, and get a fresh GUID. A Level of
                        // 0 becomes 1.
                        organization.ParentId = master.EntityId;
                        organization.OrganizationGuid = System.Guid.NewGuid();
                        if(organization.Level==0) organization.Level = 1;
                        // Create permission is checked against the master organization's GUID, and
                        // before anything is added, so a denied check writes nothing. The
                        // passed-in object has already been changed by then.
                        ClaimPermission.CheckAccess("organizations", "create", SytaroConstants.MasterOrganizationGuid);
                        entity = orgRepository.Add(organization);
                        operatorOrganization = repository.Add(entity);
                    }
                    else {
                        // The log entry records both the current count and the cap before the
                        // plain Exception is thrown.
                        this.Log(new LogEntry(LoggingEventType.Error, $"An attempt to create a new organization failed because you have reached the maximum allowed by your license: Org Count {orgCount} | License Max {maxOrg}  " ));
                        throw new Exception("Exceeded maximum licensed organizations");
                    }
                }
                else
                {

                    // Update permission is checked against the organization's own GUID before the
                    // master is read or anything is written.
                    ClaimPermission.CheckAccess("organizations", "update", organization.OrganizationGuid);
                    var master = orgRepository.GetMasterOrganization();
                    // Only a non-master organization without a parent is attached to the master,
                    // with Level 0 raised to 1. The master itself keeps a null parent, and an
                    // existing ParentId is left alone.
                    if (!organization.ParentId.HasValue && organization.ItemGuid != master.ItemGuid)
                    {
                        organization.ParentId = master.EntityId;
                        if (organization.Level == 0) organization.Level = 1;
                    }
                    entity = orgRepository.Update(organization);
                    // The same Organization object is passed to the operator-organization
                    // repository so the operator-side copy follows the update.
                    operatorOrganization = repository.Update(organization);
                }
                return entity;
            });
        }

        /// <summary>
        /// Checks delete permission for the GUID, looks the organization up and passes it to the
        /// repository's Remove method.
        /// </summary>
        public void RemoveOrganization(Guid organizationGuid)
        {
            ExecuteFaultHandledOperation(() =>
            {

                ClaimPermission.CheckAccess("organizations", "delete", organizationGuid);
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var entity = orgRepository.GetOrganizationByGuid(organizationGuid);
                orgRepository.Remove(entity);
            });
        }

        /// <summary>
        /// Same steps as RemoveOrganization, but the entity goes to the repository's Delete method
        /// instead of Remove.
        /// </summary>
        private void DeleteOrganization(Guid organizationGuid)
        {
            ExecuteFaultHandledOperation(() =>
            {
                ClaimPermission.CheckAccess("organizations", "delete", organizationGuid);
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var entity = orgRepository.GetOrganizationByGuid(organizationGuid);
                orgRepository.Delete(entity);
            });
        }

        public void RemoveOrganization(Guid organizationGuid, bool fullDelete)
        {

            ExecuteFaultHandledOperation(() =>
            {

                // fullDelete picks between the repository's Delete path and its Remove path; both
                // check the "organizations"/"delete" permission first.
                if (fullDelete)
                {
                    DeleteOrganization(organizationGuid);
                }
                else
                {

                    RemoveOrganization(organizationGuid);

                }
            });
        }
        #endregion

        #region Discover and Load operators
        /// <summary>
        /// Same lookup and same not-found fault as GetOrganizationByGuid.
        /// </summary>
        public Organization GetOrganization(Guid organizationGuid)
        {
            return GetOrganizationByGuid(organizationGuid);
        }

        public Organization GetOrganizationByGuid(Guid organizationGuid)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var entity = orgRepository.GetOrganizationByGuid(organizationGuid);
                // A missing organization becomes a NotFoundException fault carrying the requested
                // GUID in its message.
                if (entity == null)
                {
                    var ex = new NotFoundException(String.Format("Organization with ID of {0} was not found", organizationGuid));
                    throw new System.ServiceModel.FaultException<NotFoundException>(ex, ex.Message);
                }
                return entity;
            });
        }

        public IEnumerable<SimpleGuidKeyValuePair> GetOrganizationsAsKeyValuePair()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                return orgRepository.GetAsKeyValuePair();

            });
        }
        /// <summary>
        /// Unlike UpdateOrganization, which reads the master straight from the repository, this
        /// method turns a missing master into a NotFoundException fault.
        /// </summary>
        public Organization GetMasterOrganization()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var entity = orgRepository.GetMasterOrganization();
                if (entity == null)
                {
                    var ex = new NotFoundException(String.Format("Master Organization was not found"));
                    throw new System.ServiceModel.FaultException<NotFoundException>(ex, ex.Message);
                }

                return entity;
            });
        }
        
        /// <summary>
        /// Builds a GUID-to-name map without ExecuteFaultHandledOperation. Any exception is logged
        /// and an empty dictionary returned instead, including the ArgumentException ToDictionary
        /// throws when two organizations share a GUID.
        /// </summary>
        public Dictionary<Guid,string> GetOrgNameCache(){

            try
            {
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var orgs = orgRepository.Get();
                return orgs.ToDictionary(org => org.OrganizationGuid, org => org.Name);
            }
            catch (Exception e)
            {
                this.Log((new LogEntry(LoggingEventType.Error, "Error getting organization names", e)));
            }
            return new Dictionary<Guid, string>();
        }
        public IEnumerable<Organization> GetOrganizations()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var orgRepository = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();
                var entities = orgRepository.Get();
                // Only a null result faults; an empty sequence is returned as it is.
                if (entities == null)
                {
                    var ex = new NotFoundException(String.Format("No Organizations Found. Global org is missing!"));
                    throw new System.ServiceModel.FaultException<NotFoundException>(ex, ex.Message);
                }
                
                return entities;
            });
        }

        /// <summary>
        /// Returns only the GUIDs of organizations the operator is directly assigned to; no
        /// descendants are added.
        /// </summary>
        public List<Guid> GetAssignedOrganizationGuids(int operatorId) {
            using (var context = new SytaroIdentityDbContext())
            {
                var assignedOrgs = context.OrganizationOperatorUsers.Include(c => c.OperatorOrganization).Where(c => c.OperatorUserId == operatorId).Select(c => c.OperatorOrganization.OperatorOrganizationGuid);
                return assignedOrgs.ToList();
            } 
        }
        public IEnumerable<Organization> GetCurrentOperatorsAssignedOrganizations() {
            // The operator id comes from the current thread's claims identity through
            // PreferredUserId, so this needs an authenticated caller.
            int operatorUserId = System.Security.Claims.ClaimsPrincipal.Current.Identity.PreferredUserId();
            return GetAssignedOrganizations(operatorUserId);
        }
        public IEnumerable<Organization> GetAssignedOrganizations(int operatorUserId)
        {
            List<OperatorOrganization> decententsOrganizations = new List<OperatorOrganization>();
            IQueryable<OperatorOrganization> orgs;
            using (var context = new SytaroIdentityDbContext())
            {
                // Directly assigned organizations are loaded into a list before the loop, and each
                // is added ahead of its descendants.
                orgs = context.OrganizationOperatorUsers.Include(c => c.OperatorOrganization).Where(c => c.OperatorUserId == operatorUserId).Select(c => c.OperatorOrganization);
                foreach (var org in orgs.ToList())
                {
                    decententsOrganizations.Add(org);
                    // Nothing removes repeats, so if an operator is assigned both a parent and one
                    // of its children, that child appears once for each path it is reached by.
                    GetOrganizationsDecendants(context, org, ref decententsOrganizations);
                }
               
            }

            // The Select runs lazily after the context is disposed. It only reads entities already
            // held in the list, so no further queries are made.
            return decententsOrganizations.Select(x => OperatorOrganizationConverter(x));
        }

        /// <summary>
        /// Unlike GetAssignedOrganizations, this returns just the direct assignments, converted,
        /// with no descendants.
        /// </summary>
        public IEnumerable<Organization> GetDirectAssignedOrganizations(int operatorUserId)
        {
            List<Organization> assignedOrganizations = new List<Organization>();
            using (var context = new SytaroIdentityDbContext())
            {
                var orgs = context.OrganizationOperatorUsers.Where(c => c.OperatorUserId == operatorUserId).Select(c => c.OperatorOrganization).ToList();
                foreach (var org in orgs)
                {
                    assignedOrganizations.Add(OperatorOrganizationConverter(org));
                }
                    
                return assignedOrganizations;
            }

        }
        /// <summary>
        /// The "operators"/"create" permission is demanded through the attribute rather than by an
        /// inline CheckAccess call. The assignment itself is written by the operator user store.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "create")]
        public GenericResult AddToOrganization(int operatorUserId, Guid organizationGuid)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();
                _operatorUserStore.CreateOrganizationOperatorUser(operatorUserId, organizationGuid);
                return new GenericResult(true);

            });
        }
        /// <summary>
        /// Unassigning demands the same "operators"/"create" permission as assigning.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "create")]
        public GenericResult RemoveFromOrganization(int operatorUserId, Guid organizationGuid)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();
                _operatorUserStore.RemoveOrganizationAssignment(operatorUserId, organizationGuid);
                return new GenericResult(true);

            });
        }
        /// <summary>
        /// Depth-first, pre-order walk over children found by ParentId == OperatorOrganizationId.
        /// Example: A has children B and C and B has child D, so starting from A the list grows by
        /// B, D, C. Each level runs a count query and then a list query against the context.
        /// </summary>
        private void GetOrganizationsDecendants(SytaroIdentityDbContext context, OperatorOrganization parentOrg, ref List<OperatorOrganization> decententsOrganizations)
        {
            IQueryable<OperatorOrganization> orgs = context.OperatorOrganizations.Where(x => x.ParentId == parentOrg.OperatorOrganizationId);
            if(orgs.Count()==0) return;
            foreach (var org in orgs.ToList())
            {
                decententsOrganizations.Add(org);
                GetOrganizationsDecendants(context, org, ref decententsOrganizations);
            }
            
        }
        /// <summary>
        /// The result always has OrganizationId 0, and UpdateOrganization treats 0 as a create, so
        /// passing one of these objects to it would take the create path. ParentId is copied from
        /// the operator record as it is.
        /// </summary>
        private Organization OperatorOrganizationConverter(OperatorOrganization org) {
            var proxOrg = new Organization
            {
                OrganizationId = 0,
                OrganizationGuid = org.OperatorOrganizationGuid,
                Name = org.Name,
                IsMaster = org.IsMaster,
                Level = org.Level,
                ParentId = org.ParentId,
                DeleteFlag = org.DeleteFlag,
                CreatedDateTime = org.CreatedDateTime,
                ModifiedDateTime = org.ModifiedDateTime,
            };
            return proxOrg;
        }
        private OperatorOrganization OrganizationConverter(Organization org)
        {
            var proxOrg = new OperatorOrganization
            {
                OperatorOrganizationId = org.OrganizationId,
                OperatorOrganizationGuid = org.OrganizationGuid,
                Name = org.Name,
                IsMaster = org.IsMaster,
                Level = org.Level,
                ParentId = org.ParentId,
                DeleteFlag = org.DeleteFlag,
                CreatedDateTime = org.CreatedDateTime,
                ModifiedDateTime = org.ModifiedDateTime,
            };
            return proxOrg;
        }

        #endregion
    }
}
