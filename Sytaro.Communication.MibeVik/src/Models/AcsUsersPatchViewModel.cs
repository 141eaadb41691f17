/*
 * Bundles users to insert or update with the email addresses of users to delete.
 */
using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsUsersPatchViewModel
    {
        public List<AcsUserViewModel> UpsertAcsUsers { get; set; }
        public List<string> DeleteAcsUserEmailAddresses { get; set; } 
    }
}
