// Stands in for IdentityServer3's Registration<T, TImpl> (the package is not served): T is served by building TImpl.
namespace IdentityServer3.Core.Configuration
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
