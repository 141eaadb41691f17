/*
 * Reserves a crypto credential number and can tie it to a credential. The unique index lets each
 * number be reserved only once.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    public class MobileCredentialReservation : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int MobileCredentialReservationId { get; set; }
        /// <summary>
        /// Unique index, so inserting a second row with the same CryptoCredentialId fails.
        /// </summary>
        [Index(IsUnique = true)]
        public long CryptoCredentialId { get; set; }
        /// <summary>
        /// Nullable and indexed. A reservation can exist before any credential is linked.
        /// </summary>
        [Index]
        public int? CredentialId { get; set; }
        [ForeignKey("CredentialId")]
        public Credential Credential { get; set; }

        public string EntityName => $"Mobile Credential Reservation";

        /// <summary>
        /// Aliases MobileCredentialReservationId.
        /// </summary>
        public int EntityId { get => MobileCredentialReservationId; set => MobileCredentialReservationId = value; }
    }
}
