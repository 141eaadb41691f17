using System.Runtime.Serialization;
using Sytaro.Core.ShareableData;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One entry of what can be shared: a controller, its id as a share request names it.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.CatalogItemName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataCatalogItem
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsOnline { get; set; }
    }
}
