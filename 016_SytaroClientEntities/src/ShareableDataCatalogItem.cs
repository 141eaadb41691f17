using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.ShareableData;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One entry of what can be shared.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.CatalogItemName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataCatalogItem : ReactiveObject
    {
    }
}
