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
        private string _id;
        private string _name;
        private bool _isOnline;

        /// <summary>
        /// The id a share request names this entry by.
        /// </summary>
        [DataMember]
        public string Id { get => _id; set => this.RaiseAndSetIfChanged(ref _id, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public bool IsOnline { get => _isOnline; set => this.RaiseAndSetIfChanged(ref _isOnline, value); }
    }
}
