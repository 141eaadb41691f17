/*
 * Lets entities expose a change state. Unchanged is 0, so an unset state reads as unchanged.
 */
namespace Sytaro.Core.Common
{
    public interface IObjectWithState
    {
        ObjectState ObjectState { get; set; }
    }

    public enum ObjectState
    {
        Unchanged = 0,
        Added = 1,
        Modified = 2,
        Deleted = 3,
        Processed = 4
    }
}
