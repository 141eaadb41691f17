using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// An offline door a controller hears over Bluetooth.
    /// </summary>
    [DataContract]
    public class OfflineDoorRssiInfo : ReactiveObject
    {
    }
}
