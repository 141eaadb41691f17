/*
 * Sets IdentityServer's user service to the operator one and registers what it depends on: a
 * custom-built user manager, the user and role stores, and a database context over the connection
 * string.
 */
using IdentityServer3.Core.Configuration;
using Sytaro.Security.Identity;
using Microsoft.AspNet.Identity;

namespace Sytaro.Security.IdentityServer
{
    static class OperatorUserServiceExtensions
    {
        public static void ConfigureOperatorUserService(this IdentityServerServiceFactory factory, string connectionString)
        {
            // use the operator-enabled version of user service over the default one
            factory.UserService = new Registration<IdentityServer3.Core.Services.IUserService, OperatorUserService>();

            // do not throw pedantic validation errors upon login or user add/edit
            factory.Register(new Registration<OperatorUserManager>(resolver =>
            {
                // The lambda runs when the manager is resolved, not during registration, so the
                // store registered further down is available by then.
                var store = resolver.Resolve<OperatorUserStore>();
                var manager = new OperatorUserManager(store);
                // User names may contain non-alphanumeric characters, and several users may share
                // one email address.
                manager.UserValidator = new UserValidator<OperatorUser, int>(manager)
                {
                    AllowOnlyAlphanumericUserNames = false,
                    RequireUniqueEmail = false
                };

                // Password rules and hashing come from the Sytaro validator and Argon2 hasher
                // instead of the defaults.
                manager.PasswordValidator = new SytaroPasswordValidator();
                manager.PasswordHasher = new SytaroArgon2PasswordHasher();
                return manager;
            }));

            factory.Register(new Registration<OperatorUserStore>());
            factory.Register(new Registration<OperatorRoleStore>());
            factory.Register(new Registration<SytaroIdentityDbContext>(resolver => new SytaroIdentityDbContext(connectionString)));
        }
    }
}
