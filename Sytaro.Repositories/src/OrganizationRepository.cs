/*
 * Supplies organization queries for a shared, container-exported repository built on the same
 * generic base, with DeleteFlag separating live rows from removed ones. Base overrides work on a
 * caller-supplied context, while the public lookups open and dispose their own. The key/value
 * overloads funnel into one query that filters, sorts and projects each organization to its Guid
 * and name. That query materializes its list so the results survive the context's disposal.
 * Explicit interface members forward to the inherited operations.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.ComponentModel.Composition;
using Sytaro.Core.Contracts;
using System.ServiceModel;

namespace Sytaro.Repositories
{
	[Export(typeof(IOrganizationRepository))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class OrganizationRepository : RemovableDataRepositoryEventBase<Organization, CommonModelContext>, IOrganizationRepository
	{
		protected override Organization AddEntity(CommonModelContext entityContext, Organization entity)
		{
			return entityContext.Organizations.Add(entity);
		}

		/// <summary>
		/// Fetches the stored row with the same OrganizationId instead of using the passed
		/// instance, and yields null when none matches.
		/// </summary>
		protected override Organization UpdateEntity(CommonModelContext entityContext, Organization entity)
		{
			IQueryable<Organization> query = entityContext.Organizations.Where(e => e.OrganizationId == entity.OrganizationId);

			return (query.FirstOrDefault());
		}

		protected override Organization GetEntity(CommonModelContext entityContext, int id)
		{
			return entityContext.Organizations.Where(e => e.OrganizationId == id).FirstOrDefault();
		}

		protected override IEnumerable<Organization> GetEntities(CommonModelContext entityContext)
		{
			return entityContext.Organizations.Where(e => e.DeleteFlag == false);
		}

		/// <summary>
		/// Unlike GetEntities, this applies no DeleteFlag filter, so rows marked deleted are
		/// included.
		/// </summary>
		protected override async Task<IEnumerable<Organization>> GetEntitiesAsync(CommonModelContext entityContext)
		{
			return await entityContext.Organizations.Select(e => e).ToListAsync();
		}

		protected override IEnumerable<Organization> GetRemovedEntities(CommonModelContext entityContext)
		{
			return entityContext.Organizations.Where(e => e.DeleteFlag == true);
		}

		public IEnumerable<SimpleGuidKeyValuePair> GetAsKeyValuePair()
		{
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				return GetAsKeyValuePair(entityContext);
			}
		}

		public IEnumerable<SimpleGuidKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext)
		{
			// The default filter keeps only rows not marked deleted.
			return GetAsKeyValuePair(entityContext, x => x.DeleteFlag == false);
		}

		public IEnumerable<SimpleGuidKeyValuePair> GetAsKeyValuePair(Expression<Func<Organization, bool>> Filter)
		{
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				return GetAsKeyValuePair(entityContext, Filter);
			}
		}

		public IEnumerable<SimpleGuidKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext, Expression<Func<Organization, bool>> Filter)
		{
			var query = entityContext.Set<Organization>();

			// OrderBy on IsMaster puts false before true, so the master sorts last: live
			// organizations Beta (master), Gamma and Alpha come out as Alpha, Gamma, Beta. ToList
			// runs the query immediately, which the context-opening overloads rely on because they
			// dispose the context on return.
			return query.Where(Filter).OrderBy(d => d.IsMaster).ThenBy(d => d.Name).Select(d => new SimpleGuidKeyValuePair() { Key = d.OrganizationGuid, Value = d.Name }).ToList();
		}

		public Organization GetMasterOrganization()
		{
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				// With no ordering, which row is returned is not fixed if several rows have
				// IsMaster set; null when none do.
				var query = entityContext.Organizations.Where(e => e.IsMaster == true);

				return (query.FirstOrDefault());
			}
		}

		public Organization GetOrganizationByGuid(Guid organizationGuid)
		{
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				var query = entityContext.Organizations.Where(e => e.OrganizationGuid == organizationGuid);

				return query.FirstOrDefault();
			}
		}

		public int GetOrganizationCount()
		{
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				// Counts every row, including those flagged as deleted.
				var query = entityContext.Organizations;
				return query.Count();
			}
		}

		#region IRemovableDataRepository<Organization> Members

		Organization IRemovableDataRepository<Organization>.Add(Organization entity)
		{
			return base.Add(entity);
		}

		void IRemovableDataRepository<Organization>.Remove(Organization entity)
		{
			Remove(entity);
		}

		void IRemovableDataRepository<Organization>.Remove(int id)
		{
			// Unqualified calls bind to the inherited members rather than recursing into these
			// explicit implementations.
			Remove(id);
		}

		void IRemovableDataRepository<Organization>.RemoveMany(IEnumerable<int> ids)
		{
			RemoveMany(ids);
		}

		void IRemovableDataRepository<Organization>.Delete(Organization entity)
		{
			base.Delete(entity);
		}

		void IRemovableDataRepository<Organization>.Delete(int id)
		{
			base.Delete(id);
		}

		Organization IRemovableDataRepository<Organization>.Update(Organization entity)
		{
			return base.Update(entity);
		}

		#endregion

		public Organization GetByExternalId(string externalId)
		{
			Organization organization = null;
			// Returns null when no ExternalId matches; the row is loaded before the context is
			// disposed.
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				var query = entityContext.Organizations.Where(x => x.ExternalId == externalId);
				organization = query.FirstOrDefault();
			}
			return organization ?? null;
		}
	}
}
