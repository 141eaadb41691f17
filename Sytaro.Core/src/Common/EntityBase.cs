/*
 * Abstract base for data-contract entities that are serialized by reference and keep unrecognized
 * serialized members. Each also carries an ObjectState that is excluded from database mapping.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Core.Common
{
    [DataContract(IsReference = true)]
    public abstract class EntityBase : IExtensibleDataObject, IObjectWithState
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [NotMapped]
        public ObjectState ObjectState { get; set; }
    }

}
