/*
 * Holds the user fields shared by user requests and responses. ExternalId is the only field marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class UserBase
    {
        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// The Required attribute is inherited, so data-annotation validation demands it on both
        /// UserRequest and UserResponse.
        /// </summary>
        [DataMember]
        [Required]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string KeyPadCode { get; set; }

        /// <summary>
        /// Being nullable, this can be left unset instead of being forced to false.
        /// </summary>
        [DataMember]
        public bool? ExtendedOpening { get; set; }

        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Nullable, so an absent period is null rather than zero.
        /// </summary>
        [DataMember]
        public int? ValidationPeriod { get; set; }
    }
}
