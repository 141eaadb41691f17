/*
 * Describes a user by name, email address and PIN with a list of credentials, stamped with the UTC
 * time at which the object was created.
 */
using System;
using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsUserViewModel
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string Pin { get; set; }
        public List<AcsUserCredentialViewModel> Credentials { get; set; }
        public DateTime UpdatedDateTime { get; set; } = DateTime.UtcNow;
    }
}
