/*
 * Identifies an originating source by numeric id, name and ContextType.
 */
namespace Sytaro.Core.Context
{
    public interface ISourceContext
    {
        int Id { get; }
        string Name { get; }
        ContextType ContextType { get; }
    }
}
