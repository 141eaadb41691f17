/*
 * Mutable ISourceContext implementation holding an id, a name and a context type.
 */
namespace Sytaro.Core.Context
{
    public class SourceContext : ISourceContext
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ContextType ContextType { get; set; }

        public SourceContext()
        {
        }
    }
}
