/*
 * Carries a database server, name and user, plus a flag recording connection errors.
 */
namespace Sytaro.ServiceHost
{
    public class DatabaseInfo
    {
        public string DatabaseServer { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseUser { get; set; }
        public bool ConnectionErrors { get; set; }
    }
}
