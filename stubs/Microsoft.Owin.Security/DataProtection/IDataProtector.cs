// Stand-in for Microsoft.Owin.Security's IDataProtector (the Microsoft.Owin.Security package is
// not served): protects and unprotects data for one purpose.
namespace Microsoft.Owin.Security.DataProtection
{
    public interface IDataProtector
    {
        byte[] Protect(byte[] userData);

        byte[] Unprotect(byte[] protectedData);
    }
}
