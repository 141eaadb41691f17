/*
 * Entity kinds a field reference names as its source; System is 0.
 */
namespace Sytaro.Core.Contracts
{
    public enum SourceEntityType
    {
        System,
        Organization,
        User,
        Credential
    }
}
