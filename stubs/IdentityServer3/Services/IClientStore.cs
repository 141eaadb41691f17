// Stands in for IdentityServer3's IClientStore (the package is not served).
using System.Threading.Tasks;
using IdentityServer3.Core.Models;

namespace IdentityServer3.Core.Services
{
    public interface IClientStore
    {
        /// <summary>The client, or null.</summary>
        Task<Client> FindClientByIdAsync(string clientId);
    }
}
