/*
 * Describes an operator role keyed by OperatorRoleId, whose EntityId can be read but never set.
 */
using Sytaro.Core;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace Sytaro.Business.Entities
{
    public class OperatorRole : IIdentifiableEntity
    {
        public int OperatorRoleId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool CanDelete { get; set; }

        private IEnumerable<string> AssignedClaims { get; set; }

        public int EntityId
        {
            get { return OperatorRoleId; }
            set
            {
                throw new InvalidOperationException("Cannot set Operator Role Id via EntityId");
            }
        }

        /// <summary>
        /// Formats Name alone, so a null Name yields an empty string rather than null.
        /// </summary>
        public string EntityName
        {
            get { return string.Format("{0}", Name); }
        }
    }
}
