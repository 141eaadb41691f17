using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity OperatorRole: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class OperatorRole : ReactiveObject
    {
        private int _operatorRoleId;
        private string _name;
        private string _description;
        private bool _canDelete;

        [DataMember]
        public int OperatorRoleId { get => _operatorRoleId; set => this.RaiseAndSetIfChanged(ref _operatorRoleId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Description { get => _description; set => this.RaiseAndSetIfChanged(ref _description, value); }

        [DataMember]
        public bool CanDelete { get => _canDelete; set => this.RaiseAndSetIfChanged(ref _canDelete, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
    }
}
