// Stands in for IdentityManager's UserSummary (the package is not served).
namespace IdentityManager
{
    public class UserSummary
    {
        public string Subject { get; set; }

        public string Username { get; set; }
    }
}
