/*
 * Repository contract for User records, built on IRemovableDataRepository. It adds lookups by
 * external id and by email, filtering by organization Guids, a key-value listing and a batch fetch
 * by ids.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IUserRepository : IRemovableDataRepository<User>
    {
        IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair();
        User GetUserByExternalId(string externalId);

        User GetUserByEmail(string email);

        IEnumerable<User> GetEntitiesFiltered(Guid[] organizationGuidFilter);
        IEnumerable<User> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter);

        /// <summary>
        /// The result is a Dictionary keyed by int, so callers can index each user directly. The
        /// second overload works in a CommonModelContext the caller supplies.
        /// </summary>
        Dictionary<int, User> GetUsersByIds(IEnumerable<int> userIds);
        Dictionary<int, User> GetUsersByIds(CommonModelContext entityContext, IEnumerable<int> userIds);
    }
}
