// Stands in for IdentityServer3's IdentityServerServiceFactory (the package is not served): the services the server
// runs with, and the objects they need.
using System.Collections.Generic;
using IdentityServer3.Core.Services;

namespace IdentityServer3.Core.Configuration
{
    public class IdentityServerServiceFactory
    {
        private readonly List<Registration> _registrations = new List<Registration>();

        public Registration<IUserService> UserService { get; set; }

        public Registration<IClientStore> ClientStore { get; set; }

        public Registration<IScopeStore> ScopeStore { get; set; }

        public Registration<ICorsPolicyService> CorsPolicyService { get; set; }

        /// <summary>An object a service needs, e.g. the user manager the user service is built with.</summary>
        public void Register(Registration registration)
        {
            _registrations.Add(registration);
        }

        /// <summary>The services and the registered objects, later registrations of one type first.</summary>
        public IEnumerable<Registration> Registrations
        {
            get
            {
                var all = new List<Registration> { UserService, ClientStore, ScopeStore, CorsPolicyService };
                all.AddRange(_registrations);
                all.RemoveAll(registration => registration == null);
                all.Reverse();
                return all;
            }
        }
    }
}
