/*
 * Data contract view of an operator user account, with profile fields, lockout state and a
 * CanDelete flag, identified by OperatorUserId.
 */
using System;
using System.Runtime.Serialization;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class Operator : IIdentifiableEntity
    {
        public Operator() { }

        [DataMember]
        public int OperatorUserId { get; set; }
        /// <summary>
        /// Excluded from the contract, so the GUID is lost on a serialize round trip.
        /// </summary>
        [IgnoreDataMember]
        public Guid OperatorUserGuid { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string PhoneNumber { get; set; }
        [DataMember]
        public bool LockoutEnabled { get; set; }
        [DataMember]
        public int AccessFailedCount { get; set; }
        [DataMember]
        public string Notes { get; set; }
        [DataMember]
        public bool CanDelete { get; set; }

        /// <summary>
        /// Read-only in practice: the setter always throws, so code that assigns EntityId
        /// generically fails for operators.
        /// </summary>
        public int EntityId
        {
            get { return OperatorUserId; }
            set
            {
                throw new InvalidOperationException("Cannot set Operator User Id via EntityId");
            }
        }

        /// <summary>
        /// Formats the user name, then last and first name. For example, jdoe, Doe and Jane give
        /// "jdoe (Doe, Jane)", and null parts format as empty text.
        /// </summary>
        public string EntityName
        {
            get { return string.Format("{0} ({1}, {2})", UserName, LastName, FirstName); }
        }

    }
}
