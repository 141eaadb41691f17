/*
 * Pairs a server status type with an optional exception message.
 */
namespace Sytaro.Core.Enums
{
    public class ServerStatus
    {
        public ServerStatusType ServerStatusType { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
