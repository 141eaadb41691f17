/*
 * Holds the text, object, exit code and normal-exit flag of a netsh result, copied from an
 * IResponse or given directly, behind read-only properties of the IGenericResponse it implements.
 */
using Ignite.SharpNetSH;
using Sytaro.Core.Common;

namespace Sytaro.Certificates
{
    public class NetworkConfigResponse : IGenericResponse
    {
        private string _response;
        private object _responseObject;
        private int _exitCode = 0;
        private bool _isNormalExit = false;
        public NetworkConfigResponse(IResponse response) {
            // Each value of the source response is read once, here.
            _response = response.Response;
            _responseObject = response.ResponseObject;
            _exitCode = response.ExitCode;
            _isNormalExit = response.IsNormalExit;
        }
        public NetworkConfigResponse(string response, object responseObject, int exitCode, bool isNormalExit)
        {
            _response = response;
            _responseObject = responseObject;
            _exitCode = exitCode;
            _isNormalExit = isNormalExit;
        }
        public string Response { get => _response; }
        public object ResponseObject { get => _responseObject; }
        public int ExitCode { get => _exitCode; }
        public bool IsNormalExit { get => _isNormalExit; }
    }

}
