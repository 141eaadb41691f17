/*
 * Supplies the location-specific queries for a shared, container-exported repository whose generic
 * base drives add, update, fetch and removal. Each override receives a context from the caller and
 * reads the Locations set, with the DeleteFlag column splitting live rows from removed ones. The
 * explicit interface members only forward to the inherited operations. GetByExternalId is the one
 * member that opens and disposes its own context.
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
	[Export(typeof(ILocationRepository))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class LocationRepository : RemovableDataRepositoryEventBase<Location, CommonModelContext>, ILocationRepository
	{
		protected override Location AddEntity(CommonModelContext entityContext, Location entity)
		{
			return entityContext.Locations.Add(entity);
		}

		/// <summary>
		/// Returns a deferred query, so it runs only when enumerated and needs entityContext still
		/// open at that point.
		/// </summary>
		protected override IEnumerable<Location> GetEntities(CommonModelContext entityContext)
		{
			return entityContext.Locations.Where(e => e.DeleteFlag == false);
		}

		protected override async Task<IEnumerable<Location>> GetEntitiesAsync(CommonModelContext entityContext)
		{
			// Like GetEntities, this keeps only rows whose DeleteFlag is false, and
			// materializes the whole list.
			return await entityContext.Locations.Where(e => e.DeleteFlag == false).ToListAsync();
		}

		/// <summary>
		/// Looks up the stored row with the same LocationId rather than attaching the passed
		/// entity, and yields null when no row matches.
		/// </summary>
		protected override Location UpdateEntity(CommonModelContext entityContext, Location entity)
		{
			var query = entityContext.Locations.Where(e => e.LocationId == entity.LocationId);

			return query.FirstOrDefault();
		}

		protected override Location GetEntity(CommonModelContext entityContext, int id)
		{
			return entityContext.Locations.Where(e => e.LocationId == id).FirstOrDefault();
		}

		/// <summary>
		/// The inverse of GetEntities: only rows flagged as deleted.
		/// </summary>
		protected override IEnumerable<Location> GetRemovedEntities(CommonModelContext entityContext)
		{
			return entityContext.Locations.Where(e => e.DeleteFlag == true);
		}

		#region IRemovableDataRepository<Location> Members

		Location IRemovableDataRepository<Location>.Add(Location entity)
		{
			return base.Add(entity);
		}

		void IRemovableDataRepository<Location>.Remove(Location entity)
		{
			// Unqualified calls resolve to the inherited members, not back to these explicit
			// implementations, so there is no recursion.
			Remove(entity);
		}

		void IRemovableDataRepository<Location>.Remove(int id)
		{
			Remove(id);
		}

		void IRemovableDataRepository<Location>.RemoveMany(IEnumerable<int> ids)
		{
			RemoveMany(ids);
		}

		void IRemovableDataRepository<Location>.Delete(Location entity)
		{
			base.Delete(entity);
		}

		void IRemovableDataRepository<Location>.Delete(int id)
		{
			base.Delete(id);
		}

		Location IRemovableDataRepository<Location>.Update(Location entity)
		{
			return base.Update(entity);
		}

		#endregion

		public Location GetByExternalId(string externalId)
		{
			Location location = null;
			// The context is disposed before returning, but FirstOrDefault has already loaded the
			// row; null comes back when no ExternalId matches.
			using (CommonModelContext entityContext = new CommonModelContext())
			{
				var query = entityContext.Locations.Where(x => x.ExternalId == externalId);
				location = query.FirstOrDefault();
			}
			return location ?? null;
		}
	}
}
