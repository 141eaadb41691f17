using Newtonsoft.Json;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Server;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Core.Helpers;
using Sytaro.Core.Localization;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Sytaro.Security.IdentityServer;
using Sytaro.ServiceHost.Logging;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Filters;
using Serilog.Sinks.Async;
using Serilog.Sinks.SystemConsole.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using App = Sytaro.Security.IdentityServer.App;

namespace Sytaro.ServiceHost
{
    /// <summary>
    /// Keeps the process-wide server state in static fields, so there is one set of managers per
    /// process. The nested types supply imported configuration, certificate policy and the service
    /// wrapper.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The same identifier is passed to every certificate-binding call below, for both the
        /// service ports and the identity server URL. Bindings made by this process are therefore
        /// all registered under one application id.
        /// </summary>
        protected static Guid APPLICATION_ID = new Guid("f8181093-640a-4b67-8dfc-129202675d42");
        /// <summary>
        /// Created in Run once host bindings are ensured. Stop calls StopServices only if Run got
        /// this far.
        /// </summary>
        private static ServiceManager _serviceManager;
        /// <summary>
        /// Holds the communication singleton once the service hosts are up. It is started only when
        /// a network is available, but Stop still calls Stop on it whenever it was assigned.
        /// </summary>
        private static ServerCommuncationManager scm;
        /// <summary>
        /// Assigned only when the configuration asks for a local identity server. Otherwise it
        /// stays null and Stop skips it.
        /// </summary>
        private static App identityServer;
        /// <summary>
        /// Set only when the Web API is both enabled in appSettings and licensed. Stop stops and
        /// disposes it and then nulls it, so IsWebAPIAvailable reads false after shutdown.
        /// </summary>
        private static WebAPIManager _webAPIManager;
        /// <summary>
        /// Filled by RunDatabaseChecker from the CommonModelContext connection string before MEF
        /// starts. Its ConnectionErrors flag tells TryLogSystemAudit to skip writing audit rows
        /// while the database is known to be unreachable. It stays null if the connection string
        /// itself could not be read.
        /// </summary>
        public static DatabaseInfo DatabaseInfo;


        public const string ServiceName = "SytaroACSServer";
        private const uint ENABLE_EXTENDED_FLAGS = 0x0080;
        private static FileSink fileSink;

        /// <summary>
        /// Win32 console API, called only when the platform reports Win32NT. The caller ignores the
        /// boolean result, so a failed call just leaves the console mode unchanged.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetConsoleMode(IntPtr hConsoleHandle, uint dwMode);

        /// <summary>
        /// False before the manager exists, after Stop clears it, and whenever the manager itself
        /// reports it is not available.
        /// </summary>
        public static bool IsWebAPIAvailable { get { return _webAPIManager?.IsAvailable ?? false; } }
        /// <summary>
        /// Composed from named MEF exports in Run and read later in Run for the log level, log
        /// paths, the Seq sink and whether to host the identity server locally.
        /// </summary>
        public static Props ConfigProps { get; set; }

        /// <summary>
        /// As a service, the "installed" flag is read before ServiceBase.Run so that OnStart can
        /// start the worker. In console mode it is forced true and keys are read until X is
        /// pressed. The switch --console asks for console mode where UserInteractive is always
        /// false (under Mono).
        /// </summary>
        static async Task Main(string[] args)
        {
            // Service mode needs both a non-interactive session and no --console switch. Either an
            // interactive launch or the switch leads to the console branch.
            if (!Environment.UserInteractive && !args.Contains("--console"))
            {
                checkIfInstalled();
                using (var service = new Service())
                {
                    // Run blocks until the service controller stops the service. The using block
                    // then disposes the Service instance.
                    ServiceBase.Run(service);
                }
            }
            else
            {
                var handle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                // ENABLE_EXTENDED_FLAGS alone turns off QuickEdit, so a mouse selection in the
                // console cannot pause output. Only Windows has the console API.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    SetConsoleMode(handle, ENABLE_EXTENDED_FLAGS);
				installed = true;
                // The keys' work runs on this thread. Mono gives a thread the principal of the thread
                // that made it, not the default one that Run sets, so it is set here as well.
                Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
                // Start returns at once because the startup work runs on its own thread. The key
                // loop below is therefore live while startup is still in progress, and a key such
                // as B or A can act before the container is ready.
                Start(args);

                string info = "Press X to quit or I to open identity server in your browser";
                Console.WriteLine(info);

                // Only X leaves the loop. Each pass handles exactly one key and then either prints
                // the thread count or reprints the help line.
                while (true)
                {
                    var key = ReadKey();
                    if (key.Key == ConsoleKey.I)
                    {
                        // Elsewhere than Windows a URL is handed to xdg-open (Mono's shell execute
                        // cannot open one).
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                            System.Diagnostics.Process.Start(ConfigurationManager.AppSettings["IdentityAuthorityUrl"]);
                        else
                            System.Diagnostics.Process.Start("xdg-open", ConfigurationManager.AppSettings["IdentityAuthorityUrl"]);
                    }

                    // Backup errors are caught here and written to both the log and the console,
                    // so a failed backup leaves the key loop running.
                    if (key.Key == ConsoleKey.B)
                    {
                        try
                        {
                            RunDatabaseBackup();
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "Database backup failed");
                            Console.WriteLine($"Database backup failed: {ex.Message}");
                        }
                    }
                    // A runs one synchronisation on this thread and returns when it completes. S
                    // instead hands the work to the manager's long-running task and returns
                    // immediately.
                    if(key.Key == ConsoleKey.A)
                    {
                        SyncActiveDirectory();
                    }
                    if (key.Key == ConsoleKey.S)
                    {
                        StartSyncActiveDirectory();                        
                    }
                    if (key.Key == ConsoleKey.X)
                    {
                        break;
                    }
                    // The loop sleeps for 10 000 ms. Keys pressed during that time are not lost:
                    // they wait in the console input buffer and are handled afterwards.
                    if (key.Key == ConsoleKey.P)
                    {
                        System.Threading.Thread.Sleep(10000);
                    }                    
                    // The else pairs only with the T test. Every key other than T, including I, B,
                    // A, S and P, reprints the help line after its action, and X never gets here
                    // because of the break.
                    if(key.Key == ConsoleKey.T)
                    {
                        Console.WriteLine($"Current thread count: {System.Diagnostics.Process.GetCurrentProcess().Threads.Count}");
                    }
                    else
                    {
                        Console.WriteLine(info);
                    }
                }

                // Stop runs on this thread once X is pressed. The service thread is not joined, so
                // startup may still be running when shutdown begins.
                Stop();
                Console.WriteLine("Exiting");
                var currentThreads = System.Diagnostics.Process.GetCurrentProcess().Threads;
                foreach (System.Diagnostics.ProcessThread thread in currentThreads)
                {
                    // Mono counts the threads but gives no objects for them (null entries).
                    thread?.Dispose();
                }
                // Exit is needed here because the service thread was created without IsBackground
                // and is therefore a foreground thread. Such a thread would otherwise keep the
                // process alive after Main returns.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// The next key pressed. When the input is not a terminal (a pipe), where Mono gives no keys,
        /// the key is the next character read; at the input's end no key comes any more.
        /// </summary>
        private static ConsoleKeyInfo ReadKey()
        {
            // On a real terminal ReadKey(true) reads the key without echoing it to the screen.
            if (!Console.IsInputRedirected)
                return Console.ReadKey(true);
            int c = Console.In.Read();
            if (c < 0)
                Thread.Sleep(Timeout.Infinite);
            // The character is upper-cased and then cast to ConsoleKey, since the letter keys'
            // enum values equal the upper-case character codes. For example 'x' (120) becomes 'X'
            // (88), which is ConsoleKey.X, so both cases match. A newline matches none of the
            // handled keys and only reprints the help line.
            return new ConsoleKeyInfo((char)c, (ConsoleKey)char.ToUpperInvariant((char)c), false, false, false);
        }

        /// <summary>
        /// Called from the console A key and from the service's custom command. It runs the
        /// synchronisation synchronously on the caller's thread.
        /// </summary>
        private static void SyncActiveDirectory()
        {
            ActiveDirectorySyncManager adsm = ActiveDirectorySyncManager.Instance;
            adsm.RunSync();
        }
        /// <summary>
        /// Called by the S key and by Run when Active Directory is configured. The work continues
        /// inside the manager after this returns.
        /// </summary>
        private static void StartSyncActiveDirectory()
        {
            ActiveDirectorySyncManager adsm = ActiveDirectorySyncManager.Instance;
            adsm.StartLongRunningTask();
        }

        /// <summary>
        /// The file name has a timestamp with seconds, e.g. "Sytaro-2024-01-31-142530.bak", so
        /// repeated backups do not overwrite each other. The path is as seen by the SQL Server
        /// process, which writes the file.
        /// </summary>
        private static void RunDatabaseBackup()
        {
            // If no connection string named CommonModelContext exists, the indexer yields null and
            // the next line throws to the caller. The B key handler catches that and logs it.
            var connectionStringSettings = ConfigurationManager.ConnectionStrings["CommonModelContext"];

            // The builder is used only to take InitialCatalog, which becomes both the backup
            // target and the start of the file name.
            var connectionString = new SqlConnectionStringBuilder(connectionStringSettings.ConnectionString);
            FileStorageHelper.EnsurePathsExist();
            var backupLocation = FileStorageHelper.QuaviViaServerBackupPath;
            // The name uses local time from DateTime.Now, not UTC. The path uses a backslash
            // separator because the database server resolves it, not this process.
            var backupFileName = $"{backupLocation}\\{connectionString.InitialCatalog}-{DateTime.Now.ToString("yyyy-MM-dd-HHmmss")}.bak";
            BackupDatabase(connectionString, backupFileName);
        }

        /// <summary>
        /// Runs the same synchronous backup on a thread-pool thread. The returned task faults with
        /// whatever exception the backup throws.
        /// </summary>
        private Task BackupDatabaseAsync(SqlConnectionStringBuilder connectionString, string backupFileName) {
            return Task.Run(() => BackupDatabase(connectionString, backupFileName));
        }

        /// <summary>
        /// The connection is opened from the configured string rather than from the builder. The
        /// builder parameter supplies only the database name.
        /// </summary>
        private static void BackupDatabase(SqlConnectionStringBuilder connectionString, string backupFileName) {

            using (var connection = CreateDatabaseConnection(ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString)) {
                // The database name and file path travel as command parameters, which BACKUP
                // DATABASE accepts as variables. This keeps the names from being spliced into the
                // SQL text.
                string query = "BACKUP DATABASE @databaseName TO DISK = @backupFileName";

                using (var command = connection.CreateCommand()) {
                    command.CommandText = query;
                    AddParameter(command, "@databaseName", connectionString.InitialCatalog);
                    AddParameter(command, "@backupFileName", backupFileName);
                    // The connection is opened only after the command is fully built. The using
                    // blocks close both the command and the connection when the statement ends or
                    // throws.
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// A connection, not yet open, of the provider that the CommonModelContext connection
        /// string names (SqlClient for SQL Server, Npgsql for PostgreSQL).
        /// </summary>
        private static DbConnection CreateDatabaseConnection(string connectionString)
        {
            // The provider invariant name comes from the same config entry whatever string is
            // passed in. GetFactory throws if that provider is not registered.
            var connection = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings["CommonModelContext"].ProviderName).CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>
        /// Builds the parameter through the command itself so it works with any ADO.NET provider.
        /// The provider infers the database type from the runtime type of the value.
        /// </summary>
        private static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// In service mode OnStart calls this once; in console mode Main calls it. Each call adds
        /// another UnhandledException subscription.
        /// </summary>
        private static void Start(string[] args)
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;

            // The handler only logs and writes a failure audit. It cannot stop the runtime from
            // ending the process after an unhandled exception.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            
                
            // Console mode always passes, because Main forces installed to true. A service whose
            // config lacks installed="true" starts but runs no server thread.
            if (Environment.UserInteractive || installed)
            {
                // Startup runs on its own below-normal thread so that OnStart can return to the
                // service controller promptly and the console loop can keep reading keys.
                ThreadStart start = new ThreadStart(Program.Run);
                Thread thread = new Thread(start);
                thread.Name = "ServiceThread";
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }
        }
        /// <summary>
        /// The order is device communication, identity server, service hosts, then Web API. An
        /// exception from any step skips the steps after it but is still logged.
        /// </summary>
        private static void Stop()
        {
            try
            {                
                if (scm != null)
                {                    
                    scm.Stop();                   
                }
                if (identityServer != null)
                {
                    identityServer.Stop();
                }

                if(_serviceManager != null)
                {
                    _serviceManager.StopServices();
                }
                if (_webAPIManager != null)
                {
                    _webAPIManager.StopWebAPI();
                    _webAPIManager.Dispose();
                    _webAPIManager = null;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Caught error in Stop");
            }
            // Flushing happens outside the try, so the asynchronous sinks drain even after a
            // failed stop. Afterwards Log calls go to Serilog's silent default logger.
            Log.CloseAndFlush();
        }


        public static void Run()
        {
            try
            {
                // The principal becomes the AppDomain default for threads that have none of their
                // own. Main also sets it directly on the console thread for Mono.
                var claimsPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
                System.AppDomain.CurrentDomain.SetThreadPrincipal(claimsPrincipal);
                // This configuration is only a placeholder. Each logging path below builds a fresh
                // configuration and replaces it.
                LoggerConfiguration logConfig = new LoggerConfiguration();

                //First, check that database is able to connect. If not, just load the console and log sinks and Log this information
                RunDatabaseChecker();

                // The matching catch handles ConfigurationException from container setup. On that
                // path a default logger replaces the bootstrap one and the status becomes
                // INITIALIZING_FAILED, but Run still goes on to the host bindings.
                try
                {
                    // Needed because of MEF
                    ObjectBase.Container = MEFLoader.Init();

                    try
                    {
                        // Hooks audit-log writing into data events. SQL and other failures here
                        // are only reported, and startup continues with composition checks.
                        var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
                        DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(auditLogManager));
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        foreach (var item in ex.LoaderExceptions)
                        {
                            var message = item.Message;
                        }
                    }
                    catch (SqlException ex)
                    {
                        Log.Error(ex, "Error connecting to SQL");
                        Console.WriteLine("Error connecting to SQL");
                        Console.WriteLine(ex.Message);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error seeding services");
                        Console.WriteLine($"Error seeding services {e}");
                    }
                    // Prints any CompositionError values the container exports, so missing parts
                    // show on the console before ConfigProps is composed.
                    LogCompositionErrors(ObjectBase.Container);

                    var sytaroConfigurationLoader =
                        ObjectBase.Container.GetExport<SytaroConfigurationLoader>();
                    ConfigProps = new Props();
                    // Fills each Props property from its named export. See the Props summary for
                    // what happens if one is missing.
                    AttributedModelServices.ComposeParts(ObjectBase.Container, ConfigProps);

                    try
                    {

                        // A missing or unparsable value leaves the flag false, and false is what
                        // turns on the identity noise filter further down.
                        bool.TryParse(ConfigurationManager.AppSettings["LogAdditonalidentityDetails"], out bool LogAdditonalidentityDetails);

                        // The configured integer is cast straight to a level (see
                        // ServerLogEventLevel). The switch is local, so the level stays fixed
                        // until the process restarts.
                        var _levelSwitch = new LoggingLevelSwitch((Serilog.Events.LogEventLevel)ConfigProps.ServerLogEventLevel);
                        // Events whose SourceContext contains "Quartz" are dropped. Both sinks are
                        // asynchronous with a 10 000-event buffer and blockWhenFull false, so
                        // under a burst the extra events are dropped rather than stalling callers.
                        // The file is capped at 1 073 741 824 bytes (1 GiB) and rolls daily;
                        // because rollOnFileSizeLimit is false, once a day's file reaches the cap
                        // nothing more is written until the next day's file.
                        logConfig = new LoggerConfiguration()
                            .MinimumLevel.ControlledBy(_levelSwitch)
                            .Filter.ByExcluding(logEvent => logEvent.Properties.ContainsKey("SourceContext")
                                                && logEvent.Properties["SourceContext"].ToString().Contains("Quartz"))
                            .WriteTo.Async(a => a.Console(
                                restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}"),
                                blockWhenFull: false,
                                bufferSize: 10000)
                            .WriteTo.Async(a => a.File(
                                path: ConfigProps.ServerLogPath,
                                restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                fileSizeLimitBytes: 1073741824,
                                rollingInterval: Serilog.RollingInterval.Day,
                                retainedFileCountLimit: ConfigProps.ServerLogFileLimit,
                                rollOnFileSizeLimit: false),
                                blockWhenFull: false,
                                bufferSize: 10000);

                        // Returning true excludes the event. Traced cases: an IdentityServer3
                        // Error containing "Token handle not found" is excluded and replaced by
                        // one Debug line; an IdentityServer3 Warning is kept because Warning is
                        // above Information; a Cache Information event is excluded; events from
                        // other sources are kept.
                        Func<Serilog.Events.LogEvent, bool> removeIdentityNoiseFilter = evt =>
                        {
                            var isIdentityLog = Matching.FromSource("IdentityServer3").Invoke(evt);
                            var isCacheLog = Matching.FromSource("Cache").Invoke(evt);
                            var isDebugLevel = evt.Level <= LogEventLevel.Information;

                            if (isIdentityLog && evt.Level == LogEventLevel.Error)
                            {
                                var message = evt.RenderMessage();

                                if (message.Contains("Token handle not found"))
                                {
                                    // The replacement line carries no SourceContext, so when it
                                    // passes back through the pipeline this filter lets it
                                    // through.
                                    Log.Debug("Token Expired - Session has ended or token was revoked");
                                    return true; // We found it. Ignore this one.
                                }
                            }
                            return (isIdentityLog || isCacheLog) && isDebugLevel; // We didn't find it. Keep going.
                        };

                        // The filter is added to the existing builder, which is mutable, so it
                        // still takes effect even though it is added after the chain above.
                        if (!LogAdditonalidentityDetails)
                        {
                            logConfig.Filter.ByExcluding(removeIdentityNoiseFilter);
                        }


                        //check if seqloggers is configured
                        if (!string.IsNullOrWhiteSpace(ConfigProps.SEQLogPath))
                            logConfig.WriteTo.Seq(serverUrl: ConfigProps.SEQLogPath, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose);

                        // From here every static Log call uses the configured sinks. If building
                        // them threw, the catch below leaves the bootstrap logger in place.
                        Log.Logger = logConfig.CreateLogger();

                        LoggerManager.DefineFactory(new LoggerFactory<CommunicationLogger>());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error configuring logging. " + ex.Message);
                    }

                }
                catch (ConfigurationException ex)
                {
                    // Fallback logger for a broken configuration: verbose console plus a daily
                    // file under the common application data folder, keeping 31 files. The
                    // bootstrap logger keeps 50.
                    var _levelSwitch = new LoggingLevelSwitch(Serilog.Events.LogEventLevel.Verbose);

                    // Define default log location (adjust as needed)
                    string logFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sytaro", "QuaviViaServer", "Logs", "ServerLog.log"); // C:\ProgramData on Windows

                    // Create logger configuration with console sink and default file sink
                    logConfig = new LoggerConfiguration()
                        .MinimumLevel.ControlledBy(_levelSwitch)
                        .WriteTo.Console(
                            restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose  /* Adjust log level as needed */,
                            outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                        .WriteTo.File(
                            path: logFilePath,
                            restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose /* Adjust log level as needed */,
                            outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                            fileSizeLimitBytes: 1073741824, // Default file size limit
                            rollingInterval: Serilog.RollingInterval.Day, // Default rolling interval
                            retainedFileCountLimit: 31
                        );

                    // Create logger and assign to Log.Logger
                    Log.Logger = logConfig.CreateLogger();
                    // Run does not return on this path. If every later step succeeds, the end of
                    // startup sets the status to INITIALIZED.
                    ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZING_FAILED;
                    ServerStatusManager.Exception = ex;


                    // Log the configuration error message
                    Console.WriteLine($"Fatal Server Configuration Error\n   Details:{ex.Message}\n   Additional Details: {ex.InnerException}  ");
                    Log.Fatal(ex, "Fatal Server Configuration Error");
                    // The audit is skipped whenever the container was never built, because
                    // TryLogSystemAudit returns early when ObjectBase.Container is null.
                    TryLogSystemFailureAudit("Fatal server configuration error", ex);


                }

                // Missing keys give null values here. Host and ports feed the URL reservations,
                // the service factory and the client config file.
                string host = ConfigurationManager.AppSettings["ServiceHost"];
                string securePort = ConfigurationManager.AppSettings["ServiceSecurePort"];
                string unsecuredPort = ConfigurationManager.AppSettings["ServiceUnsecuredPort"];
                string identityUrl = ConfigurationManager.AppSettings["IdentityAuthorityUrl"];
                string identityScopeSecret = ConfigurationManager.AppSettings["IdentityScopeSecret"];

                // Reservations and the HTTPS certificate binding must exist before the service
                // hosts listen. Errors are swallowed inside, so a failure appears only as one log
                // line, and the hosts may fail later.
                EnsureHostBindings(host, unsecuredPort, false);
                EnsureHostBindings(host, securePort, true);




                // The factory gets both ports, the identity authority and the scope secret, so
                // every hosted service shares one set of endpoints and one token authority.
                ServiceHostFactory factory = new ServiceHostFactory(host, securePort, unsecuredPort, identityUrl, "adminservices", identityScopeSecret);                             
                _serviceManager = new ServiceManager(factory);
                // The manager raises this while starting services. The status reads DB_MIGRATIONS
                // while each database context is created and disposed, then goes back to
                // INITIALIZING.
                _serviceManager.StartupServiceStarted += () =>
                {
                    Console.WriteLine("Initializing Contexts");
                    Console.WriteLine("");
                    
                    
                    ServerStatusManager.ServerStatusType = ServerStatusType.DB_MIGRATIONS;
                    new CommonModelContext().Dispose();
                    new Sytaro.Security.Identity.SytaroIdentityDbContext().Dispose();
                    ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZING;
                    return true;
                };

                Log.Information($"QuaviVia Server - Version {Assembly.GetExecutingAssembly().GetName().Version}");
                Log.Information(String.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("Welcome", TranslationSource.Instance.CurrentCulture)));
                Log.Information("------------------------------");
                Log.Information("--   Database Information   --");
                Log.Information("------------------------------");
                Log.Information($"  Server: {DatabaseInfo.DatabaseServer}");
                Log.Information($"  Name:   {DatabaseInfo.DatabaseName}");
                Log.Information($"  User:   {DatabaseInfo.DatabaseUser}");
                Log.Information("------------------------------");
                Log.Information("");
                Log.Information("Starting services....");
                Log.Information("");
                _serviceManager.StartServices();
                Log.Information("");
                Log.Information("");
                Log.Information("");

                scm = ServerCommuncationManager.Instance;
                // Composing the singleton gives it its imports before its ports are set and before
                // Start.
                AttributedModelServices.ComposeParts(ObjectBase.Container, ServerCommuncationManager.Instance);

                {


                    int networkPort = 0;
                    // A missing or non-numeric NetworkMPDPort falls back to 8010.
                    if (!int.TryParse(ConfigurationManager.AppSettings["NetworkMPDPort"], out networkPort))
                    {
                        networkPort = 8010;
                    }

                    scm.MPDPort = networkPort;

                    var controllerPort = 8031;
                    // TryParse writes 0 into controllerPort when it fails, which is why the
                    // default is assigned again inside the if: for example "abc" gives 0 and then
                    // 8031.
                    if (!int.TryParse(ConfigurationManager.AppSettings["ControllerPort"], out controllerPort))
                    {
                        controllerPort = 8031;
                    }

                    // MPDPort is set regardless of the network check, but ControllerPort and Start
                    // only when a network is available. Starting later needs a service restart, as
                    // the log line says.
                    if (NetworkHelper.IsNetworkAvailable())
                    {
                        scm.ControllerPort = controllerPort;
                        scm.Start();
                    }
                    else
                    {
                        Log.Error("No network connection is available. Skipping MPD and Controller communication. Restart Sytaro service after the network connection is restored to enable this functionality");
                    }

                }

                
                if (ConfigProps.UseLocalIdentityServer)
                {

                    try
                    {
                        // An invalid or missing IdentityAuthorityUrl throws here. The catch below
                        // logs it, and the identity server start still goes ahead.
                        Uri identityUri = new Uri(identityUrl);
                        CertificateBindingReference certificateBindingReference = FindExistingCertificateBinding(identityUri);
                        if (certificateBindingReference != null && certificateBindingReference.Certificate != null)
                        {
                            // An existing binding is re-read and its hash checked. The binding is
                            // added again when none is found or when the hash fails the check.
                            var response = NetworkConfiguration.GetCertificateBinding(identityUri);
                            var certOk = CertificateManager.CheckServerCertificateHash(response.CertificateHash);
                            if (response == null || !certOk)
                            {
                                NetworkConfiguration.AddCertificateBinding(identityUri, APPLICATION_ID, certificateBindingReference.Certificate.Thumbprint);
                                Log.Information("Added new certificate binding for Identity Server");
                            }
                            else
                            {
                                Log.Debug("Existing identity certificate binding found. Skipping binding");
                            }
                        }
                        else
                        {
                            Log.Information("Existing certificate not found. Find certificate to bind to");

                            // With no usable existing binding, the store is searched for
                            // certificates whose subject matches the identity host exactly or by
                            // wildcard, leaving out root certificates.
                            var certFind = CertificateStoreHelper.FindCertificatesBySubjectName(identityUri.Host, includeRoot: false, exactMatchOrWildcard: true);

                            var certPolicy = certFind.Find(X509FindType.FindByIssuerName, "Sytaro Root Certificate Authority", true);


                            if (certFind != null && certFind.Count > 0)
                            {
                                // When several certificates match, only valid ones issued by the
                                // named root authority are considered and the first is bound. A
                                // single match is bound whatever its issuer.
                                if (certFind.Count > 1)
                                {
                                    var rootIssuedCerts = certFind.Find(X509FindType.FindByIssuerName, "Sytaro Root Certificate Authority", true);
                                    Log.Information("Adding new certificate binding for Identity Server with found certificate");
                                    NetworkConfiguration.AddCertificateBinding(identityUri, APPLICATION_ID, rootIssuedCerts[0].Thumbprint);
                                }
                                else
                                {

                                    Log.Information("Adding new certificate binding for Identity Server with found certificate");
                                    NetworkConfiguration.AddCertificateBinding(identityUri, APPLICATION_ID, certFind[0].Thumbprint);
                                }

                            }
                            else
                            {
                                Log.Information("No certificate found for Identity Server. Attempting to repair...");
                                // When nothing matches, a server certificate for the host is
                                // fetched or created under GetServerCertificateHandler's policy.
                                // It is bound only if one comes back.
                                var newIdentityCert = CertificateManager.GetOrCreateServerCertificate(identityUri.Host, new GetServerCertificateHandler());
                                if (newIdentityCert != null)
                                {
                                    Log.Information("New certificate created. Adding binding for Identity Server");
                                    NetworkConfiguration.AddCertificateBinding(identityUri, APPLICATION_ID, newIdentityCert.Thumbprint);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Certificate problems are logged and startup continues, so the identity
                        // server can still start without a working HTTPS binding.
                        Log.Error($"Error while trying to add identity certificate: \n {ex.Message} \n Inner Exception: {ex.InnerException?.Message ?? ""}");
                    }

                    Log.Information("Starting Local Identity Server with path: " + identityUrl);
                    // Initialize Self Hosted Identity Server
                    identityServer = new App();
                    // The scope and client secrets are read directly from appSettings rather than
                    // from the values fetched earlier.
                    identityServer.Start(identityUrl, ConfigurationManager.AppSettings["IdentityScopeSecret"], ConfigurationManager.AppSettings["IdentityClientSecret"]);

                    // Check if AdminPasswordReset is configured and reset administrator password if needed
                    bool.TryParse(ConfigurationManager.AppSettings["AdminPasswordReset"], out bool adminPasswordReset);
                    // This is a one-shot reset. The key is removed only after a successful reset,
                    // so a failed reset, or a missing Administrator operator, is attempted again
                    // on the next start.
                    if (adminPasswordReset)
                    {
                        var operatorManager = new OperatorManager();
                        // The operator is matched by exact, case-sensitive user name. If there is
                        // no match, nothing is reset and the config key stays in place.
                        var adminOperator = operatorManager.GetOperators().Where(x => x.UserName == "Administrator").FirstOrDefault();
                        
                        if (adminOperator != null)
                        {
                            Log.Warning("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                            Log.Warning("!!                                                                                       !!");
                            Log.Warning("!!                                                                                       !!");                                
                            Log.Warning("!! WARNING: AdminPasswordReset detected! Resetting Administrator password to the default !!");
                            Log.Warning("!!                                                                                       !!");
                            Log.Warning("!!                                                                                       !!");
                            Log.Warning("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

                            var result = operatorManager.AdminChangePassword(adminOperator.OperatorUserId, "sytaro", true); // true = forcePasswordChange

                            if (result.Succeeded)
                            {
                                // Remove AdminPasswordReset from config file
                                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                                config.AppSettings.Settings.Remove("AdminPasswordReset");
                                // Modified mode saves only what changed. RefreshSection makes
                                // later AppSettings reads in this process see the removal instead
                                // of the cached section.
                                config.Save(ConfigurationSaveMode.Modified);
                                ConfigurationManager.RefreshSection("appSettings");
                                
                                Log.Warning("Administrator password reset and config key removed");
                            }
                            else
                            {
                                Log.Error("Administrator password reset FAILED");
                                foreach (var error in result.Errors)
                                {
                                    Log.Error("   - " + error);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Log.Information("Not Starting Local Identity Server");
                }

                // Warm up IdentityServer before WebAPI startup to ensure it's responsive
                if (ConfigProps.UseLocalIdentityServer)
                {
                    WarmUpIdentityServer(identityUrl);
                }

                //Check for and process license file
                CheckLicensingConfig();
                CheckCloudConfig();
                // Unlike its neighbours it has no catch of its own. An IO failure here ends the
                // startup sequence through the outer catch, which skips the Web API, seeding and
                // the INITIALIZED status.
                CreateAutoClientConfig();

                try
                {
                    if (ActiveDirectorySyncManager.IsActiveDirectoryConfigured())
                    {
                        StartSyncActiveDirectory();

                    }
                    else
                    {
                        Log.Information("Active Directory Integration is not configured");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error Starting ActiveDirectory Integration", ex);
                }

                bool loadwebapi = false;
                bool startwebapi = false;
                // A missing or unparsable WebAPIEnabled value means the Web API is not loaded.
                if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIEnabled"], out loadwebapi))
                {
                    loadwebapi = false;
                }



                if (loadwebapi)
                {
                    var licenseService = ObjectBase.Container.GetExportedValue<ILicenseService>();
                    var license = licenseService.GetServerLicense();
                    // Starting needs all of these: the config flag, a valid license with a feature
                    // list, and a WebAPI feature whose value is "true" in any letter case.
                    if (license != null && license.LicensedFeatures != null && license.IsValid)
                    {
                        var webapi = license.LicensedFeatures.Where(x => x.Key == "WebAPI").FirstOrDefault();
                        if (webapi != null)
                        {
                            if (webapi.Value.ToLower() == "true")
                            {
                                startwebapi = true;
                            }
                        }
                    }

                    if (startwebapi)
                    {
                        Log.Information("Web API is enabled. Begin startup...");
                        try
                        {
                            _webAPIManager = new WebAPIManager();
                            _webAPIManager.StartWebAPI();
                        }
                        catch (Exception ex)
                        {
                            // A failed start is not fatal. The manager field stays set, so
                            // IsWebAPIAvailable then depends on the manager's own IsAvailable.
                            Log.Error(ex, "WebAPI startup failed, but continuing with server initialization. WebAPI features will not be available.");
                        }
                    }
                    else
                    {
                        Log.Warning("Web API is enabled but is not licensed. Please contact your Sytaro representative about updating your license to use the WebAPI feature.");
                    }
                }
                else
                {
                    Log.Debug("Skipping Web API loading because it is disabled. ");
                }


                #region Initialize Seed data if it doesnt exist yet
                ISeedService seedService = ObjectBase.Container.GetExportedValue<ISeedService>();
                // Seeding runs after the Web API is up. An exception here reaches the outer catch
                // and marks startup as failed.
                seedService.Run();
                #endregion

                #region Initialize password policy settings
                Log.Information("Initializing password policy settings...");
                try
                {
                    var passwordPolicyManager = new PasswordPolicyManager();
                    // Reading CurrentSettings is what loads the policy. A failure is logged only
                    // as a warning, and startup still completes.
                    var initialSettings = passwordPolicyManager.CurrentSettings;
                    Log.Information($"Password policy settings loaded successfully. Minimum length: {initialSettings.MinimumLength}, Require uppercase: {initialSettings.RequireUppercase}");
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Failed to initialize password policy settings, using defaults");
                }
                #endregion

                #region Set server status to initialized
                // Reached only if no exception escaped the steps above. Only here is the startup
                // audit written.
                ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZED;
                TryLogSystemStartupAudit();
                #endregion
            }
            catch (Exception e)
            {
                // Any escaping exception lands here. The status and exception are kept for
                // ServerStatusManager's readers, and a failure audit is attempted.
                ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZING_FAILED;
                ServerStatusManager.Exception = e;
                Console.WriteLine($"Fatal Startup Error\n   Details:{e.Message}\n   Additional Details: {e.InnerException}  ");
                Log.Fatal(e, "Caught error in Start");
                TryLogSystemFailureAudit("Fatal startup error", e);

            }


            // Job scheduling sits outside the startup try, so it runs even after a failed startup.
            // If the container was never built, the resulting exception is caught here.
            try
            {
                //Get the scheduler that quartz should use to run jobs
                var schedulerService = ObjectBase.Container.GetExportedValue<JobSchedulerService>();

                //tell it to run the schedulerservice and also check the database for any other jobs that should be setup
                schedulerService.ScheduleJobs().Wait();


            }
            catch (Exception ex)
            {
                Log.Error($"Error starting scheduled jobs. Jobs will not run. Please check for bad Cron Expressions.", ex);
            }

            try
            {
                // Initialize BLE credential scan polling timer.
                ObjectBase.Container.GetExportedValue<BleScanPollManager>();
            }
            catch (Exception ex)
            {
                Log.Error("Error starting BLE scan poll scheduler.", ex);
            }

            try
            {
                // The job is not awaited, so Run ends while it waits. The outer catch only sees
                // errors from starting the task; failures inside the backfill are logged by the
                // inner catch.
                Task.Run(async () =>
                {
                    int delaySeconds = 65;
                    // A missing, non-numeric or negative setting gives 65 seconds. Zero is
                    // accepted and means no wait.
                    if (!int.TryParse(ConfigurationManager.AppSettings["AuditHashBackfillDelaySeconds"], out delaySeconds) || delaySeconds < 0)
                    {
                        delaySeconds = 65;
                    }

                    int batchSize = 800;
                    // A failed parse leaves 0, which the check below turns into 800. For example
                    // "-5" becomes 800 and "250" stays 250.
                    int.TryParse(ConfigurationManager.AppSettings["AuditHashBackfillBatchSize"], out batchSize);
                    if (batchSize <= 0)
                    {
                        batchSize = 800;
                    }

                    Log.Debug($"Waiting {delaySeconds}s before checking audit hash backfill. Batch size {batchSize} ");
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));

                    try
                    {
                        Log.Information($"Starting audit hash backfill/legacy-fallback init with batch size {batchSize}, after {delaySeconds} seconds delay.");
                        var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
                        await auditLogManager.InitializeEventHashBackfillAndLegacyFallbackAsync(batchSize);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Audit hash backfill job failed.");
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error scheduling audit hash backfill job.");
            }


        }




        /// <summary>
        /// Writes each exported CompositionError description to the console only, not to the log.
        /// When the container exports none, nothing is printed.
        /// </summary>
        public static void LogCompositionErrors(CompositionContainer container)
        {
            var compositionExceptions = container.GetExportedValues<CompositionError>();
            foreach (var compositionEx in compositionExceptions)
            {
                Console.WriteLine("Composition Error: " + compositionEx.Description);
            }
        }
                
        /// <summary>
        /// Opens and closes one connection through the configured provider. Any exception is logged
        /// via the bootstrap logger and turned into false.
        /// </summary>
        private static bool TestDatabaseConnection(string connectionString)
        {
            try
            {
                using (var databaseConnection = CreateDatabaseConnection(connectionString))
                {
                    databaseConnection.Open();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Error testing database connection: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// The license file is deleted only after it validates. An invalid or empty file stays in
        /// place, so it is processed again and its errors logged on every start.
        /// </summary>
        private static void CheckLicensingConfig()
        {
            try
            {
                string licenseFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sytaro", "QuaviViaServer", "Config", @"QuaviVia_License.lic");

                // Check if the license file exists
                if (System.IO.File.Exists(licenseFilePath))
                {
                    // Read the license file into a byte array
                    byte[] licenseBytes = System.IO.File.ReadAllBytes(licenseFilePath);
                    if (licenseBytes == null || licenseBytes.Length == 0)
                    {
                        Log.Error("License file is empty or could not be read.");
                        return;
                    }

                    var licenseService = ObjectBase.Container.GetExportedValue<ILicenseService>();
                    // Process the license
                    LicenseValidation licenseResult = licenseService.ProcessLicense(licenseBytes);
                    if (licenseResult.IsValid)
                    {
                        System.IO.File.Delete(licenseFilePath);
                        Log.Information("License file " + licenseFilePath + " has been successfully processed and deleted.");
                    }
                    else
                    {
                        Log.Error("Invalid license file: " + licenseFilePath + ".");
                        foreach (var validationError in licenseResult.ValidationFailures)
                        {
                            Log.Error("  - " + validationError.Message + " ");
                        }
                    }
                }
                else
                {
                    Log.Verbose("No license file found. Skipping license processing.");
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Log.Error("License file not found: " + ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error("Access to license file is denied: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                Log.Error("An unexpected error occurred while checking the licensing information: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads the dropped-in JSON, enables mobile credentials with its values, and deletes the
        /// file only after the update call returns. Parse or update failures leave the file for the
        /// next start.
        /// </summary>
        private static void CheckCloudConfig()
        {
            try
            {
                string filePath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Sytaro",
                    "QuaviViaServer",
                    "Config",
                    "QuaviVia_CloudToken_data.json"
                );

                if (System.IO.File.Exists(filePath))
                {
                    string jsonString = System.IO.File.ReadAllText(filePath);
                    var cloudConfig = JsonConvert.DeserializeObject<CloudConfig>(jsonString);
                    // A file containing just the JSON literal null deserializes to null. It is
                    // reported and the file is kept.
                    if (cloudConfig == null)
                    {
                        Log.Error("Deserialized cloud config is null.");
                        return;
                    }
                    var sytaroCloudService = ObjectBase.Container.GetExportedValue<ISytaroCloudService>();

                    // Map CloudConfig to MobileCredentialSettings
                    var settings = new MobileCredentialSettings
                    {
                        AcsName = cloudConfig.DisplayName,
                        Host = cloudConfig.Host,
                        McAcsId = cloudConfig.McAcsId,
                        McToken = cloudConfig.Token,
                        IsEnabled = true
                    };

                    // Update settings
                    sytaroCloudService.UpdateMobileCredentialSettings(settings);


                    System.IO.File.Delete(filePath);
                }
                else
                {
                    Log.Verbose("No cloud config file found. Skipping loading.");
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Log.Error("Cloud config file not found: " + ex.Message, ex);
            }
            catch (JsonException ex)
            {
                Log.Error("Error parsing cloud config file: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                Log.Error("An unexpected error occurred while checking cloud config: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Rewrites the client configuration file on every start from the current appSettings,
        /// replacing any earlier copy. The directory is created first because Save does not create
        /// folders.
        /// </summary>
        private static void CreateAutoClientConfig()
        {
            var clientConfigFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sytaro", "QuaviViaServer", "Config", "QuaviViaClientConfig.proxml");

            string directoryName = System.IO.Path.GetDirectoryName(clientConfigFilePath);
            if (!System.IO.Directory.Exists(directoryName))
            {
                System.IO.Directory.CreateDirectory(directoryName);
            }

            var host = ConfigurationManager.AppSettings["ServiceHost"];
            var identityUrl = ConfigurationManager.AppSettings["IdentityAuthorityUrl"];
            var identityClientSecret = ConfigurationManager.AppSettings["IdentityClientSecret"];
            var securePort = ConfigurationManager.AppSettings["ServiceSecurePort"];
            var unsecuredPort = ConfigurationManager.AppSettings["ServiceUnsecuredPort"];


            // The file holds one root element with a child element for each setting: host,
            // identity authority URL, client secret and both service ports.
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(docNode);

            XmlNode configProductNode = doc.CreateElement("SytaroClientConfiguration");
            doc.AppendChild(configProductNode);

            XmlNode hostNode = doc.CreateElement("Host");
            hostNode.InnerText = host;
            configProductNode.AppendChild(hostNode);

            XmlNode identityAuthorityUrl = doc.CreateElement("IdentityAuthorityUrl");
            identityAuthorityUrl.InnerText = identityUrl;
            configProductNode.AppendChild(identityAuthorityUrl);

            XmlNode identityAuthorityScope = doc.CreateElement("IdentityClientSecret");
            identityAuthorityScope.InnerText = identityClientSecret;
            configProductNode.AppendChild(identityAuthorityScope);

            XmlNode serviceSecurePort = doc.CreateElement("ServiceSecurePort");
            serviceSecurePort.InnerText = securePort;
            configProductNode.AppendChild(serviceSecurePort);

            XmlNode serviceUnsecuredPort = doc.CreateElement("ServiceUnsecuredPort");
            serviceUnsecuredPort.InnerText = unsecuredPort;
            configProductNode.AppendChild(serviceUnsecuredPort);


            doc.Save(clientConfigFilePath);
        }

        /// <summary>
        /// Sets up the bootstrap logger and DatabaseInfo before the container exists. A connection
        /// failure only marks ConnectionErrors; it does not stop startup.
        /// </summary>
        private static void RunDatabaseChecker()
        {

            try
            {
                string logFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sytaro", "QuaviViaServer", "Logs", "ServerLog.log"); // C:\ProgramData on Windows

                // Create logger configuration with console sink and default file sink
                var debugLogger = new LoggerConfiguration()
                    .MinimumLevel.ControlledBy(new LoggingLevelSwitch(Serilog.Events.LogEventLevel.Verbose))
                    .WriteTo.Console(
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose /* Adjust log level as needed */,
                        outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .WriteTo.File(
                        path: logFilePath,
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose /* Adjust log level as needed */,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        fileSizeLimitBytes: 1073741824, // Default file size limit
                        rollingInterval: Serilog.RollingInterval.Day, // Default rolling interval
                        retainedFileCountLimit: 50
                    );

                // Create logger and assign to Log.Logger
                Log.Logger = debugLogger.CreateLogger();



                        
                // Retrieve connection string(s) from the config file
                var connectionString = ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString;

                // Create a SqlConnectionStringBuilder from the connection string
                var builder = new SqlConnectionStringBuilder(connectionString);

                DatabaseInfo = new DatabaseInfo
                {
                    DatabaseServer = builder.DataSource,
                    DatabaseName = builder.InitialCatalog,
                    DatabaseUser = builder.UserID,
                    ConnectionErrors = false
                };

                if (!TestDatabaseConnection(connectionString))
                {
                    DatabaseInfo.ConnectionErrors = true;
                    Log.Error("DATABASE ERROR: Unable to connect to database. Please check your connection string");
                    Log.Warning("------------------------------");
                    Log.Warning("--   Database Information   --");
                    Log.Warning("------------------------------");
                    Log.Warning($"  Server: {DatabaseInfo.DatabaseServer}");
                    Log.Warning($"  Name:   {DatabaseInfo.DatabaseName}");
                    Log.Warning($"  User:   {DatabaseInfo.DatabaseUser}");
                    Log.Warning("------------------------------");
                    Log.Warning("");
                }
                else
                {
                    DatabaseInfo.ConnectionErrors = false;
                }
            }
            catch (Exception ex)
            {
                // This handles a missing or unreadable connection string. DatabaseInfo then stays
                // unset and the details go to the console.
                Console.WriteLine("Error retrieving database connection string. Please check the application config file.");
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Raised for exceptions that no thread handled. Logging and the audit attempt happen
        /// before the runtime ends the process.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {            
            HandleException((Exception)e.ExceptionObject);
        }
        private static void EnsureHostBindings(string host, string port, bool useHTTPS)
        {
            try
            {
                // The owner is translated from the well-known world SID because that group's name
                // is localized on non-English Windows. The literal stays only if the translation
                // yields no account.
                string owned = "Everyone";

                X509Certificate2 serverCertificate = null;
                SecurityIdentifier allUsers = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                NTAccount allUsersAccount = allUsers.Translate(typeof(NTAccount)) as NTAccount;
                if (allUsersAccount != null)
                {
                    owned = allUsersAccount.ToString();
                }
                // The scheme follows useHTTPS, so one call covers either the plain or the secure
                // port.
                string url = string.Format("{0}://{1}:{2}", useHTTPS == true ? "https" : "http", host, port);
                Uri address = new Uri(url);
                GetUrlReservationResponse response = NetworkConfiguration.GetUrlReservation(AclUrl(address));
                if (useHTTPS)
                {
                    // For HTTPS the server certificate is fetched or created before the
                    // reservation, and bound to the address only after the reservation is ensured.
                    serverCertificate = CertificateManager.GetOrCreateServerCertificate(address.Host, new GetServerCertificateHandler());
                }

                CertificateManager.EnsureUrlReservation(AclUrl(address), owned);

                if (useHTTPS)
                {
                    Log.Information("Calling NetworkConfiguration.EnsureCertificateBinding");
                    NetworkConfiguration.EnsureCertificateBinding(address, APPLICATION_ID, serverCertificate.Thumbprint);
                }


            }
            catch (Exception)
            {
                Log.Error("Error running EnsureHostBindings");
            }

        }
        static string AclUrl(Uri address)
        {
            return string.Format("{0}://+:{1}/", address.Scheme, address.Port);
        }

        /// <summary>
        /// Configuration values supplied by MEF under SytaroConfigurationLoader contract names.
        /// ComposeParts fails if an export for any of these names is missing.
        /// </summary>
        public class Props
        {
            [Import("SytaroConfigurationLoader.UseLocalIdentityServer")]
            public bool UseLocalIdentityServer { get; set; }

            [Import("SytaroConfigurationLoader.MaxPortraitWidth")]
            public int MaxPortraitWidth { get; set; }

            [Import("SytaroConfigurationLoader.ServerLogPath")]
            public string ServerLogPath { get; private set; }

            [Import("SytaroConfigurationLoader.SEQLogPath")]
            public string SEQLogPath { get; private set; }

            [Import("SytaroConfigurationLoader.ServerLogFileLimit")]
            public int ServerLogFileLimit { get; private set; }

            /// <summary>
            /// Holds a Serilog level number, 0 for Verbose up to 5 for Fatal, so 2 means
            /// Information.
            /// </summary>
            [Import("SytaroConfigurationLoader.ServerLogEventLevel")]
            public int ServerLogEventLevel { get; private set; }
        }

        /// <summary>
        /// Policy passed to certificate creation: any existing certificate is accepted, and issuing
        /// from a root authority is the default.
        /// </summary>
        private class GetServerCertificateHandler : IGetServerCertificateHandler
        {
            public bool ShouldUseExistingCertificate(X509Certificate2 certificate)
            {
                return true;
            }

            public bool ShouldUseRootAuthority()
            {
                var useRootAuthority = true;
                try
                {
                    // Parse throws on a missing or non-boolean value such as "yes", which falls
                    // back to true. "False" in any case parses to false.
                    useRootAuthority = Boolean.Parse(ConfigurationManager.AppSettings["useselfsignedrootauthority"]);
                }
                catch (Exception)
                {
                    useRootAuthority = true;
                }

                return useRootAuthority;
            }
        }

        /// <summary>
        /// Declines every request to overwrite an existing port binding.
        /// </summary>
        private class PortAvailabilityHandler : IPortAvailbiltyHandler
        {

            public bool ShouldOverwritePortBinding(Uri address, string applicationId, string certificateHash)
            {
                return false;
            }
        }


        /// <summary>
        /// Result of FindExistingCertificateBinding. The identity setup treats a null Certificate
        /// the same as having no binding.
        /// </summary>
        public class CertificateBindingReference
        {
            public CertificateBindingReference(Uri address, X509Certificate2 certificate, bool portHasBinding)
            {
                this.Address = address;
                this.Certificate = certificate;
                this.PortHasBinding = portHasBinding;
            }

            public Uri Address { get; set; }
            public X509Certificate2 Certificate { get; set; }
            public bool PortHasBinding { get; set; }
        }

        /// <summary>
        /// Returns null for a null address or when no certificate hash is bound to it. Otherwise
        /// the certificate is loaded from the store by that hash.
        /// </summary>
        private static CertificateBindingReference FindExistingCertificateBinding(Uri address)
        {
            if (address == null) return null;
            var response = NetworkConfiguration.GetCertificateBinding(address);
            if (response == null || response.CertificateHash == null) {
                Log.Information("No Certificate Binding Found for {0} ", address.Host);
                return null;
            }

            var certificate = CertificateStoreHelper.LoadCertificateByThumbprint(response.CertificateHash);
            return new CertificateBindingReference(address, certificate, response.PortHasBinding);

        }

        /// <summary>
        /// Reads the "installed" key straight from the exe config XML, under a custom "Sytaro"
        /// section rather than appSettings. If the file or key is missing, an exception is caught
        /// and installed stays false, and Start then never launches the service thread.
        /// </summary>
        private static void checkIfInstalled()
        {
            try
            {
                var filename = Assembly.GetExecutingAssembly().Location;

                // The config is found by a fixed file name in the executing assembly's folder, not
                // through the configuration system.
                filename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filename), "Sytaro.ServiceHost.Console.exe.config");

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);

                var root = xmlDoc.DocumentElement;
                // Only the exact, case-sensitive value "true" counts, so "True" leaves installed
                // false.
                installed = (getValueAttributeByKey(root, "installed")?.Value == "true");                
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while waiting for installed value");
            }
        }

        private static XmlAttribute getValueAttributeByKey(XmlNode root, string keyName)
        {
            // The path is relative to the document element: a Sytaro element under it containing
            // an add element with the given key. A missing node throws, and checkIfInstalled
            // catches that.
            var node = root.SelectSingleNode("Sytaro/add[@key='" + keyName + "']");

            return node.Attributes["value"];
        }

        /// <summary>
        /// Written by Main or checkIfInstalled before Start reads it, and not changed afterwards.
        /// </summary>
        private static bool installed = false;

        /// <summary>
        /// Thin adapter between the service controller and the static Start, Stop, backup and sync
        /// methods.
        /// </summary>
        public class Service : ServiceBase
        {
            public Service()
            {
                this.ServiceName = Program.ServiceName;
            }

            protected override void OnStart(string[] args)
            {
                
                Program.Start(args);
            }

            protected override void OnStop()
            {
                Program.Stop();
            }

            /// <summary>
            /// The base handler runs first. Each recognised command then runs synchronously on the
            /// controller's callback thread.
            /// </summary>
            protected override void OnCustomCommand(int command)
            {
                base.OnCustomCommand(command);
                if (command == (int)CustomServiceCommands.BackupDatabase)
                {
                    Program.RunDatabaseBackup();
                }
                if(command == (int)CustomServiceCommands.SyncActiveDirectory)
                {                    
                    Program.SyncActiveDirectory();
                }
                
            }
        }

        /// <summary>
        /// Shared by the unhandled-exception event. It writes both a log entry and, if possible, a
        /// failure audit row.
        /// </summary>
        private static void HandleException(Exception e)
        {
            
            Log.Error(e, "An unexpected application exception occurred in the Sytaro service. ");
            TryLogSystemFailureAudit("Unhandled application exception", e);
        }

        private static void TryLogSystemStartupAudit()
        {
            TryLogSystemAudit(manager => manager.LogSystemStartup());
        }

        private static void TryLogSystemFailureAudit(string context, Exception exception = null)
        {
            TryLogSystemAudit(manager => manager.LogSystemFailure(context, exception));
        }

        /// <summary>
        /// Skips auditing when the container does not exist yet or the database check failed. A
        /// null DatabaseInfo does not skip. Any failure becomes a warning, so auditing cannot break
        /// startup or exception handling.
        /// </summary>
        private static void TryLogSystemAudit(Action<AuditLogManager> logAction)
        {
            try
            {
                if (ObjectBase.Container == null)
                {
                    return;
                }

                if (DatabaseInfo != null && DatabaseInfo.ConnectionErrors)
                {
                    return;
                }

                var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
                logAction(auditLogManager);
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to write system startup/failure audit log.");
            }
        }

        private static void GenerateClientConfigFile()
        {
        }



        /// <summary>
        /// Blocks the startup thread until the discovery document answers with a success status, or
        /// until all attempts are used up.
        /// </summary>
        private static void WarmUpIdentityServer(string authorityUrl)
        {
            if (string.IsNullOrWhiteSpace(authorityUrl))
            {
                Log.Debug("IdentityAuthorityUrl not configured; skipping IdentityServer warm-up.");
                return;
            }

            // Use the OpenID Connect discovery endpoint as a readiness check.
            var discoveryUrl = authorityUrl.TrimEnd('/') + "/.well-known/openid-configuration";
            var delayBetweenAttempts = TimeSpan.FromSeconds(2);

            Log.Information("Waiting for Identity Server to be ready...");
            using (var httpClient = new HttpClient())
            {
                httpClient.Timeout = TimeSpan.FromSeconds(5);

                // Non-success responses and exceptions both retry. In the worst case that is 15
                // five-second timeouts plus 14 two-second pauses, about 103 seconds.
                for (int attempt = 1; attempt <= 15; attempt++)
                {
                    try
                    {
                        var response = httpClient.GetAsync(discoveryUrl).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            Log.Information($"Identity Server is ready and responding (attempt {attempt}).");
                            return;
                        }
                        Log.Debug($"Identity Server warm-up attempt {attempt}/{15} - Status: {(int)response.StatusCode} ({response.ReasonPhrase})");
                    }
                    catch (Exception ex)
                    {
                        // Result wraps failures in an AggregateException. GetBaseException unwraps
                        // it to the underlying cause, such as a timeout's cancellation.
                        var rootException = ex.GetBaseException();
                        Log.Debug($"Identity Server warm-up attempt {attempt}/{15} - Error: {rootException.GetType().Name}: {rootException.Message}");
                        if (attempt == 15)
                        {
                            Log.Warning(ex, "Final Identity Server warm-up attempt failed with full exception details:");
                        }
                    }

                    if (attempt < 15)
                    {
                        Thread.Sleep(delayBetweenAttempts);
                    }
                }
            }

            // Reached only when none of the 15 attempts succeeded. Startup continues with the Web
            // API regardless.
            Log.Warning("Identity Server did not respond successfully after 15 attempts. WebAPI startup may fail. Consider increasing the wait time or checking Identity Server logs.");
        }
    }
}
