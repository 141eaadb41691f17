// Stands in for Ignite.SharpNetSH's response class (the package is not served).
namespace Ignite.SharpNetSH
{
    public class CommandResponse : IResponse
    {
        public CommandResponse(int exitCode, string response, object responseObject = null)
        {
            ExitCode = exitCode;
            this.Response = response;
            ResponseObject = responseObject;
        }

        public string Response { get; }

        public dynamic ResponseObject { get; }

        public int ExitCode { get; }

        public bool IsNormalExit => ExitCode == 0;
    }
}
