// Stands in for IdentityManager's IdentityManagerServiceFactory (the package is not served).
using System.Collections.Generic;
using System.Linq;

namespace IdentityManager.Configuration
{
    public class IdentityManagerServiceFactory
    {
        private readonly List<Registration> _registrations = new List<Registration>();

        public Registration<IIdentityManagerService> IdentityManagerService { get; set; }

        public void Register(Registration registration)
        {
            _registrations.Add(registration);
        }

        /// <summary>The service and the registered objects, later registrations of one type first.</summary>
        public IEnumerable<Registration> Registrations =>
            new Registration[] { IdentityManagerService }.Concat(_registrations).Where(r => r != null).Reverse().ToList();
    }
}
