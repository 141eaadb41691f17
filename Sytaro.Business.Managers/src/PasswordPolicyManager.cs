using System;
using System.Collections.Generic;
using System.IO;
using Sytaro.Communication.Logging;
using Sytaro.Business.Entities;
using Sytaro.Core.Helpers;
using Newtonsoft.Json;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Manager for password policy configuration with hot-reload support.
    /// Loads settings from JSON configuration files and manages changes at runtime.
    /// </summary>
    public class PasswordPolicyManager : ILoggable
    {
        #region Constants
        /// <summary>
        /// The directory is fixed once per process when the type is first used.
        /// </summary>
        private static readonly string CONFIG_DIRECTORY = FileStorageHelper.QuaviViaServerConfigPath;
        private const string SETTINGS_FILENAME = "PasswordPolicySettings.json";
        private const string BANNED_WORDS_FILENAME = "PasswordBannedWordsList.json";
        private const string BACKUP_SUFFIX = ".backup.json";
        #endregion

        #region Private Fields
        /// <summary>
        /// Static cache shared by every instance; all writers hold _lockObject, but the getter
        /// reads it outside the lock first.
        /// </summary>
        private static PasswordPolicySettings _currentSettings;
        private static readonly object _lockObject = new object();
        private static System.IO.FileSystemWatcher _fileWatcher;
        #endregion

        #region Events
        /// <summary>
        /// Event fired when password policy settings change.
        /// </summary>
        public event EventHandler<PasswordPolicySettings> SettingsChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the currently loaded password policy settings.
        /// </summary>
        public PasswordPolicySettings CurrentSettings
        {
            get
            {
                // Double-checked load: the unlocked check avoids taking the lock on each read, and
                // the second check stops two threads from both loading.
                if (_currentSettings == null)
                {
                    lock (_lockObject)
                    {
                        if (_currentSettings == null)
                        {
                            _currentSettings = LoadSettings();
                            InitializeFileWatcher();
                        }
                    }
                }
                return _currentSettings;
            }
        }

        /// <summary>
        /// Gets the file path for the password policy settings file.
        /// </summary>
        private string SettingsFilePath => Path.Combine(CONFIG_DIRECTORY, SETTINGS_FILENAME);

        /// <summary>
        /// Gets the file path for the banned words list file.
        /// </summary>
        private string BannedWordsFilePath => Path.Combine(CONFIG_DIRECTORY, BANNED_WORDS_FILENAME);

        /// <summary>
        /// Gets the file path for backup settings.
        /// </summary>
        private string BackupFilePath => Path.Combine(CONFIG_DIRECTORY, SETTINGS_FILENAME + BACKUP_SUFFIX);
        #endregion

        #region File Watcher (Hot-Reload)
        /// <summary>
        /// Initializes the file system watcher for hot-reload capability.
        /// Monitors the settings file for changes.
        /// </summary>
        private static void InitializeFileWatcher()
        {
            // One watcher per process; later calls return without creating another.
            if (_fileWatcher != null)
                return;

            try
            {
                // Only the main settings file is watched, so edits to the banned-word file take
                // effect only on the next load.
                _fileWatcher = new System.IO.FileSystemWatcher(CONFIG_DIRECTORY, SETTINGS_FILENAME)
                {
                    NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime,
                    EnableRaisingEvents = true
                };

                _fileWatcher.Changed += OnSettingsFileChanged;
                _fileWatcher.Created += OnSettingsFileChanged;
            }
            catch (Exception ex)
            {
                // A failed watcher leaves hot-reload off but does not stop the caller.
                System.Diagnostics.Debug.WriteLine($"Failed to initialize file watcher: {ex.Message}");
            }
        }

        /// <summary>
        /// Handles file system events for password policy settings changes.
        /// </summary>
        private static void OnSettingsFileChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Waits 500 ms before reading, as a single save can raise several events and the
                // file may still be held by the writer. Each event schedules its own reload, so
                // one save can trigger several.
                System.Threading.Tasks.Task.Delay(500).ContinueWith(_ =>
                {
                    lock (_lockObject)
                    {
                        // A fresh instance is used because the handler is static; SettingsChanged
                        // subscribers on other instances are not raised by file-driven reloads.
                        var manager = new PasswordPolicyManager();
                        var settings = manager.LoadSettings();
                        _currentSettings = settings;
                        manager.PopulateSecurityConfiguration(settings);
                    }
                });
            }
            catch (Exception ex)
            {
                // Only catches errors while scheduling; exceptions inside the delayed reload stay
                // on the task and are not seen here.
                System.Diagnostics.Debug.WriteLine($"Error handling file change: {ex.Message}");
            }
        }

        /// <summary>
        /// Disposes the file watcher when the application is shutting down.
        /// </summary>
        public static void DisposeFileWatcher()
        {
            // Setting the field to null lets a later InitializeFileWatcher create a new watcher.
            if (_fileWatcher != null)
            {
                _fileWatcher.Dispose();
                _fileWatcher = null;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads password policy settings from configuration files.
        /// </summary>
        /// <returns>Loaded password policy settings or default settings if file not found.</returns>
        public PasswordPolicySettings LoadSettings()
        {
            // The lock is reentrant, so calls from ReloadSettings or the watcher handler that
            // already hold it do not deadlock.
            lock (_lockObject)
            {
                try
                {
                    // Ensure directory exists
                    if (!Directory.Exists(CONFIG_DIRECTORY))
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, "Creating password policy config directory: " + CONFIG_DIRECTORY));
                        Directory.CreateDirectory(CONFIG_DIRECTORY);
                    }

                    // Load main settings file
                    PasswordPolicySettings settings;
                    if (File.Exists(SettingsFilePath))
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, "Loading password policy settings from " + SettingsFilePath));
                        string jsonContent = File.ReadAllText(SettingsFilePath);
                        settings = JsonConvert.DeserializeObject<PasswordPolicySettings>(jsonContent);

                        // A file that deserializes to null, for example one holding only "null",
                        // falls back to defaults.
                        if (settings == null)
                        {
                            this.Log(new LogEntry(LoggingEventType.Warning, "Failed to deserialize password policy settings, using defaults"));
                            settings = new PasswordPolicySettings();
                        }
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, "Password policy settings file not found, using defaults"));
                        settings = new PasswordPolicySettings();
                    }

                    // Load banned words file
                    if (File.Exists(BannedWordsFilePath))
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, "Loading banned words list from " + BannedWordsFilePath));
                        string bannedWordsJson = File.ReadAllText(BannedWordsFilePath);
                        List<string> bannedWordsList = JsonConvert.DeserializeObject<List<string>>(bannedWordsJson);
                        // A null list leaves whatever value the settings file or constructor gave.
                        if (bannedWordsList != null)
                        {
                            settings.PasswordBannedWordsList = bannedWordsList;
                        }
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, "Banned words list file not found, using empty list"));
                        // Keeps a list already set by the main settings file or constructor; only
                        // null is replaced.
                        if (settings.PasswordBannedWordsList == null)
                        {
                            settings.PasswordBannedWordsList = new List<string>();
                        }
                    }

                    // Validate loaded settings
                    var validationErrors = settings.Validate();
                    // Any validation error discards the whole file, including a valid banned-word
                    // list, and uses defaults.
                    if (validationErrors.Count > 0)
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, "Password policy settings validation failed: " + string.Join(", ", validationErrors)));
                        this.Log(new LogEntry(LoggingEventType.Warning, "Using default settings instead"));
                        settings = new PasswordPolicySettings();
                    }

                    // Populate security configuration class to enable real-time validation
                    PopulateSecurityConfiguration(settings);

                    return settings;
                }
                catch (Exception ex)
                {
                    // Any read or parse failure still yields usable defaults and pushes them to
                    // validation, so callers never get null.
                    this.Log(new LogEntry(LoggingEventType.Error, "Error loading password policy settings, using defaults", ex));
                    var defaultSettings = new PasswordPolicySettings();
                    PopulateSecurityConfiguration(defaultSettings);
                    return defaultSettings;
                }
            }
        }

        /// <summary>
        /// Saves password policy settings to configuration files.
        /// </summary>
        /// <param name="settings">The settings to save.</param>
        /// <returns>True if save was successful, false otherwise.</returns>
        public bool SaveSettings(PasswordPolicySettings settings)
        {
            // Rejected before taking the lock; nothing is written.
            if (settings == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Cannot save null password policy settings"));
                return false;
            }

            lock (_lockObject)
            {
                try
                {
                    // Validate settings before saving
                    var validationErrors = settings.Validate();
                    // Invalid settings are refused before any file is touched, leaving the current
                    // files and cache as they were.
                    if (validationErrors.Count > 0)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, "Password policy settings validation failed: " + string.Join(", ", validationErrors)));
                        return false;
                    }

                    // Ensure directory exists
                    if (!Directory.Exists(CONFIG_DIRECTORY))
                    {
                        Directory.CreateDirectory(CONFIG_DIRECTORY);
                    }

                    // Create backup of existing settings
                    if (File.Exists(SettingsFilePath))
                    {
                        try
                        {
                            // Overwrites the previous backup, so only the last saved version is
                            // kept. A failed backup does not stop the save.
                            System.IO.File.Copy(SettingsFilePath, BackupFilePath, true);
                            this.Log(new LogEntry(LoggingEventType.Debug, "Created backup at " + BackupFilePath));
                        }
                        catch (Exception ex)
                        {
                            this.Log(new LogEntry(LoggingEventType.Warning, "Failed to create backup, continuing with save", ex));
                        }
                    }

                    // Clone settings and save banned words separately
                    var settingsToSave = settings.Clone();
                    var bannedWordsList = settingsToSave.PasswordBannedWordsList;
                    // Nulled on the clone so the caller's object is not changed; the list goes to
                    // its own file.
                    settingsToSave.PasswordBannedWordsList = null; // Don't serialize banned words in main file

                    // Serialize and save main settings
                    string jsonContent = JsonConvert.SerializeObject(settingsToSave, Newtonsoft.Json.Formatting.Indented);
                    // This write also triggers the file watcher, if one is running, so a reload
                    // follows this save.
                    File.WriteAllText(SettingsFilePath, jsonContent);
                    this.Log(new LogEntry(LoggingEventType.Debug, "Saved password policy settings to " + SettingsFilePath));

                    // Save banned words separately
                    if (bannedWordsList != null)
                    {
                        string bannedWordsJson = JsonConvert.SerializeObject(bannedWordsList, Newtonsoft.Json.Formatting.Indented);
                        File.WriteAllText(BannedWordsFilePath, bannedWordsJson);
                        this.Log(new LogEntry(LoggingEventType.Debug, "Saved banned words list to " + BannedWordsFilePath));
                    }

                    // Restore banned words in saved settings
                    settingsToSave.PasswordBannedWordsList = bannedWordsList;

                    // Update cached settings
                    _currentSettings = settingsToSave;
                    PopulateSecurityConfiguration(settingsToSave);

                    // Fire settings changed event
                    OnSettingsChanged(settingsToSave);

                    // The cache and the security configuration are both updated here, so live
                    // validation uses the saved policy at once.
                    return true;
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Error saving password policy settings", ex));
                    return false;
                }
            }
        }

        /// <summary>
        /// Reloads password policy settings from configuration files.
        /// Useful for manual refresh or diagnostics.
        /// </summary>
        public void ReloadSettings()
        {
            lock (_lockObject)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "Reloading password policy settings"));
                var settings = LoadSettings();
                _currentSettings = settings;
                OnSettingsChanged(settings);
            }
        }

        /// <summary>
        /// Raises the SettingsChanged event.
        /// </summary>
        /// <param name="settings">The new settings.</param>
        private void OnSettingsChanged(PasswordPolicySettings settings)
        {
            try
            {
                // Handler exceptions are logged and swallowed, so one failing subscriber cannot
                // fail a save that already reached disk. Later handlers in the list are skipped
                // after a throw.
                SettingsChanged?.Invoke(this, settings);
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Error in SettingsChanged event handler", ex));
            }
        }

        /// <summary>
        /// Populates the security configuration class with current settings.
        /// This enables real-time validation without restarting the application.
        /// </summary>
        /// <param name="settings">Settings to apply to security configuration.</param>
        private void PopulateSecurityConfiguration(PasswordPolicySettings settings)
        {
            // Replaces the whole object in one assignment, so readers of
            // PasswordPolicyConfiguration never see a partly updated policy.
            try
            {
                // Populate the Sytaro.Security.Identity.PasswordPolicyConfiguration class
                Sytaro.Security.Identity.PasswordPolicyConfiguration.CurrentSettings = new Sytaro.Security.Identity.PasswordPolicySettings
                {
                    MinimumUniqueCharacters = settings.MinimumUniqueCharacters,
                    MinimumLength = settings.MinimumLength,
                    MaximumLength = settings.MaximumLength,
                    RequireLowercase = settings.RequireLowercase,
                    RequireUppercase = settings.RequireUppercase,
                    RequireDigit = settings.RequireDigit,
                    RequireNonLetterOrDigit = settings.RequireNonLetterOrDigit,
                    BannedCharacters = settings.BannedCharacters,
                    PreventOperatorNameInPassword = settings.PreventOperatorNameInPassword,
                    PreventOperatorUsernameInPassword = settings.PreventOperatorUsernameInPassword,
                    PasswordBannedWordsList = new List<string>(settings.PasswordBannedWordsList ?? new List<string>()),
                    HashAlgorithm = settings.HashAlgorithm,
                    Argon2MemoryCost = settings.Argon2MemoryCost,
                    Argon2Iterations = settings.Argon2Iterations,
                    Argon2Parallelism = settings.Argon2Parallelism,
                    AutoRehashLegacyPasswords = settings.AutoRehashLegacyPasswords,
                    EnableSessionExpiration = settings.EnableSessionExpiration,
                    SessionExpirationMinutes = settings.SessionExpirationMinutes
                };
            }
            catch (Exception ex)
            {
                // If mapping fails, the previous policy stays in effect for validation.
                this.Log(new LogEntry(LoggingEventType.Error, "Error populating security configuration", ex));
            }
        }
        #endregion
    }
}
