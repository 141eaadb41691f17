/*
 * Keeps two display settings, local time and time zone offset, in one process-wide instance and
 * persists them in Akavache's UserAccount cache as a single dictionary of key to object. Creating
 * the instance starts fire-and-forget loads that replace the default values of true and raise
 * change notifications when they complete. Each setter raises a change and starts a save only when
 * the value actually differs. Every load and save swallows exceptions, so a failing cache leaves
 * the defaults or the unsaved values in place.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;

namespace Sytaro.LandeLin.Support
{
    public class UserPreferences : ReactiveObject
    {
        private static UserPreferences _instance;
        private static readonly object _lock = new object();
        private static bool _isInitialized = false;

        public static UserPreferences Instance
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists. The inner check
                // stops two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new UserPreferences();
                            _isInitialized = true;
                        }
                    }
                }
                return _instance;
            }
        }

        // Use a single persistent property name so Akavache will share this cache
        private const string USER_PREFERENCES_KEY = "UserPreferences";

        // Show times in local time
        private bool _showLocalTime = true;
        public bool ShowLocalTime
        {
            get => _showLocalTime;
            set
            {
                // RaiseAndSetIfChanged returns true only when the value differed, so assigning the
                // current value writes nothing. The save is async void, so the setter returns
                // before the write finishes.
                if (this.RaiseAndSetIfChanged(ref _showLocalTime, value))
                {
                    SaveShowLocalTime(value);
                }
            }
        }

        // Show the time zone offset
        private bool _showTimeZoneOffset = true;
        public bool ShowTimeZoneOffset
        {
            get => _showTimeZoneOffset;
            set
            {
                if (this.RaiseAndSetIfChanged(ref _showTimeZoneOffset, value))
                {
                    SaveShowTimeZoneOffset(value);
                }
            }
        }

        private UserPreferences()
        {
            InitializePreferences();
        }

        private void InitializePreferences()
        {
            // Both loads are async void, so the constructor returns while the properties still
            // hold their defaults. The stored values arrive later, each with its own
            // PropertyChanged.
            LoadShowLocalTime();
            LoadShowTimeZoneOffset();
        }

        // Load/save methods for display preferences
        private async void LoadShowLocalTime()
        {
            try
            {
                var value = await GetPreferenceAsync("ShowLocalTime", true);

                // This assigns the field rather than the property, so loading a stored value does
                // not start a save back to the cache.
                _showLocalTime = value;
                this.RaisePropertyChanged(nameof(ShowLocalTime));
            }
            catch (Exception)
            {
                // Use default value
            }
        }
        private async void LoadShowTimeZoneOffset()
        {
            try
            {
                var value = await GetPreferenceAsync("ShowTimeZoneOffset", true);

                _showTimeZoneOffset = value;
                this.RaisePropertyChanged(nameof(ShowTimeZoneOffset));
            }
            catch (Exception)
            {
                // Use default value
            }
        }

        private async void SaveShowLocalTime(bool value)
        {
            try
            {
                await SetPreferenceAsync("ShowLocalTime", value);
            }
            catch (Exception)
            {
            }
        }
        private async void SaveShowTimeZoneOffset(bool value)
        {
            try
            {
                await SetPreferenceAsync("ShowTimeZoneOffset", value);
            }
            catch (Exception)
            {
            }
        }

        public async Task<T> GetPreferenceAsync<T>(string key, T defaultValue)
        {
            try
            {
                // GetOrCreateObject inserts an empty dictionary when the key is missing, so the
                // first read also creates the entry.
                var preferences = await BlobCache.UserAccount.GetOrCreateObject(
                    USER_PREFERENCES_KEY,
                    () => new Dictionary<string, object>());

                // The stored value is returned only if the key exists and the object is a T. For
                // example, a string stored under a key read as bool yields defaultValue.
                if (preferences.ContainsKey(key) && preferences[key] is T value)
                    return value;

                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        public async Task SetPreferenceAsync<T>(string key, T value)
        {
            try
            {
                var preferences = await BlobCache.UserAccount.GetOrCreateObject(
                    USER_PREFERENCES_KEY,
                    () => new Dictionary<string, object>());

                // The whole dictionary is read, changed and written back. The entry is invalidated
                // and then re-inserted with the updated map.
                preferences[key] = value;
                await BlobCache.UserAccount.Invalidate(USER_PREFERENCES_KEY);
                await BlobCache.UserAccount.InsertObject(USER_PREFERENCES_KEY, preferences);
            }
            catch (Exception)
            {
            }
        }

        public static void EnsureInitialized()
        {
            var _ = Instance; // This forces the singleton to initialize
        }

        public async Task ClearAllAsync()
        {
            try
            {
                // Clear the preferences entry (this will recreate it on next access)
                await BlobCache.UserAccount.Invalidate(USER_PREFERENCES_KEY);
            }
            catch (Exception)
            {
                // Ignore errors
            }
        }
    }
}
