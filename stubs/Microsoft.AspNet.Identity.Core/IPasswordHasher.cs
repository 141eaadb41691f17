// Stand-in for ASP.NET Identity's IPasswordHasher (Microsoft.AspNet.Identity.Core is not served).
namespace Microsoft.AspNet.Identity
{
    public interface IPasswordHasher
    {
        string HashPassword(string password);

        PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword);
    }
}
