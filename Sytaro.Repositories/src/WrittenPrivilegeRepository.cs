/*
 * Exposes written privileges as a composable query over a context the caller supplies, exported as
 * a shared instance.
 */
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.ComponentModel.Composition;
using Sytaro.Core.Contracts;
using System.ServiceModel;

namespace Sytaro.Repositories
{
	[Export(typeof(IWrittenPrivilegeRepository))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class WrittenPrivilegeRepository : IWrittenPrivilegeRepository
	{
		/// <summary>
		/// Nothing runs here; the caller owns entityContext and must keep it open until the query
		/// is enumerated.
		/// </summary>
		public IQueryable<WrittenPrivilege> GetIQueryable(CommonModelContext entityContext)
		{
			return entityContext.Set<WrittenPrivilege>();
		}
	}
}
