/*
 * Describes a reader reached at an address and port number, identified by a key column whose value
 * EntityId also reads and writes.
 */
using System.ComponentModel.DataAnnotations;

namespace Sytaro.Business.Entities
{
    #region Using Directives

    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;

    #endregion
    public class HotSpotReader : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int HotSpotReaderId { get; set; }
        public string Address { get; set; }
        public int PortNumber { get; set; }
        public int EntityId
        {
            get
            {
                return HotSpotReaderId;
            }
            set
            {
                HotSpotReaderId = value;
            }
        }
        public string EntityName
        {
            // With no format arguments, string.Format returns the text unchanged, so the name is
            // constant.
            get { return string.Format("Hot Spot Reader"); }
        }
    }
}
