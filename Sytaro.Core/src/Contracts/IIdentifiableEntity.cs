/*
 * Entity with a settable int key and a read-only name.
 */
namespace Sytaro.Core.Contracts
{
    public interface IIdentifiableEntity
	{
		int EntityId { get; set; }
        string EntityName { get; }
    }
}
