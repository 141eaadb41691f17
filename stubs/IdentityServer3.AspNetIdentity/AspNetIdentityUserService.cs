// Stands in for IdentityServer3.AspNetIdentity's AspNetIdentityUserService (the package is not served): signs users in
// with the user manager's password check and gives their claims as the user manager builds them: id as "sub", name as
// "name" and "preferred_username", roles as "role", and the user's own claims.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer3.Core.Services;
using Microsoft.AspNet.Identity;

namespace IdentityServer3.AspNetIdentity
{
    public class AspNetIdentityUserService<TUser, TKey> : IUserService
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        private readonly UserManager<TUser, TKey> _userManager;
        private readonly Func<string, TKey> _parseSubject;

        /// <summary>
        /// roleStore is taken with the user manager and plays no part: the user manager gives the roles.
        /// parseSubject turns a subject back into a user id; null converts it to TKey.
        /// </summary>
        public AspNetIdentityUserService(UserManager<TUser, TKey> userManager, object roleStore, Func<string, TKey> parseSubject)
        {
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _parseSubject = parseSubject ?? (subject => (TKey)TypeDescriptor.GetConverter(typeof(TKey)).ConvertFromInvariantString(subject));
        }

        public virtual async Task<string> AuthenticateLocalAsync(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                return null;
            var user = await _userManager.FindByNameAsync(username);
            if (user == null || !await _userManager.CheckPasswordAsync(user, password))
                return null;
            return Convert.ToString(user.Id, CultureInfo.InvariantCulture);
        }

        public virtual async Task<IEnumerable<Claim>> GetProfileDataAsync(string subject)
        {
            var user = await FindAsync(subject);
            if (user == null)
                return Enumerable.Empty<Claim>();
            var identity = await _userManager.CreateIdentityAsync(user, "idsrv");
            var claims = new List<Claim>();
            foreach (var claim in identity.Claims)
            {
                if (claim.Type == ClaimTypes.NameIdentifier)
                    claims.Add(new Claim("sub", claim.Value));
                else if (claim.Type == ClaimTypes.Name)
                {
                    claims.Add(new Claim("name", claim.Value));
                    claims.Add(new Claim("preferred_username", claim.Value));
                }
                else if (claim.Type == ClaimTypes.Role)
                    claims.Add(new Claim("role", claim.Value));
                else
                    claims.Add(new Claim(claim.Type, claim.Value, claim.ValueType));
            }
            return claims;
        }

        public virtual async Task<bool> IsActiveAsync(string subject)
        {
            return await FindAsync(subject) != null;
        }

        private async Task<TUser> FindAsync(string subject)
        {
            TKey id;
            try
            {
                id = _parseSubject(subject);
            }
            catch (Exception)
            {
                // Not a subject this server gave out.
                return null;
            }
            return await _userManager.FindByIdAsync(id);
        }
    }
}
