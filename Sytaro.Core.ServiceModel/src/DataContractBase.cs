using System.Runtime.Serialization;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// The base class for cross the network.
    /// </summary>
    [DataContract]
    public class DataContractBase : IExtensibleDataObject
    {
        /// <summary>
        /// Extension data object.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
