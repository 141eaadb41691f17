/*
 * Door command kinds, written to JSON as their names by StringEnumConverter. The values run
 * consecutively from Unlock = 1 to ResetReaderComms = 9.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DoorMessageType
    {
        Unlock = 1,
        Toggle,
        Lockdown,
        CancelLockdown,
        RequestLockInfo,
        RemoteUpdate,
        PullLogs,
        PullLogsWithClear,
        ResetReaderComms
    }
}
