/*
 * Adds the delete flag and the creation and modification times, which the request body lacks, to
 * the shared access-profile shape.
 */
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class AccessProfileResponse : AccessProfileBase
    {
        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
