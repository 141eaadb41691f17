/*
 * Entity Framework entity holding a cached update payload for one door, as a byte array with a
 * hash string, a version number and flags. It has a one-to-one link to its Door because the
 * primary key doubles as the foreign key. It exposes that key through EntityId and carries
 * created, modified and delete-flag columns for the shared entity interfaces.
 */
using Sytaro.Core.Contracts;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class DoorUpdateInfoCache : Sytaro.Core.Common.EntityBase, IRemovableEntity, IIdentifiableEntity, IDateTrackable
    {
        /// <summary>
        /// Because of [Key] plus [ForeignKey("Door")], this column holds the Door's key value, so
        /// each door can have at most one cache row.
        /// </summary>
        [DataMember]
        [Key]
        [ForeignKey("Door")]
        public int DoorUpdateInfoCacheId { get; set; }

        /// <summary>
        /// ***NOTE***: do not try to save any child item, it will break the EF internals.  The items are to provide a convenience for joining when using the bounded context methods.
        /// </summary>
        [DataMember]
        public int EntityId { get { return DoorUpdateInfoCacheId; } set { DoorUpdateInfoCacheId = value; } }
        /// <summary>
        /// Returns a fixed label; string.Format with no arguments just gives back the text
        /// unchanged.
        /// </summary>
        public string EntityName { get { return string.Format("Door Update Info Cache"); } }
        
        [DataMember]
        public Door Door { get; set; }

        /// <summary>
        /// Each indexed property names its own index, so every one of these columns gets a separate
        /// single-column index rather than a combined one.
        /// </summary>
        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_LockUpdateInfoVersion")]
        public int LockUpdateInfoVersion { get; set; }

        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_IncrementVersionNextCache")]
        public bool IncrementVersionNextCache { get; set; }

        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_CachedDateTime")]
        public DateTime CachedDateTime { get; set; }

        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_ForceUpdate")]
        public bool ForceUpdate { get; set; }

        /// <summary>
        /// Stored as raw bytes next to LockUpdateInfoHash; this class never computes or checks the
        /// hash, so callers must update both together.
        /// </summary>
        [DataMember]
        public byte[] LockUpdateInfo { get; set; }

        [DataMember]
        public string LockUpdateInfoHash { get; set; }

        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_CreatedDateTime")]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_ModifiedDateTime")]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        [Index("IX_DoorUpdateInfoCaches_DeleteFlag")]
        public bool DeleteFlag { get; set; }
    }
}
