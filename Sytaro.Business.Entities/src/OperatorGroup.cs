/*
 * Groups operators under a named, keyed EF record. The Obsolete attribute makes every use raise a
 * compiler warning.
 */
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    [Obsolete("Operator is now defined in the identity sytem as OperatorUser")]
    public class OperatorGroup : Sytaro.Core.Common.EntityBase, IIdentifiableEntity
    {

        /// <summary>
        /// Starts Operators as an empty list so callers can add to it without a null check, though
        /// the setter can still replace it with null.
        /// </summary>
        public OperatorGroup()
        {
            _operators = new List<Operator>();    
        }

        #region members

        private ICollection<Operator> _operators;

        #endregion

        #region Properties
        [Key]
        public int OperatorGroupId { get; set; }

        [MaxLength(255)]
        public string Name { get; set; }

        public string Notes { get; set; }

        public bool IsEditable { get; set; }

        public ICollection<Operator> Operators
        {
            get
            {
                return _operators;
            }
            set
            {
                _operators = value;
            }
        }

        #endregion

        #region Identifiable

        public int EntityId
        {
            get { return this.OperatorGroupId; }
            set { this.OperatorGroupId = value; }
        }

        /// <summary>
        /// Getter only, so assignments must go through Name, which is capped at 255 characters.
        /// </summary>
        public string EntityName
        {
            get { return this.Name; }
        }

        #endregion
    }

}
