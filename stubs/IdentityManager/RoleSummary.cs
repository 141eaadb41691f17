// Stands in for IdentityManager's RoleSummary (the package is not served).
namespace IdentityManager
{
    public class RoleSummary
    {
        public string Subject { get; set; }

        public string Name { get; set; }
    }
}
