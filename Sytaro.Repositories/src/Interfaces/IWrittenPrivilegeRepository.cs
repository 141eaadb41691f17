/*
 * Exposes WrittenPrivilege records as an IQueryable over a caller-supplied CommonModelContext,
 * with no base repository interface.
 */
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IWrittenPrivilegeRepository
    {
        IQueryable<WrittenPrivilege> GetIQueryable(CommonModelContext entityContext);
    }
}
