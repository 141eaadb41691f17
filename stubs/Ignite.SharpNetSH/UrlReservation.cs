// Part of the stand-in for Ignite.SharpNetSH (the package is not served): one "netsh http add urlacl" entry.
namespace Ignite.SharpNetSH
{
    public class UrlReservation
    {
        public string Url { get; set; }

        public string User { get; set; }

        public bool Listen { get; set; }

        public bool Delegate { get; set; }
    }
}
