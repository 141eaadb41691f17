// Stands in for Ignite.SharpNetSH's IResponse (the package is not served): the outcome of one netsh command.
namespace Ignite.SharpNetSH
{
    public interface IResponse
    {
        /// <summary>The text netsh would print.</summary>
        string Response { get; }

        /// <summary>The parsed output: a list of records whose members are read dynamically.</summary>
        dynamic ResponseObject { get; }

        int ExitCode { get; }

        bool IsNormalExit { get; }
    }
}
