using System.Security.Claims;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Identity
{
    /// <summary>
    /// Signs an operator in and returns the operator's claims.
    /// </summary>
    public interface ILoginService
    {
        Task<ClaimsPrincipal> AuthenticateUserAsync(string userName, string password, string domain = "");
    }
}
