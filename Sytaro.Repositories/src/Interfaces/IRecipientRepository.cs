/*
 * Repository contract for Recipient records, built on IRemovableDataEventRepository, with lookup
 * by notification id.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IRecipientRepository : IRemovableDataEventRepository<Recipient>
    {
        IEnumerable<Recipient> GetRecipients(int notificationId);
    }
}
