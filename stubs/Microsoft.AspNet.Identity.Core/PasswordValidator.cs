// Stand-in for ASP.NET Identity's PasswordValidator (Microsoft.AspNet.Identity.Core is not
// served): length and character-class rules for new passwords.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class PasswordValidator : IIdentityValidator<string>
    {
        public int RequiredLength { get; set; }

        public bool RequireNonLetterOrDigit { get; set; }

        public bool RequireDigit { get; set; }

        public bool RequireLowercase { get; set; }

        public bool RequireUppercase { get; set; }

        public virtual Task<IdentityResult> ValidateAsync(string item)
        {
            var password = item ?? string.Empty;
            var errors = new List<string>();

            if (password.Length < RequiredLength)
            {
                errors.Add(string.Format(CultureInfo.CurrentCulture, "Passwords must be at least {0} characters.", RequiredLength));
            }
            if (RequireNonLetterOrDigit && password.All(char.IsLetterOrDigit))
            {
                errors.Add("Passwords must have at least one non letter or digit character.");
            }
            if (RequireDigit && !password.Any(char.IsDigit))
            {
                errors.Add("Passwords must have at least one digit ('0'-'9').");
            }
            if (RequireLowercase && !password.Any(char.IsLower))
            {
                errors.Add("Passwords must have at least one lowercase ('a'-'z').");
            }
            if (RequireUppercase && !password.Any(char.IsUpper))
            {
                errors.Add("Passwords must have at least one uppercase ('A'-'Z').");
            }

            return Task.FromResult(errors.Count == 0 ? IdentityResult.Success : IdentityResult.Failed(errors.ToArray()));
        }
    }
}
