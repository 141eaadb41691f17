/*
 * Supplies password policy settings to the client, fetching them once from the password policy
 * service and caching them behind a lock. On a miss, GetPasswordPolicy calls the server, rebuilds
 * the result as a new settings object with defaults filled in, and stores it. If the call throws,
 * or produces nothing, it logs the problem and caches a default-constructed PasswordPolicySettings
 * instead, so later calls return those defaults without contacting the server. ClearCache empties
 * the cache, and RefreshPasswordPolicyAsync clears it and then fetches again on a worker thread.
 */
using System;
using System.Threading.Tasks;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Providers;
using Splat;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Providers
{
    public class PasswordPolicyProvider : BaseProvider, IPasswordPolicyProvider
    {
        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Null means nothing is cached yet or the cache was cleared; once set, every
        /// GetPasswordPolicy call returns it.
        /// </summary>
        private PasswordPolicySettings _cachedSettings;
        private readonly object _cacheLock = new object();

        public PasswordPolicyProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public async Task<PasswordPolicySettings> GetPasswordPolicyAsync()
        {
            return await Task.Run(() => GetPasswordPolicy());
        }

        public PasswordPolicySettings GetPasswordPolicy()
        {
            // Return cached settings if available
            lock (_cacheLock)
            {
                // The lock only guards the read; it is released before the server call.
                if (_cachedSettings != null)
                {
                    return _cachedSettings;
                }
            }

            // The fetch runs outside the lock, so concurrent callers on an empty cache may each
            // call the server, and the last one to store its settings wins.
            try
            {
                PasswordPolicySettings settings = null;
                WithClient(_serviceFactory.CreateClient<IPasswordPolicyService>(), client =>
                {
                    var serverSettings = client.GetPasswordPolicy();
                    // Convert from server settings to client settings
                    settings = ConvertFromServerSettings(serverSettings);
                });

                // ConvertFromServerSettings never returns null, so settings is null here only when
                // WithClient did not run the callback.
                if (settings != null)
                {
                    lock (_cacheLock)
                    {
                        _cachedSettings = settings;
                    }
                    return settings;
                }
            }
            catch (Exception ex)
            {
                // Catches any failure from creating the client, the call or the conversion, then
                // falls through to the defaults.
                this.Log().Warn($"Failed to retrieve password policy from server: {ex.Message}");
            }

            // Return default settings if server retrieval fails
            this.Log().Info("Using default password policy settings due to server communication failure");
            var defaultSettings = new PasswordPolicySettings(); // Uses client defaults

            // Caching the defaults means a single failure keeps later calls on defaults until
            // ClearCache or RefreshPasswordPolicyAsync runs.
            lock (_cacheLock)
            {
                _cachedSettings = defaultSettings;
            }

            return defaultSettings;
        }

        public async Task<PasswordPolicySettings> RefreshPasswordPolicyAsync()
        {
            return await Task.Run(() =>
            {
                // Clearing first forces GetPasswordPolicy past the cached-value check and back to
                // the server.
                ClearCache();
                return GetPasswordPolicy();
            });
        }


        public void ClearCache()
        {
            lock (_cacheLock)
            {
                _cachedSettings = null;
            }
        }

        /// <summary>
        /// Builds a new settings object from the server's values field by field; a null input
        /// yields a default-constructed object.
        /// </summary>
        private PasswordPolicySettings ConvertFromServerSettings(PasswordPolicySettings serverSettings)
        {
            // Convert server settings to client settings
            if (serverSettings == null)
            {
                return new PasswordPolicySettings();
            }

            // Null reference fields are replaced: BannedCharacters null becomes an empty string,
            // PasswordBannedWordsList null becomes an empty list, and HashAlgorithm null becomes
            // "Argon2id"; value fields such as MinimumLength pass through unchanged.
            return new PasswordPolicySettings
            {
                MinimumUniqueCharacters = serverSettings.MinimumUniqueCharacters,
                MinimumLength = serverSettings.MinimumLength,
                MaximumLength = serverSettings.MaximumLength,
                RequireLowercase = serverSettings.RequireLowercase,
                RequireUppercase = serverSettings.RequireUppercase,
                RequireDigit = serverSettings.RequireDigit,
                RequireNonLetterOrDigit = serverSettings.RequireNonLetterOrDigit,
                BannedCharacters = serverSettings.BannedCharacters ?? "",
                PreventOperatorNameInPassword = serverSettings.PreventOperatorNameInPassword,
                PreventOperatorUsernameInPassword = serverSettings.PreventOperatorUsernameInPassword,
                PasswordBannedWordsList = serverSettings.PasswordBannedWordsList ?? new System.Collections.Generic.List<string>(),
                // Argon2 settings
                HashAlgorithm = serverSettings.HashAlgorithm ?? "Argon2id",
                Argon2MemoryCost = serverSettings.Argon2MemoryCost,
                Argon2Iterations = serverSettings.Argon2Iterations,
                Argon2Parallelism = serverSettings.Argon2Parallelism,
                AutoRehashLegacyPasswords = serverSettings.AutoRehashLegacyPasswords,
                // Session Management Settings
                EnableSessionExpiration = serverSettings.EnableSessionExpiration,
                SessionExpirationMinutes = serverSettings.SessionExpirationMinutes,
            };
        }
    }
}
