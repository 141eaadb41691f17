/*
 * Declares reads of MobileCredentialChange records, with or without a change-type filter, plus
 * deletes of every record, of one record or of a given set.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IMobileCredentialChangeRepository : IDataRepository<MobileCredentialChange>
    {
        IEnumerable<MobileCredentialChange> GetChanges();
        /// <summary>
        /// userId is optional and defaults to 0 when omitted.
        /// </summary>
        IEnumerable<MobileCredentialChange> GetChanges(MobileCredentialChangeType changeType, int userId = 0);
        void DeleteAllChanges();
        void DeleteChange(MobileCredentialChange mcc);
        void DeleteChanges(IEnumerable<MobileCredentialChange> mccs);
    }
}
