/*
 * Declares a source of XML security tokens, obtained either blocking or asynchronously.
 */
using System.Threading.Tasks;
using System.IdentityModel.Tokens;
namespace Sytaro.Core.ServiceModel
{
    public interface ISecurityTokenProvider
    {
        GenericXmlSecurityToken GetSecurityToken();
        Task<GenericXmlSecurityToken> GetSecurityTokenAsync();
    }
}
