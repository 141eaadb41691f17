using System.Runtime.Serialization;
using Sytaro.Core.ShareableData;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// The outcome of sharing data now.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.ShareResultName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataShareResult
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
