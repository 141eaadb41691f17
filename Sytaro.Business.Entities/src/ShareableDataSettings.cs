using System.Runtime.Serialization;
using Sytaro.Core.ShareableData;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// What the system shares, kept in SytaroConfiguration as ShareableDataSettingsJson.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.SettingsName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataSettings
    {
        [DataMember]
        public bool SharingEnabled { get; set; }

        [DataMember]
        public bool ServerLogsEnabled { get; set; }

        [DataMember]
        public bool ControllerLogsEnabled { get; set; }
    }
}
