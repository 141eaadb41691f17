using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using Npgsql;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Core.ServiceModel;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The built server program (Sytaro.ServiceHost.Console.exe, in this folder with its parts) run under Mono in
    /// console mode, with its settings (server.config, the program's app.config) pointed at the database
    /// sytaro_server_test, free ports, a log file of the run and the directory of tools/slapd.sh (its sync timed
    /// hourly). Its keys are written to its input; its console output is kept.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        public const string Database = "sytaro_server_test";

        // The first server of a run starts on a fresh database, which it migrates and seeds.
        private static readonly Lazy<bool> FreshDatabase = new Lazy<bool>(() => { CreateDatabase(); return true; });

        private readonly Process _process;
        private readonly List<string> _output = new List<string>();

        public ServerProcess()
        {
            _ = FreshDatabase.Value;
            UnsecuredPort = FreePort();
            IdentityUrl = $"https://localhost:{FreePort()}/identity";
            ControllerPort = FreePort();
            WriteSettings();

            _process = Process.Start(new ProcessStartInfo("mono", "Sytaro.ServiceHost.Console.exe --console")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                EnvironmentVariables = { ["MONO_IOMAP"] = "all" }
            });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.Add(e.Data); };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        public int UnsecuredPort { get; }

        public string IdentityUrl { get; }

        public int ControllerPort { get; }

        public Process Process => _process;

        public static string ConnectionString => $"Host=127.0.0.1;Database={Database};Username=sytaro;Password=sytaro";

        private static void CreateDatabase()
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Database=postgres;Username=sytaro;Password=sytaro"))
            {
                connection.Open();
                foreach (var sql in new[] { $"DROP DATABASE IF EXISTS {Database} WITH (FORCE)", $"CREATE DATABASE {Database}" })
                    using (var command = new NpgsqlCommand(sql, connection))
                        command.ExecuteNonQuery();
            }
        }

        private void WriteSettings()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var config = XDocument.Load(Path.Combine(folder, "server.config"));
            var settings = config.Root.Element("appSettings");
            void Set(string key, object value)
            {
                var setting = settings.Elements("add").FirstOrDefault(x => (string)x.Attribute("key") == key);
                if (setting == null)
                    settings.Add(setting = new XElement("add", new XAttribute("key", key)));
                setting.SetAttributeValue("value", value);
            }

            Set("ServiceSecurePort", FreePort());
            Set("ServiceUnsecuredPort", UnsecuredPort);
            Set("IdentityAuthorityUrl", IdentityUrl);
            Set("ControllerPort", ControllerPort);
            Set("NetworkMPDPort", FreePort());
            Set("WebAPIPort", FreePort());
            Set("ServerLogPath", Path.Combine(Path.GetTempPath(), "server-tests", Guid.NewGuid().ToString("N"), "ServerLog.log"));
            // The Active Directory section, as the settings file's comment shows, with the reader's password protected
            // by this user (the one that runs the server).
            config.Root.Element("configSections").Add(new XElement("section", new XAttribute("name", "ActiveDirectory"),
                new XAttribute("type", "System.Configuration.AppSettingsSection, System.Configuration")));
            var password = new SecureString();
            foreach (var c in "reader-secret")
                password.AppendChar(c);
            config.Root.Element("configSections").AddAfterSelf(new XElement("ActiveDirectory", new Dictionary<string, string>
            {
                ["domain"] = $"127.0.0.1:{Environment.GetEnvironmentVariable("SYTARO_LDAP_PORT") ?? "10389"}/dc=sytaro,dc=test",
                ["username"] = "cn=reader,dc=sytaro,dc=test",
                ["password"] = DPAPIEncryption.EncryptString(password),
                ["userquery"] = "(&(objectClass=user)(objectCategory=person)(whenChanged>=$ACSLastSync$))",
                ["opquery"] = "(&(objectClass=user)(objectCategory=person))",
                ["lastsync"] = "19700101000000.0Z",
                ["timetosync"] = "3600",
                ["disablebehavior"] = "DISABLE",
                ["credentialbehavior"] = "ADD"
            }.Select(x => new XElement("add", new XAttribute("key", x.Key), new XAttribute("value", x.Value)))));
            foreach (var connection in config.Root.Element("connectionStrings").Elements("add"))
                connection.SetAttributeValue("connectionString", ((string)connection.Attribute("connectionString")).Replace("Database=sytaro;", $"Database={Database};"));
            config.Save(Path.Combine(folder, "Sytaro.ServiceHost.Console.exe.config"));
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Presses a key of the console.
        /// </summary>
        public void Press(char key)
        {
            _process.StandardInput.Write(key);
            _process.StandardInput.Flush();
        }

        public int OutputCount
        {
            get { lock (_output) return _output.Count; }
        }

        /// <summary>
        /// The first line of the output from line <paramref name="from"/> on that holds the text, waiting for it.
        /// </summary>
        public string WaitForLine(string text, int from = 0, int seconds = 60)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                lock (_output)
                {
                    var line = _output.Skip(from).FirstOrDefault(x => x.Contains(text));
                    if (line != null) return line;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException($"No line with \"{text}\" in the server's output:\n{string.Join("\n", _output)}");
        }

        /// <summary>
        /// The server's status as its status service tells it on the unsecured port.
        /// </summary>
        public ServerStatus GetStatus()
        {
            var factory = new ChannelFactory<IServerStatusService>(ServiceConfigurationHelper.CreateBinding(),
                new EndpointAddress($"http://localhost:{UnsecuredPort}/{Constants.ServiceRoutes.ServerStatus}"));
            try
            {
                return factory.CreateChannel().GetServerStatus();
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>
        /// Waits until the start-up has set the status INITIALIZED (or failed).
        /// </summary>
        public ServerStatus WaitForStartup(int seconds = 120)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            ServerStatus status = null;
            while (DateTime.UtcNow < end && !_process.HasExited)
            {
                try
                {
                    status = GetStatus();
                    if (status.ServerStatusType == ServerStatusType.INITIALIZED || status.ServerStatusType == ServerStatusType.INITIALIZING_FAILED)
                        return status;
                }
                catch (Exception e) when (e is CommunicationException || e is WebException)
                {
                    // The status host is not open yet (Mono's WCF may drop the connection while it opens).
                }
                Thread.Sleep(500);
            }
            Assert.Fail($"The server did not start (status {status?.ServerStatusType}):\n{string.Join("\n", _output)}");
            return null;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                Press('x');
                if (!_process.WaitForExit(30000))
                    _process.Kill();
            }
            _process.Dispose();
        }
    }
}
