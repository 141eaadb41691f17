/*
 * Records that a credential holds a privilege on an item of a given PrivilegeItemType until
 * ValidUntilDateTime. EntityId maps to the WrittenPrivilegeId key, and EntityName is the same
 * fixed text for every record.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    public class WrittenPrivilege : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int WrittenPrivilegeId { get; set; }

        public int ItemId { get; set; }

        public PrivilegeItemType ItemType { get; set; }

        public int CredentialId { get; set; }

        public DateTime ValidUntilDateTime { get; set; }

        public int EntityId
        {
            get => WrittenPrivilegeId;
            set => WrittenPrivilegeId = value;
        }

        public string EntityName => $"Written Privilege";
    }
}
