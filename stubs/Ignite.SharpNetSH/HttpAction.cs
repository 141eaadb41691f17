// Stands in for Ignite.SharpNetSH's "netsh http" context (the package is not served).
namespace Ignite.SharpNetSH
{
    public class HttpAction
    {
        public ShowAction Show { get; } = new ShowAction();

        public AddAction Add { get; } = new AddAction();

        public DeleteAction Delete { get; } = new DeleteAction();
    }
}
