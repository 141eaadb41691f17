// Stand-in for ASP.NET Identity's UserValidator (Microsoft.AspNet.Identity.Core is not served):
// user name and e-mail rules checked before a user is stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class UserValidator<TUser, TKey> : IIdentityValidator<TUser>
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        private readonly UserManager<TUser, TKey> _manager;

        public UserValidator(UserManager<TUser, TKey> manager)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            AllowOnlyAlphanumericUserNames = true;
        }

        /// <summary>
        /// Allows letters, digits and the characters @ _ . in user names only.
        /// </summary>
        public bool AllowOnlyAlphanumericUserNames { get; set; }

        public bool RequireUniqueEmail { get; set; }

        public virtual async Task<IdentityResult> ValidateAsync(TUser item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(item.UserName))
            {
                errors.Add("Name cannot be null or empty.");
            }
            else
            {
                if (AllowOnlyAlphanumericUserNames && !item.UserName.All(c => char.IsLetterOrDigit(c) || c == '@' || c == '_' || c == '.'))
                {
                    errors.Add(string.Format(CultureInfo.CurrentCulture, "User name {0} is invalid, can only contain letters or digits.", item.UserName));
                }
                var owner = await _manager.FindByNameAsync(item.UserName);
                if (owner != null && !owner.Id.Equals(item.Id))
                {
                    errors.Add(string.Format(CultureInfo.CurrentCulture, "Name {0} is already taken.", item.UserName));
                }
            }

            if (RequireUniqueEmail)
            {
                var email = await _manager.GetEmailAsync(item);
                if (string.IsNullOrWhiteSpace(email))
                {
                    errors.Add("Email cannot be null or empty.");
                }
                else
                {
                    try
                    {
                        new MailAddress(email);
                        var owner = await _manager.FindByEmailAsync(email);
                        if (owner != null && !owner.Id.Equals(item.Id))
                        {
                            errors.Add(string.Format(CultureInfo.CurrentCulture, "Email '{0}' is already taken.", email));
                        }
                    }
                    catch (FormatException)
                    {
                        errors.Add(string.Format(CultureInfo.CurrentCulture, "Email '{0}' is invalid.", email));
                    }
                }
            }

            return errors.Count == 0 ? IdentityResult.Success : IdentityResult.Failed(errors.ToArray());
        }
    }
}
