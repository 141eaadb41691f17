// Stands in for IdentityManager's Registration<T, TImpl> (the package is not served).
namespace IdentityManager.Configuration
{
    public class Registration<T, TImpl> : Registration<T>
        where T : class
        where TImpl : class, T
    {
        public Registration()
            : base(typeof(TImpl))
        {
        }
    }
}
