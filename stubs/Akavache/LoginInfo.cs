// Stand-in for Akavache's LoginInfo: a saved user name and password.
namespace Akavache
{
    /// <summary>
    /// A user name and password saved for a host.
    /// </summary>
    public class LoginInfo
    {
        public LoginInfo(string username, string password)
        {
            UserName = username;
            Password = password;
        }

        public string UserName { get; }

        public string Password { get; }
    }
}
