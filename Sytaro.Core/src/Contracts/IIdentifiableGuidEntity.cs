/*
 * Guid-keyed counterpart of IIdentifiableEntity, also with a read-only entity name.
 */
using System;

namespace Sytaro.Core.Contracts
{
    public interface IIdentifiableGuidEntity
    {
        Guid EntityId { get; set; }
        string EntityName { get; }
    }
}
