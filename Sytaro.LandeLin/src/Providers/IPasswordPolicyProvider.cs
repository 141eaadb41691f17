/*
 * Declares password policy reads, blocking or async, a refresh that also returns the settings, and
 * clearing of a held copy.
 */
using Sytaro.Client.Entities;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IPasswordPolicyProvider
    {
        Task<PasswordPolicySettings> GetPasswordPolicyAsync();
        PasswordPolicySettings GetPasswordPolicy();
        Task<PasswordPolicySettings> RefreshPasswordPolicyAsync();
        void ClearCache();
    }
}
