using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Stores a door key in encrypted form; DoorKeyType and Version tell apart several keys for the
    /// same door.
    /// </summary>
    [DataContract]
    public class DoorKey : EntityBase, IIdentifiableEntity, IObjectWithState, IDateTrackable
    {
        public DoorKey()
        {
        }

        [DataMember]
        [Key]
        public int DoorKeyId { get; set; }

        /// <summary>
        /// <see cref="IIdentifiableEntity.EntityId"/>
        /// </summary>
        public int EntityId
        {
            get { return DoorKeyId; }
            set { DoorKeyId = value; }
        }

        /// <summary>
        /// <see cref="IIdentifiableEntity.EntityName"/>
        /// </summary>
        public string EntityName
        {
            // Reads Door.Name, so this throws when the Door navigation has not been loaded.
            get
            {
                return string.Format("{0} Door Key - {1} (Version:{2})",
                Door.Name,
                DoorKeyType.ToString(),
                Version);
            }
        }

        /// <summary>
        /// The Id of the door this key is associated with.
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }

        /// <summary>
        /// Navigation property to the door who owns this key.
        /// </summary>
        [ForeignKey("DoorId")]
        public Door Door { get; set; }

        /// <summary>
        /// Identifies the functon of this key.
        /// </summary>
        [DataMember]
        public DoorKeyType DoorKeyType { get; set; }

        /// <summary>
        /// Encrypted representation of the key bytes
        /// </summary>
        [DataMember]
        public byte[] KeyEnc { get; set; }

        /// <summary>
        /// Key version identifier
        /// </summary>
        [DataMember]
        public int Version { get; set; }

        /// <summary>
        /// Date time the key was created.
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Date time the key was last modified.
        /// </summary>
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
