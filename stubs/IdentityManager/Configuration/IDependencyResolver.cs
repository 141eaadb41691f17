// Stands in for IdentityManager's IDependencyResolver (the package is not served).
namespace IdentityManager.Configuration
{
    public interface IDependencyResolver
    {
        T Resolve<T>();
    }
}
