/*
 * Credential as returned to clients: the shared fields plus values only the entity holds, such as
 * crypto identifiers, stamped id, revalidation date, timestamps and the soft-delete flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Enums;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CredentialResponse : CredentialBase
    {
        /// <summary>
        /// Json.NET writes a byte array as a base64 string, so clients receive this field and
        /// CryptoExternallyPrintedNumber as text.
        /// </summary>
        [DataMember]
        public byte[] CryptoCredentialId
        {
            get;
            set;
        }

        [DataMember]
        public byte[] CryptoExternallyPrintedNumber
        {
            get;
            set;
        }

        [DataMember]
        public string StampedId
        {
            get;
            set;
        }

        [DataMember]
        public DateTime RevalidationDate
        {
            get;
            set;
        }

        /// <summary>
        /// CredentialEntityExtension.ToResponse does not set this, so it stays false.
        /// </summary>
        [DataMember]
        public bool HasChanges
        {
            get;
            set;
        }

        [DataMember]
        public DateTime CreatedDateTime
        {
            get;
            set;
        }

        [DataMember]
        public DateTime ModifiedDateTime
        {
            get;
            set;
        }

        [DataMember]
        public bool DeleteFlag
        {
            get;
            set;
        }
    }
}
