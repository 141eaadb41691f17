/*
 * Credential fields shared by CredentialRequest and CredentialResponse. Most optional values are
 * nullable so a request can leave them out. The create mapping then fills in defaults, and the
 * update mapping keeps the stored value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Enums;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CredentialBase
    {
        [DataMember]
        public int CredentialId
        {
            get;
            set;
        }

        [DataMember]
        public int UserId
        {
            get;
            set;
        }

        [DataMember]
        public string ExternalId
        {
            get;
            set;
        }

        [DataMember]
        public string ExternalData
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Notes
        {
            get;
            set;
        }

        /// <summary>
        /// Maps to the entity's Blacklist property in both directions. Null means false on create
        /// and unchanged on update.
        /// </summary>
        [DataMember]
        public bool? Blocklist
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? ExpirationDate
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? ActivationDate
        {
            get;
            set;
        }

        /// <summary>
        /// StringEnumConverter makes Json.NET write and read the status by its enum name, not its
        /// number.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public CredentialStatus? CredentialStatus
        {
            get;
            set;
        }

        [DataMember]
        public int? MPDId
        {
            get;
            set;
        }

        [DataMember]
        public bool? EnableMobileCredential
        {
            get;
            set;
        }
    }
}
