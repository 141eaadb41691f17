using System;
using System.Linq;

namespace Sytaro.Security.Identity {
    /// <summary>
    /// Authentication calls that block the calling thread on async results and report failure by
    /// throwing.
    /// </summary>
    public static class SecurityHelper {
        /// <summary>
        /// Authenticates an operator user.
        /// </summary>
        /// <param name="username">The Sytaro username entered.</param>
        /// <param name="password">The clear, un-encrypted password to be validated.</param>
        /// <returns>The operator user.</returns>
        public static OperatorUser Authenticate(string username, string password) {
            // Retrieve the operator user from the data source.
            SytaroIdentityDbContext context = SytaroIdentityDbContext.Create();

            // The context is created here and never disposed, so each call leaves one context open
            // until collected.
            OperatorUserStore userStore = new OperatorUserStore(context);
            // SytaroArgon2PasswordHasher verifies the Argon2 hashes it writes as well as the older
            // PBKDF2 ones.
            OperatorUserManager userManager = new OperatorUserManager(userStore);
            userManager.PasswordHasher = new SytaroArgon2PasswordHasher();

            // .Result blocks the calling thread; under a synchronization context this may
            // deadlock.
            OperatorUser user = userStore.FindByNameAsync(username).Result;
            // An unknown user name raises a general Exception, while a wrong password raises
            // UnauthorizedAccessException, so callers can tell the two cases apart.
            if(user == null) {
                throw new Exception("User Not Found. Create custom exeption for this");
            }

            // Check the password against the stored hash.
            Boolean result = userManager.CheckPasswordAsync(user, password).Result;

            if(result ==true) 
                return user;
            else 
                throw new UnauthorizedAccessException("Access denied. Please provide some valid credentials.");
        }
    }
}
