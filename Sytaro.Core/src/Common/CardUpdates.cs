/*
 * Carries a credential's user and privilege file payloads, with their CRCs and plain-text copies,
 * plus change and timing state, for data-contract serialization. Only members marked DataMember
 * are serialized; CredentialId, the string ID and IsValid stay local.
 */
using System;
using System.Runtime.Serialization;

namespace Sytaro.Core.Common
{
    [Serializable, DataContract]
    public class CardUpdates
    {
        public int CredentialId { get; set; }
        [DataMember]
        public bool IsMobileCredential { get; set; }
        [DataMember]
        public bool IsEncrypted { get; private set; }

        [DataMember]
        public byte[] UserFile { get; set; }

        [DataMember]
        public byte[] UserFileCRC { get; set; }

        [DataMember]
        public byte[] UserFilePlainText { get; set; }

        [DataMember]
        public byte[] PrivilegeFile { get; set; }

        [DataMember]
        public byte[] PrivilegeFileCRC { get; set; }

        [DataMember]
        public byte[] PrivilegeFilePlainText { get; set; }

        [DataMember]
        public byte[] CryptoIdCredentialId;
        [IgnoreDataMember]
        public string CryptoIdCredentialIdString;

        [IgnoreDataMember]
        public bool IsValid;

        [DataMember]
        public bool HasChanges { get; set; }

        [DataMember]
        public DateTime LastModified { get; set; }

        private DateTime _revalidationDate = DateTime.UtcNow;

        [DataMember]
        public DateTime RevalidationDate
        {
            get
            {
                // If the field initializer did not run, as when DataContractSerializer builds an
                // instance without calling a constructor, or if MinValue was assigned, the first
                // read replaces the value with the current UTC time and keeps it.
                if (_revalidationDate == DateTime.MinValue)
                    _revalidationDate = DateTime.UtcNow;
                return _revalidationDate;
            }
            set
            {
                _revalidationDate = value;
            }
        }

        public CardUpdates(bool isEncrypted)
        {
            IsEncrypted = isEncrypted;
        }
    }
}
