/*
 * Keeps local users, their credentials and access profiles in step with Active Directory on a
 * repeating timer. A lazily built single instance reads the "ActiveDirectory" configuration
 * section and builds an ADIntegration helper whose user and op queries have $ACSLastSync$ filled
 * from the stored last sync time. It enables itself only when domain, username and password are
 * all non-empty. StartLongRunningTask arms a one-shot timer whose handler runs RunSync and re-arms
 * while started is true, and StopLongRunningTask clears that flag. Each sync imports every
 * returned domain user, applies the configured disable and credential behaviors, then stores the
 * query time as the new last sync and pushes refreshed queries into the helper.
 */
using Sytaro.ActiveDirectory;
using CLogger = Sytaro.Communication.Logging;
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Collections.Specialized;
using Sytaro.Core.Common;
using Sytaro.Business.Entities;
using Sytaro.Core.Helpers;
using Sytaro.Core.Enums;
using System.ComponentModel.Composition;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Managers;
using System.Timers;

namespace Sytaro.Business.Managers
{
    public class ActiveDirectorySyncManager : CLogger.ILoggable
    {
        /// <summary>
        /// Set true only inside Instance around the constructor call, so any other use of new
        /// reaches the constructor with false and throws.
        /// </summary>
        private static bool creationAllowed = false;
        private static ActiveDirectorySyncManager _globalActiveDirectorySyncManager;

        /// <summary>
        /// started controls timer re-arming, runningSync blocks re-entry into RunSync, and
        /// pendingSync records a request that arrived mid-run so the running call repeats once at
        /// its end.
        /// </summary>
        bool started = false;
        bool runningSync = false;
        bool pendingSync = false;
        private Timer timer;
        // The principal of the thread that scheduled the sync; the timer's thread runs under it
        // (Mono does not carry a thread's principal over to the timer's thread).
        private System.Security.Principal.IPrincipal timerPrincipal;
        private List<IDisposable> taskDisposables = new List<IDisposable>();
        private ActiveDirectory.ADIntegration adHelper;
        /// <summary>
        /// These defaults stay in effect when the configuration section is absent and the
        /// constructor skips parsing.
        /// </summary>
        ActiveDirectoryDisableBehavior disableBehavior = ActiveDirectoryDisableBehavior.NONE;
        ActiveDirectoryCredentialBehavior credentialBehavior = default(ActiveDirectoryCredentialBehavior);

        /// <summary>
        /// If composition leaves these fields null, the constructor and RunSync fetch them from
        /// ObjectBase.Container on first use.
        /// </summary>
        [Import]
        private UserManager _userManager = null;        
        [Import]
        private ICredentialService _credentialService = null;
        [Import]
        private IAccessProfileService _accessProfileService = null;

        private bool _enabled = false;
        public bool Enabled
        {
            get { return _enabled; }
        }

        /// <summary>
        /// Builds the instance on first access; every later access while disabled logs the warning
        /// again.
        /// </summary>
        public static ActiveDirectorySyncManager Instance
        {
            get
            {
                if (_globalActiveDirectorySyncManager == null)
                {
                    creationAllowed = true;
                    _globalActiveDirectorySyncManager = (ActiveDirectorySyncManager)new ActiveDirectorySyncManager();
                    creationAllowed = false;
                }
                if (!_globalActiveDirectorySyncManager.Enabled)
                {
                    _globalActiveDirectorySyncManager.Log("Active Directory not configured!");
                }
                return _globalActiveDirectorySyncManager;
            }
        }
        
        /// <summary>
        /// Missing keys come back as "", so an absent disablebehavior or credentialbehavior makes
        /// Enum.Parse throw, and that exception escapes through Instance.
        /// </summary>
        public ActiveDirectorySyncManager()
        {
            if (!creationAllowed)
            {
                throw new Exception("Please use Instance. This is a Singleton");
            }

            if (IsActiveDirectoryConfigured())
            {
                var domain = getFieldFromActiveDirectoryConfig("domain");
                var username = getFieldFromActiveDirectoryConfig("username");
                var password = getFieldFromActiveDirectoryConfig("password");
                var lastSyncTime = getFieldFromActiveDirectoryConfig("lastsync");
                // Every $ACSLastSync$ in the configured query is replaced by the stored lastsync
                // string; with no stored value the placeholder becomes empty.
                var userQuery = getFieldFromActiveDirectoryConfig("userquery").Replace("$ACSLastSync$", lastSyncTime);
                var opQuery = getFieldFromActiveDirectoryConfig("opquery").Replace("$ACSLastSync$", lastSyncTime);

                disableBehavior = (ActiveDirectoryDisableBehavior)Enum.Parse(typeof(ActiveDirectoryDisableBehavior), getFieldFromActiveDirectoryConfig("disablebehavior"));
                credentialBehavior = (ActiveDirectoryCredentialBehavior)Enum.Parse(typeof(ActiveDirectoryCredentialBehavior), getFieldFromActiveDirectoryConfig("credentialbehavior"));

                // The helper below is built even when this is false; Enabled is what stops the
                // timer and RunSync from using it.
                _enabled = !string.Equals(domain, "") && !string.Equals(username, "") && !string.Equals(password, "");

                this.Log("User Query: " + userQuery);
                // The configured password is decrypted with DPAPIEncryption.DecryptString before
                // it reaches ADIntegration.
                adHelper = new ADIntegration(domain, username, DPAPIEncryption.DecryptString(password), userQuery, opQuery);

                if (_userManager == null)
                {
                    _userManager = ObjectBase.Container.GetExportedValue<UserManager>();
                }

                this.Log("New Active Directory helper created. Enabled status: " + _enabled.ToString() + "; Disable behavior raw: " + disableBehavior.ToString());
            }
            else
            {
                _enabled = false;
            }
        }
        /// <summary>
        /// Does nothing when disabled or when a timer was already started by an earlier call.
        /// </summary>
        public void StartLongRunningTask()
        {
            if (!_enabled)
            {
                this.Log("Active Directory not configured, service not starting...");
                return;
            }

            if (!started)
            {
                started = true;

                var secondsString = getFieldFromActiveDirectoryConfig("timetosync");

                double seconds = 0;
                // An unparsable value such as "abc" falls back to 300 seconds, while a parsed 0 or
                // negative value turns syncing off.
                if (!double.TryParse(secondsString, out seconds))
                {
                    seconds = 300;
                    this.Log("Invalid time parsed! May not be configured! Defaulting 5 minute sync time...");
                }

                //If 0 or less seconds passed, that means this is turned off.
                if (seconds <= 0)
                {
                    this.Log("Active Directory Sync not enabled!");
                    // Clearing started lets a later call try again once the interval is
                    // configured.
                    started = false;
                    return;
                }

                // For example, 300 seconds becomes 300000 milliseconds for the timer.
                double ms = TimeSpan.FromSeconds(seconds).TotalMilliseconds;
                timerPrincipal = System.Threading.Thread.CurrentPrincipal;
                timer = new Timer(ms);
                // One-shot firing lets Timer_Elapsed restart the timer only after a sync finishes,
                // so timer runs never overlap and the interval counts from the end of one sync.
                timer.AutoReset = false;
                timer.Elapsed += Timer_Elapsed;
                timer.Start();
                this.Log("Active Directory Sync scheduled, syncing every " + seconds + " seconds.");
            }
        }

        /// <summary>
        /// Clearing started means a Timer_Elapsed still in progress will not restart the timer when
        /// its sync returns.
        /// </summary>
        public void StopLongRunningTask()
        {
            if (timer != null) timer.Stop();

            foreach (var task in taskDisposables)
            {
                if (task != null)
                {
                    task.Dispose();
                }
            }

            taskDisposables = new List<IDisposable>();

            if (timer != null) timer.AutoReset = false;
            started = false;

            this.Log("Active Directory Sync disabled.");
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Returning here also skips the restart, so the timer stays stopped.
            if (!_enabled) return;

            System.Threading.Thread.CurrentPrincipal = timerPrincipal;
            RunSync();
            if (started)
            {
                timer.Start();
            }
            this.Log(new LogEntry(LoggingEventType.Information, "Active Directory Sync completed.", null));
        }

        /// <summary>
        /// Callable directly as well as from the timer; returns at once when disabled.
        /// </summary>
        public void RunSync()
        {
            if (!Enabled) return;

            this.Log(new LogEntry(LoggingEventType.Information, "Syncing Active Directory...", null));
            // Cleared before the check so that several requests arriving during one run collapse
            // into a single extra run.
            pendingSync = false;

            if (runningSync)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "Cannot run sync while already running. Setting pending sync to true", null));
                pendingSync = true;
                return;
            }

          
            runningSync = true;
            // Taken before querying, so the stored lower bound for the next run is no later than
            // the moment this query was made.
            string currentQueryTime = ActiveDirectorySyncManager.GetADQueryTime();
            var domainUsers = adHelper.GetADUsers();

            if (_userManager == null)
            {
                _userManager = ObjectBase.Container.GetExportedValue<UserManager>();
            }
            if (_credentialService == null)
            {
                _credentialService = ObjectBase.Container.GetExportedValue<ICredentialService>();
            }
            if (_accessProfileService == null)
            {
                _accessProfileService = ObjectBase.Container.GetExportedValue<IAccessProfileService>();
            }

            // Loaded once per sync; profiles added during the run are only matched on the next
            // sync.
            var allCurrentAccessProfiles = _accessProfileService.GetAccessProfiles();

            foreach (var domainUser in domainUsers)
            {
                var user = ConvertUser(domainUser);

                // The import result carries the stored user (ImportObject) and whether it was
                // added or updated (ImportStatus).
                var importResults = _userManager.ActiveDirectoryImportUser(user);

                // Disabled users are still imported, arriving with Blocked set by ConvertUser.
                if (domainUser.Disabled)
                {
                    switch (disableBehavior)
                    {
                        case ActiveDirectoryDisableBehavior.BLACKLIST:
                            _credentialService.SetBlacklistOnUserCredentials(importResults.ImportObject.UserId, true);
                            break;
                        case ActiveDirectoryDisableBehavior.DISABLE:
                        // Both disable behaviors deactivate every credential of the user in the
                        // same way here.
                        case ActiveDirectoryDisableBehavior.ENABLE_DISABLE:
                            _credentialService.DeactivateAllUserCredentials(importResults.ImportObject.UserId);
                            break;
                        case ActiveDirectoryDisableBehavior.NONE:
                            //Don't modify their credentials
                            break;
                    }
                }

                // Under ENABLE_DISABLE an enabled user whose import status is Updated gets its
                // credentials reactivated, undoing a deactivation from an earlier sync.
                if(!domainUser.Disabled && importResults.ImportStatus == ImportStatus.Updated
                    && disableBehavior == ActiveDirectoryDisableBehavior.ENABLE_DISABLE)
                {
                    _credentialService.ReactivateAllUserCredentials(importResults.ImportObject.UserId);
                }


                // Each user has one credential named "Cred:" plus its ExternalId; when several
                // share that name the first is used.
                var credentials = _credentialService.GetUserCredentialByName(importResults.ImportObject.UserId, "Cred:" + importResults.ImportObject.ExternalId);
                Credential credential;
                if (credentials.Count() > 0)
                {
                    credential = credentials.First();
                    
                }
                else
                {
                    credential = new Credential();
                    credential.UserId = importResults.ImportObject.UserId;
                    credential.Name = "Cred:" + importResults.ImportObject.ExternalId;
                    credential.DeleteFlag = false;
                    // The dates are advanced from whatever a new Credential starts with, and the
                    // saved credential returned by UpdateCredential replaces the local one so
                    // CredentialId is usable below.
                    credential.RevalidationDate = credential.RevalidationDate.AddMonths(1);
                    credential.ExpirationDate = credential.ExpirationDate.AddMonths(12);
                    credential = _credentialService.UpdateCredential(credential);
                }

                // ADD_REMOVE clears every assigned profile first so the credential ends up with
                // only the profiles matching current groups; ADD only adds.
                if (this.credentialBehavior == ActiveDirectoryCredentialBehavior.ADD_REMOVE)
                {
                    //Remove all profiles from credential, as the credential needs to match their AD groups
                    var oldProfiles = _credentialService.GetAssignedAccessProfiles(credential.CredentialId);
                    foreach(var oldProfile in oldProfiles)
                    {
                        _credentialService.RemoveAccessProfile(credential.CredentialId, oldProfile.AccessProfileId);
                    }
                }

                // Any other credential behavior leaves the credential's profiles untouched.
                if(credentialBehavior == ActiveDirectoryCredentialBehavior.ADD_REMOVE || credentialBehavior == ActiveDirectoryCredentialBehavior.ADD)
                {
                    //Assign access profiles based on AD group name
                    foreach (var group in domainUser.Groups)
                    {
                        // For "CN=Door Admins,OU=Groups" this yields "Door Admins", which must
                        // equal a profile name exactly.
                        var groupName = PullCNFromOUString(group);
                        foreach (var acp in allCurrentAccessProfiles)
                        {
                            // CompareTo is case-sensitive, and every profile with an equal name is
                            // assigned, not just the first.
                            if (acp.Name.CompareTo(groupName) == 0)
                            {
                                this.Log("AP-Group Name match, adding AP: " + groupName + " to: " + domainUser.DisplayName);
                                _credentialService.AssignAccessProfile(credential.CredentialId, acp.AccessProfileId);
                            }
                        }
                    }
                }             
            }

            // Cleared before the settings write and the pending check, so the recursive RunSync
            // below is not rejected as a re-entry.
            runningSync = false;

            //If there are users, then update the LastSyncTime
            if(domainUsers.Count > 0)
            {
                // An empty result keeps the old lastsync, so the next query uses the same lower
                // bound.
                AddUpdateActiveDirectorySettings("lastsync", currentQueryTime);

                var lastSyncTime = getFieldFromActiveDirectoryConfig("lastsync");
                var userQuery = getFieldFromActiveDirectoryConfig("userquery").Replace("$ACSLastSync$", lastSyncTime);
                var opQuery = getFieldFromActiveDirectoryConfig("opquery").Replace("$ACSLastSync$", lastSyncTime);
                // The helper keeps its own copy of the queries, so the new time only takes effect
                // once it is pushed here.
                adHelper.UpdateQueries(userQuery, opQuery);
            }

            //If sync was pending, continue sync
            if (pendingSync)
            {
                // Runs the queued sync once, with the queries just refreshed.
                RunSync();
            }

        }
        /// <summary>
        /// Maps the AD GUID to ExternalId, which also names the user's credential, and AD's
        /// disabled state to Blocked.
        /// </summary>
        public User ConvertUser(ADIntegration.DomainUser domainUser)
        {
            var user = new User();

            user.ExternalId = domainUser.GUID;
            user.UserName = domainUser.UserName;
            user.FirstName = domainUser.GivenName;
            user.MiddleName = domainUser.MiddleName;
            user.LastName = domainUser.SurName;
            user.Email = domainUser.Email;
            user.Blocked = domainUser.Disabled;

            return user;
        }
       
        /// <summary>
        /// Checks only that the section exists, not that any of its keys are set.
        /// </summary>
        public static bool IsActiveDirectoryConfigured()
        {
            var ACSADSettings = ConfigurationManager.GetSection("ActiveDirectory") as NameValueCollection;
            return ACSADSettings != null;
        }

        /// <summary>
        /// Returns "" when either the section or the key is missing, never null.
        /// </summary>
        private string getFieldFromActiveDirectoryConfig(string propName)
        {
            var field = "";
            var ACSADSettings = ConfigurationManager.GetSection("ActiveDirectory") as NameValueCollection;
            if (ACSADSettings != null)
            {
                var possibleField = ACSADSettings[propName];
                if(possibleField != null)
                    field = ACSADSettings[propName].ToString();
            }
            return field;
        }

        /// <summary>
        /// Only rewrites lastsync and the helper's queries; no sync starts here, so the wider query
        /// runs on the next cycle.
        /// </summary>
        public void ResetLastSyncTime()
        {
            if (Enabled)
            {
                AddUpdateActiveDirectorySettings("lastsync", "19700101000000.0Z");

                var lastSyncTime = getFieldFromActiveDirectoryConfig("lastsync");
                var userQuery = getFieldFromActiveDirectoryConfig("userquery").Replace("$ACSLastSync$", lastSyncTime);
                var opQuery = getFieldFromActiveDirectoryConfig("opquery").Replace("$ACSLastSync$", lastSyncTime);
                adHelper.UpdateQueries(userQuery, opQuery);
                this.Log("Active Directory Sync time reset, doing a full sync next cycle!");
            }
        }

        /// <summary>
        /// Writes to the executable's configuration file and refreshes the cached section, because
        /// callers read the key back right after this returns.
        /// </summary>
        static void AddUpdateActiveDirectorySettings(string key, string value)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection appSettings = (AppSettingsSection)config.GetSection("ActiveDirectory");
                KeyValueConfigurationCollection settings = appSettings.Settings;

                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }

                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("ActiveDirectory");

            }
            catch (ConfigurationErrorsException)
            {
                // A configuration error is only printed, leaving the previous lastsync in place.
                Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// Returns the value of the first comma-separated part whose prefix is "cn=" in any case,
        /// or "" when none is found.
        /// </summary>
        public static string PullCNFromOUString(string input)
        {
            var split = input.Split(',').ToList();            
            foreach(var x in split)
            {
                if (x.Substring(0, 3).ToLower().CompareTo("cn=") == 0)
                {
                    return x.Substring(3);
                }
            }
            return "";
        }

        /// <summary>
        /// Gives 14 UTC digits followed by ".0Z", the same form as the reset value stored by
        /// ResetLastSyncTime.
        /// </summary>
        public static string GetADQueryTime()
        {
            return DateTime.UtcNow.ToString("yyyyMMddHHmmss.0Z");
        }

    }
}
