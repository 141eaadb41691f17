/*
 * Stores and loads access profiles through CommonModelContext, and hides soft-deleted rows by
 * filtering on DeleteFlag. The protected overrides receive a context from the repository base
 * class. The public lookups create and dispose their own context, except UpdateGraph, which works
 * on the caller's context. The privilege queries eager-load door, door group and time schedule
 * data, so the returned profiles carry those relations after the context is gone.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Utils;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    [Export(typeof(IAccessProfileRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AccessProfileRepository : RemovableDataRepositoryEventBase<AccessProfile, CommonModelContext>, IAccessProfileRepository
    {
        protected override AccessProfile AddEntity(CommonModelContext entityContext, AccessProfile entity)
        {
            return entityContext.AccessProfiles.Add(entity);
        }

        protected override IEnumerable<AccessProfile> GetEntities(CommonModelContext entityContext)
        {
            // Rows with DeleteFlag set are excluded here and returned only by GetRemovedEntities.
            return entityContext.AccessProfiles.Where(e => e.DeleteFlag == false);
        }

        protected override IEnumerable<AccessProfile> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.AccessProfiles.Where(e => e.DeleteFlag == true);
        }

        protected override async Task<IEnumerable<AccessProfile>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.AccessProfiles.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        protected override AccessProfile GetEntity(CommonModelContext entityContext, int id)
        {
            // Does not check DeleteFlag, so a soft-deleted profile is still found by id; returns
            // null when no row matches.
            return entityContext.AccessProfiles.Where(e => e.AccessProfileId == id).FirstOrDefault();
        }

        public AccessProfile GetAccessProfileByExternalId(string externalId)
        {
            AccessProfile result = null;
            using (CommonModelContext context = new CommonModelContext())
            {
                // Matches on ExternalId regardless of DeleteFlag, so a removed profile can be
                // returned.
                var query = context.AccessProfiles.Where(x => x.ExternalId == externalId);
                result = query.FirstOrDefault();
            }

            return result ?? null;
        }

        public AccessProfile UpdateGraph(AccessProfile entity, AccessProfile original, CommonModelContext entityContext)
        {
            // Rejects a missing original because it is both the mapping target and the return
            // value.
            if (original == null)
            {
                throw new ArgumentNullException();
            }

            SimpleMapper.PropertyMap(entity, original);

            // The save runs on the caller's entityContext, so it persists changes only when
            // original is tracked by that context.
            entityContext.SaveChanges();
            return original;
        }


        protected override AccessProfile UpdateEntity(CommonModelContext entityContext, AccessProfile entity)
        {
            // Returns the row loaded from entityContext by the entity's id, not the passed
            // instance.
            var query = entityContext.AccessProfiles.Where(e => e.AccessProfileId == entity.AccessProfileId);
            return query.FirstOrDefault();
        }


        public IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges(Guid[] organizationGuidFilter = null)
        {
            using (CommonModelContext context = new CommonModelContext())
            {
                IQueryable<AccessProfile> query;
                query = context.AccessProfiles
                    .Include(x => x.DoorGroupPrivileges.Select(d => d.DoorGroup)) // get related records
                    .Include(x => x.DoorGroupPrivileges.Select(t => t.TimeSchedule)) // get related records
                    .Include(x => x.DoorsPrivileges.Select(d => d.Door)) // get related records
                    .Include(x => x.DoorsPrivileges.Select(t => t.TimeSchedule)) // get related records
                    .Where(e => e.DeleteFlag == false);

                // Materializes before filtering, so the organization test runs in memory on the
                // loaded profiles.
                List<AccessProfile> accessProfiles = query.ToList();
                if (organizationGuidFilter != null)
                    accessProfiles = accessProfiles.Where(ap => (ap.ShareWithChildrenOrgs || organizationGuidFilter.Contains(ap.OrganizationGuid))).ToList();
                return accessProfiles;
            }
        }


        public AccessProfile GetAccessProfileWithPrivileges(int accessProfileId)
        {
            using (CommonModelContext context = new CommonModelContext())
            {
                IQueryable<AccessProfile> query;
                query = context.AccessProfiles
                    .Include(x => x.DoorGroupPrivileges.Select(d => d.DoorGroup)) // get related records
                    .Include(x => x.DoorGroupPrivileges.Select(t => t.TimeSchedule)) // get related records
                    .Include(x => x.DoorsPrivileges.Select(d => d.Door)) // get related records
                    .Include(x => x.DoorsPrivileges.Select(t => t.TimeSchedule)) // get related records
                    .Where(e => e.AccessProfileId == accessProfileId);

                return query.FirstOrDefault();

            }
        }

    }
}
