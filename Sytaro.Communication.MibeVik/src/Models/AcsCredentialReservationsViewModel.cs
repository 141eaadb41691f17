/*
 * Pairs a total count with reserved credential ids, each a byte array.
 */
using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsCredentialReservationsViewModel
    {
        public int Total { get; set; }
        public IEnumerable<byte[]> CredentialIds { get; set; }
    }
}
