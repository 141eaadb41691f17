/*
 * Describes a blacklist record: a set of users tied to an organization by a nullable id and by a
 * Guid, with created and modified timestamps that it stores but never sets itself.
 */
using System;
using System.Collections.Generic;

namespace Sytaro.Business.Entities
{
    #region Using Directives

    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;

    #endregion

    public class Blacklist:EntityBase, IIdentifiableEntity, IDateTrackable
    {
        private ICollection<User> _blacklistedUsers;

        public int BlacklistId
        {
            get; set;
        }

        /// <summary>
        /// Starts the collection as an empty list so users can be added right after construction;
        /// the setter later swaps in whatever collection it is given, null included.
        /// </summary>
        public Blacklist()
        {
            _blacklistedUsers = new List<User>();
        }

		public ICollection<User> BlacklistedUsers
        {
            get
            {
                return _blacklistedUsers;
            }
            set
            {
                _blacklistedUsers = value;
            }
        }

		/// <summary>
		/// The Id of the Organization this entity belongs to
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Nullable<int> OrganizationId
		{
			get; set;
		}

		/// <summary>
		/// The Guid of the Organization the entity belongs to
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Guid OrganizationGuid
		{
			get; set;
		}


		/// <summary>
		/// Reading or writing this reads or writes BlacklistId itself, so both names always hold
		/// one value.
		/// </summary>
		public int EntityId
        {
            get
            {
                return BlacklistId;
            }
            set
            {
                BlacklistId = value;
            }
        }
        #region IDateTrackable implementation
        public DateTime CreatedDateTime { get; set; }
        public DateTime ModifiedDateTime { get; set; }
        #endregion
        /// <summary>
        /// A fixed label, the same for every instance.
        /// </summary>
        public string EntityName
        {
            get  { return "Blacklist"; }
        }
    }
}
