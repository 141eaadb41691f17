/*
 * Read-only operation result: response text, an object, an exit code and a normal-exit flag.
 */
using System;

namespace Sytaro.Core.Common
{
    public interface IGenericResponse
    {
        string Response { get; }
        Object ResponseObject { get; }
        int ExitCode { get; }
        bool IsNormalExit { get; }
    }
}
