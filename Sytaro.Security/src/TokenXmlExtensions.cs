using System.IdentityModel.Tokens;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Sytaro.Security
{
    /// <summary>
    /// Turns a security token into its XML form, so that it can travel as a GenericXmlSecurityToken.
    /// </summary>
    public static class TokenXmlExtensions
    {
        /// <summary>
        /// Writes the token with the default WIF token handlers (SAML 2 among them).
        /// </summary>
        public static string ToTokenXmlString(this SecurityToken token)
        {
            var handlers = SecurityTokenHandlerCollection.CreateDefaultSecurityTokenHandlerCollection();
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                handlers.WriteToken(writer, token);
            }
            return builder.ToString();
        }

        public static XmlElement ToXmlElement(this XElement element)
        {
            var document = new XmlDocument();
            using (var reader = element.CreateReader())
            {
                document.Load(reader);
            }
            return document.DocumentElement;
        }
    }
}
