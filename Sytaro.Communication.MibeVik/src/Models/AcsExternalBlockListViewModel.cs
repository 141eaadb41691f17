using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// One blocked credential and the doors on which it is blocked.
    /// </summary>
    public class AcsExternalBlockListViewModel
    {
        public int CredentialId { get; set; }
        public IEnumerable<int> AffectedDoorIdList { get; set; }
    }
}
