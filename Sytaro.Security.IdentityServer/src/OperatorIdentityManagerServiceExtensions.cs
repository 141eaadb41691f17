/*
 * Registers the database context, stores and managers for operator users and roles with an
 * IdentityManager factory, then swaps in the operator identity manager service, whose constructor
 * takes the two managers registered here.
 */
using IdentityManager;
using IdentityManager.Configuration;
using Sytaro.Security.Identity;

namespace Sytaro.Security.IdentityServer
{
    static class OperatorIdentityManagerServiceExtensions
    {
        public static void ConfigureOperatorIdentityManagerService(this IdentityManagerServiceFactory factory, string connectionString)
        {
            // The lambda builds a new context from the captured connection string each time the
            // factory resolves one.
            factory.Register(new Registration<SytaroIdentityDbContext>(resolver => new SytaroIdentityDbContext(connectionString)));
            factory.Register(new Registration<OperatorUserStore>());
            factory.Register(new Registration<OperatorRoleStore>());
            factory.Register(new Registration<OperatorUserManager>());
            factory.Register(new Registration<OperatorRoleManager>());

            // use the operator-enabled version of IMService
            factory.IdentityManagerService = new Registration<IIdentityManagerService, OperatorIdentityManagerService>();
        }
    }
}
