/*
 * Provides recipient data access for the removable repository base, mapping its add, list, lookup
 * and update steps onto the Recipients set of a passed-in context. A recipient counts as removed
 * when its DeleteFlag is true. GetRecipients opens its own context and returns a materialized list
 * for one notification. The class is exported as a single shared instance.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories.Repositories
{
    [Export(typeof(IRecipientRepository))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class RecipientRepository : RemovableDataRepositoryEventBase<Recipient, CommonModelContext>,
        IRecipientRepository
    {
        protected override Recipient AddEntity(CommonModelContext entityContext, Recipient entity)
        {
            return entityContext.Recipients.Add(entity);
        }

        protected override IEnumerable<Recipient> GetEntities(CommonModelContext entityContext)
        {
            // This is a deferred query that executes on enumeration, which must happen while the
            // passed context is still open.
            return (from e in entityContext.Recipients
                    where (e.DeleteFlag == false)
                    select e);
        }
        protected override IEnumerable<Recipient> GetRemovedEntities(CommonModelContext entityContext)
        {
            return (from e in entityContext.Recipients
                    where (e.DeleteFlag == true)
                    select e);
        }

        protected override async Task<IEnumerable<Recipient>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await (from e in entityContext.Recipients
                          where (e.DeleteFlag == false)
                          select e).ToListAsync();
        }

        protected override Recipient GetEntity(CommonModelContext entityContext, int id)
        {
            // Matches on RecipientId alone, so removed recipients are returned too; the result is
            // null if none matches.
            return (from e in entityContext.Recipients
                    where (e.RecipientId == id)
                    select e).FirstOrDefault();
        }


        protected override Recipient UpdateEntity(CommonModelContext entityContext, Recipient entity)
        {
            // Only the RecipientId of the argument is used; the stored row or null comes back.
            var query = from e in entityContext.Recipients
                        where e.RecipientId == entity.RecipientId
                        select e;

            return query.FirstOrDefault();
        }




        public IEnumerable<Recipient> GetRecipients(int notificationId)
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                // Keeps recipients of the given notification that are active and whose linked user
                // is also active, so a live recipient of a deleted user is dropped. User and
                // DeliverySchedule are loaded eagerly because the context is disposed when the
                // method returns.
                return ctx.Recipients
                        .Include(r => r.User)
                        .Include(r => r.DeliverySchedule)
                        .Where(r => r.NotificationId == notificationId
                        && r.DeleteFlag == false
                        && r.User.DeleteFlag == false)
                        .ToList();
            }
        }

    }
}
