/*
 * Mirrors the XML layout of a client configuration file, root element SytaroClientConfiguration
 * with one element per field, so XmlSerializer can read it for the load command.
 */
using System.Xml.Serialization;


namespace Sytaro.LandeLin.ViewModels
{
    [XmlRoot("SytaroClientConfiguration")]
    public class SytaroClientConfiguration
    {
        [XmlElement("Host")]
        public string Host { get; set; }
        [XmlElement("IdentityAuthorityUrl")]
        public string IdentityAuthorityUrl { get; set; }
        [XmlElement("IdentityClientSecret")]
        public string IdentityClientSecret { get; set; }
        /// <summary>
        /// An absent port element leaves the value at 0.
        /// </summary>
        [XmlElement("ServiceSecurePort")]
        public int ServiceSecurePort { get; set; }
        [XmlElement("ServiceUnsecuredPort")]
        public int ServiceUnsecuredPort { get; set; }
        [XmlElement("Base64EncodedRootCertificate")]
        public string Base64EncodedRootCertificate { get; set; }
    }
}
