// Stand-in for Microsoft.Owin.Security's IDataProtectionProvider (the Microsoft.Owin.Security
// package is not served): hands out a protector per purpose.
namespace Microsoft.Owin.Security.DataProtection
{
    public interface IDataProtectionProvider
    {
        IDataProtector Create(params string[] purposes);
    }
}
