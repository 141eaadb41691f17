/*
 * Exposes the read-only id of the account that owns an entity.
 */
namespace Sytaro.Core.Contracts
{
    public interface IAccountOwnedEntity
    {
        int OwnerAccountId { get; }
    }
}
