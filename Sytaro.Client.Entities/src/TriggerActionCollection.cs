using System.Collections.Generic;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The device actions the notification editor collected for one notification.
    /// </summary>
    public class TriggerActionCollection : List<DeviceAction>
    {
        public TriggerActionCollection(IEnumerable<DeviceAction> actions) : base(actions)
        {
        }
    }
}
