// Stand-in for Microsoft.Owin's IAuthenticationManager (the Microsoft.Owin package is not served):
// the sign-in side of an OWIN request, handed to the identity sign-in manager.
namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
    }
}
