/*
 * Organization record with an int id and a Guid, a name, a master flag, notes, an external id, a
 * hierarchy level, an optional parent id, a delete flag, and created and modified timestamps.
 */
using System;

namespace Sytaro.Core.Contracts
{
    public interface IOrganization
    {
        int EntityId { get; set; }
        Guid ItemGuid { get; set; }
        string Name { get; set; }
        bool IsMaster { get; set; }
        string Notes { get; set; }
        string ExternalId { get; set; }
        int Level { get; set; }
        int? ParentId { get; set; }
        bool DeleteFlag { get; set; }
        DateTime CreatedDateTime { get; set; }
        DateTime ModifiedDateTime { get; set; }
    }
}
