using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Keyed by DoorId, so each door has at most one camera list.
    /// </summary>
    [DataContract]
    public class DoorViCameras : EntityBase, IIdentifiableEntity, IObjectWithState, IDateTrackable
    {
        public DoorViCameras()
        {
        }

        /// <summary>
        /// <see cref="IIdentifiableEntity.EntityId"/>
        /// </summary>
        public int EntityId
        {
            get { return DoorId; }
            set { DoorId = value; }
        }

        /// <summary>
        /// <see cref="IIdentifiableEntity.EntityName"/>
        /// </summary>
        public string EntityName
        {
            // Reads Door.Name, so this throws when Door is not loaded.
            get
            {
                return string.Format("{0} DoorViCameras",
                Door.Name);
            }
        }

        [DataMember]
        [Key]
        public int DoorId { get; set; }
        [ForeignKey("DoorId")]
        public Door Door { get; set; }

        /// <summary>
        /// Holds a list, when saved this list is serialized as a string. when pulled from the db it gets deserialized into a list.
        /// </summary>
        [DataMember]
        [NotMapped]
        public List<string> ViCameraIds { get; set; }

        /// <summary>
        /// property to hold the ViCamera ids as a serialized string. 
        /// Anytime something external changes/reads this we have to synch ViCameraIds.
        /// </summary>
        [DataMember]
        public string ViCamerasIdsAsString
        {
            // The string form is the mapped column; it is rebuilt from the list on every read, and
            // empty ids are dropped. For example ["a","","b"] becomes "a;b". An id that contains
            // ';' would be split apart when it is read back in.
            get
            {
                return string.Join(";", (ViCameraIds ?? new List<string>()).Where(x => !string.IsNullOrEmpty(x)));
            }
            // A null or empty string gives an empty list, never null.
            set
            {
                ViCameraIds = (value ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToList();
            }
        }

        /// <summary>
        /// <see cref="IDateTrackable.CreatedDateTime"/>
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// <see cref="IDateTrackable.ModifiedDateTime"/>
        /// </summary>
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
