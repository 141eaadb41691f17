/*
 * Reads and deletes mobile credential change rows. The base repository overrides work inside a
 * context the caller supplies, while each public method opens and disposes its own context and
 * materializes results before that context closes. Each delete method queues its removals and
 * saves them in one SaveChanges call. A concurrency error during that save goes only to the debug
 * output and is not rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories
{
	public class MobileCredentialChangeRepository : DataRepositoryBase<MobileCredentialChange, CommonModelContext>, IMobileCredentialChangeRepository
	{
		protected override MobileCredentialChange AddEntity(CommonModelContext entityContext, MobileCredentialChange entity)
		{
			return entityContext.MobileCredentialChanges.Add(entity);
		}

		protected override MobileCredentialChange UpdateEntity(CommonModelContext entityContext, MobileCredentialChange entity)
		{
			var entityQuery = from e in entityContext.MobileCredentialChanges where e.MobileCredentialChangeId == entity.MobileCredentialChangeId select e;

			return entityQuery.FirstOrDefault();
		}

		/// <summary>
		/// The query is returned unexecuted, so it must be enumerated while its context is still
		/// open, as DeleteAllChanges does inside its using block.
		/// </summary>
		protected override IEnumerable<MobileCredentialChange> GetEntities(CommonModelContext entityContext)
		{
			return from e in entityContext.MobileCredentialChanges select e;
		}

		protected override async Task<IEnumerable<MobileCredentialChange>> GetEntitiesAsync(CommonModelContext entityContext)
		{
			return await (from e in entityContext.MobileCredentialChanges select e).ToListAsync();
		}

		protected override MobileCredentialChange GetEntity(CommonModelContext entityContext, int id)
		{
			return (from e in entityContext.MobileCredentialChanges where e.MobileCredentialChangeId == id select e).FirstOrDefault();
		}

		public IEnumerable<MobileCredentialChange> GetChanges()
		{
			using (var ec = new CommonModelContext())
			{
				return ec.MobileCredentialChanges.ToList();
			}
		}
		/// <summary>
		/// A userId of 0 leaves the user filter off, so GetChanges(type) returns every change of
		/// that type, while GetChanges(type, 7) returns only user 7's changes of that type.
		/// </summary>
		public IEnumerable<MobileCredentialChange> GetChanges(MobileCredentialChangeType changeType, int userId = 0)
		{
			using (var ec = new CommonModelContext())
			{
				var entityQuery = ec.MobileCredentialChanges.Where(e => e.ChangeType == changeType);
				entityQuery = entityQuery.Where(x => x.ChangeType == changeType);
				if (userId != 0)
				{
					entityQuery = entityQuery.Where(x => x.UserId == userId);
				}

				return entityQuery.ToList();
			}
		}

		public void DeleteAllChanges()
		{
			using (var ec = new CommonModelContext())
			{
				var entityQuery = GetEntities(ec);

				// The removals and the identity reseed share one transaction, so the reseed is
				// committed only if the rows are deleted as well.
				using (var transaction = ec.Database.BeginTransaction())
				{
					foreach (var entity in entityQuery)
					{
						ec.MobileCredentialChanges.Remove(entity);
					}
					try
					{
						ec.SaveChanges();
						// DBCC CHECKIDENT is a SQL Server command; here it resets the identity
						// seed of the emptied table so that new rows start from low ids again.
						ec.Database.ExecuteSqlCommand("DBCC CHECKIDENT('MobileCredentialChanges', RESEED, 1)");
						transaction.Commit();
					}
					catch (DbUpdateConcurrencyException ex)
					{
						// On a concurrency error, both the deletes and the reseed are rolled back
						// and the error is swallowed; any other exception propagates, and the
						// transaction is disposed without a commit.
						Debug.WriteLine("Concurrency exception in DeleteAllChanges: " + ex.Message);
						transaction.Rollback();
					}
				}
			}
		}
		public void DeleteChange(MobileCredentialChange mcc)
		{
			using (var ec = new CommonModelContext())
			{
				// The passed entity is attached to this new context and then removed. A row that has
				// already been deleted raises a concurrency error, which is only written to the
				// debug output.
				ec.MobileCredentialChanges.Attach(mcc);
				ec.MobileCredentialChanges.Remove(mcc);
				try
				{
					ec.SaveChanges();
				}
				catch (DbUpdateConcurrencyException ex)
				{
					Debug.WriteLine("Concurrency exception in DeleteChange: " + ex.Message);
				}
			}
		}
		public void DeleteChanges(IEnumerable<MobileCredentialChange> mccs)
		{
			using (var ec = new CommonModelContext())
			{
				foreach(var mcc in mccs)
				{
					// Each entity is reloaded by its id in this context, so the tracked row is
					// removed rather than the caller's copy; ids with no stored row are skipped.
					var entity = GetEntity(ec, mcc.MobileCredentialChangeId);
					if(entity != null)
					{
						ec.MobileCredentialChanges.Remove(entity);
					}
				}
				try
				{
					ec.SaveChanges();
				}
				catch (DbUpdateConcurrencyException ex)
				{
					Debug.WriteLine("Concurrency exception in DeleteChanges: " + ex.Message);
				}
			}
		}
	}
}
