/*
 * Gives data access to the OperatorMPDs set of CommonModelContext. Overrides of the base
 * repository's hooks add, list and look up rows by integer id inside a context the caller passes
 * in. The lookups by ComCode and ExternalId open and dispose their own context on each call, so
 * the entities they return outlive the context that loaded them.
 */
namespace Sytaro.Repositories {
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using Sytaro.Business.Entities;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Data;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;

    /// <summary>
    /// The <see cref="OperatorMPD"/> repository class.
    /// </summary>
    [Export(typeof(IOperatorMPDRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OperatorMPDRepository : DataRepositoryBase<OperatorMPD, CommonModelContext>, IOperatorMPDRepository {

        /// <inheritdoc />
        protected override OperatorMPD AddEntity(CommonModelContext entityContext, OperatorMPD entity) {
            return entityContext.OperatorMPDs.Add(entity);
        }

        /// <inheritdoc />
        protected override IEnumerable<OperatorMPD> GetEntities(CommonModelContext entityContext) {
            // Returns a deferred query, not a list, so it runs only when enumerated and must be
            // enumerated while entityContext is still open.
            return entityContext.OperatorMPDs.Select(e => e);
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<OperatorMPD>> GetEntitiesAsync(CommonModelContext entityContext) {
            // ToListAsync materializes the rows, so the result stays usable after the context is
            // gone.
            return await entityContext.OperatorMPDs.Select(e => e).ToListAsync();
        }

        /// <inheritdoc />
        protected override OperatorMPD GetEntity(CommonModelContext entityContext, int id) {
            return entityContext.OperatorMPDs.Where(e => e.OperatorMPDId == id).FirstOrDefault();
        }

        /// <inheritdoc />
        protected override OperatorMPD UpdateEntity(CommonModelContext entityContext, OperatorMPD entity) {
            // Returns the stored row whose id matches entity's, or null if there is none; no
            // values from entity are applied here.
            var resultSet = entityContext.OperatorMPDs.Where(e => e.OperatorMPDId == entity.OperatorMPDId);
            return resultSet.FirstOrDefault();
        }

        /// <inheritdoc />
        protected OperatorMPD GetEntityByComCode(CommonModelContext entityContext, string comCode) {
            // When several rows share a ComCode, FirstOrDefault runs with no ordering, so which
            // row comes back is unspecified; no match yields null.
            var resultSet = entityContext.OperatorMPDs.Where(e => e.ComCode == comCode);
            return resultSet.FirstOrDefault();
        }

        /// <inheritdoc />
        public OperatorMPD GetByComCode(string comCode) {
            using(var context = new CommonModelContext()) {
                return this.GetEntityByComCode(context, comCode);
            }
        }

        /// <inheritdoc />
        public OperatorMPD GetByExternalId(string externalId) {
            OperatorMPD entity = null;
            using(var context = new CommonModelContext()) {
                var resultSet = from x in context.OperatorMPDs
                                where x.ExternalId == externalId
                                select x;
                entity = resultSet.FirstOrDefault();
            }
            return entity ?? null;
        }


    }
}
