// Stands in for IdentityServer3's in-memory client store (the package is not served).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IdentityServer3.Core.Models;

namespace IdentityServer3.Core.Services.InMemory
{
    public class InMemoryClientStore : IClientStore
    {
        private readonly IEnumerable<Client> _clients;

        public InMemoryClientStore(IEnumerable<Client> clients)
        {
            _clients = clients.ToList();
        }

        public Task<Client> FindClientByIdAsync(string clientId)
        {
            return Task.FromResult(_clients.FirstOrDefault(client => client.ClientId == clientId && client.Enabled));
        }
    }
}
