// Stand-in for Portable.Licensing's License (the package is not served): a licence file is an XML
// document <License> with Id, Type, Expiration, Quantity, Customer, ProductFeatures and a Signature
// element; the signature is the base64 of the DER ECDSA signature (SHA-256) of the document
// without its Signature element, written without formatting.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Portable.Licensing.Validation;

namespace Portable.Licensing
{
    public class License
    {
        private readonly XElement _root;

        private License(XElement root)
        {
            _root = root;
        }

        /// <summary>
        /// Reads a licence file; a stream that holds no XML throws an XmlException.
        /// </summary>
        public static License Load(Stream stream)
        {
            var document = XDocument.Load(stream, LoadOptions.None);
            if (document.Root == null || document.Root.Name.LocalName != "License")
                throw new FormatException("The file is not a licence.");
            return new License(document.Root);
        }

        public Guid Id => Guid.TryParse(Value("Id"), out var id) ? id : Guid.Empty;

        public LicenseType Type => Enum.TryParse(Value("Type"), out LicenseType type) ? type : LicenseType.Trial;

        public int Quantity => int.TryParse(Value("Quantity"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var quantity) ? quantity : 0;

        /// <summary>
        /// A missing or unreadable expiration date reads as DateTime.MinValue, so such a licence
        /// counts as expired.
        /// </summary>
        public DateTime Expiration =>
            DateTime.TryParse(Value("Expiration"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var expiration)
                ? expiration
                : DateTime.MinValue;

        public Customer Customer => new Customer(_root.Element("Customer"));

        public LicenseAttributes ProductFeatures => new LicenseAttributes(_root.Element("ProductFeatures"));

        public string Signature => Value("Signature");

        public IStartValidationChain Validate()
        {
            return new ValidationChain(this);
        }

        /// <summary>
        /// True only when the Signature element holds a signature of the rest of the document made
        /// with the private key of the given public key (base64 of its DER SubjectPublicKeyInfo).
        /// </summary>
        public bool VerifySignature(string publicKey)
        {
            var signature = Signature;
            if (string.IsNullOrWhiteSpace(signature))
                return false;

            try
            {
                var signed = new XElement(_root);
                signed.Elements("Signature").Remove();
                var data = Encoding.UTF8.GetBytes(signed.ToString(SaveOptions.DisableFormatting));

                AsymmetricKeyParameter key = PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
                ISigner signer = SignerUtilities.GetSigner("SHA256withECDSA");
                signer.Init(false, key);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(signature));
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private string Value(string name)
        {
            return _root.Elements(name).FirstOrDefault()?.Value;
        }
    }
}
