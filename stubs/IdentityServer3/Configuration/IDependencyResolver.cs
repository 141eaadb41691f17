// Stands in for IdentityServer3's IDependencyResolver (the package is not served): hands the registered objects to
// registration factories.
namespace IdentityServer3.Core.Configuration
{
    public interface IDependencyResolver
    {
        T Resolve<T>();
    }
}
