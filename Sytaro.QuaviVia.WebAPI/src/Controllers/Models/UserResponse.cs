/*
 * Outgoing user, adding the delete flag and the creation and modification times.
 */
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class UserResponse : UserBase
    {
        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        
    }
}
