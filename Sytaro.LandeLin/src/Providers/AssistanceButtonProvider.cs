/*
 * Gives the client app access to the assistance button service: button configurations, user group
 * buttons and action notifications. Button configurations are also held in a DynamicData source
 * cache keyed by configuration id and exposed read-only through All. RefreshAsync fills that
 * cache, and saves and single removals keep it in step. User group buttons and notifications go
 * straight to the service and are not cached. Each service call creates a fresh client and runs
 * through WithClient, which logs and swallows most failures, so methods fall back to empty lists,
 * null, false or a save result with no entity instead of throwing.
 */
using DynamicData;
using DynamicData.Kernel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public class AssistanceButtonProvider : BaseProvider, IAssistanceButtonProvider, IDynamicDataProvider<AssistanceButtonConfiguration>, IDisposable
    {
        #region Members

        /// <summary>
        /// Taken around the cache edits made by Remove, SaveButtonConfigurationAsync and
        /// RemoveButtonConfiguration.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Read-only view of _source that is handed out through All, so subscribers see every
        /// change made to _source.
        /// </summary>
        private readonly IObservableCache<AssistanceButtonConfiguration, int> _all;
        private readonly ISourceCache<AssistanceButtonConfiguration, int> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        #endregion Members

        #region Constructor

        /// <summary>
        /// When no factory is passed, it is resolved from the Splat locator, the same way base()
        /// resolves the token manager and client state provider.
        /// </summary>
        public AssistanceButtonProvider(IServiceFactory serviceFactory = null) : base()
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            // Keying by AssistanceButtonConfigurationId means AddOrUpdate replaces an existing
            // entry with the same id rather than adding a second one.
            _source = new SourceCache<AssistanceButtonConfiguration, int>(config => config.AssistanceButtonConfigurationId);
            _all = _source.AsObservableCache();

            // Dispose releases the view and the source together through this one composite.
            _cleanup = new CompositeDisposable(_all, _source);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Loads every configuration from the service into the cache without clearing it first; a
        /// null reply or a failed call leaves the cache as it was.
        /// </summary>
        private void GetAndMaintainCache()
        {
            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                var entities = client.GetAssistanceButtonConfigurations();
                if (entities != null)
                {
                    _source.AddOrUpdate(entities);
                }
            });
        }

        /// <summary>
        /// Clears the cache and then reloads it on a thread pool thread, so subscribers see the
        /// removal before the new items; if the service call fails, the cache is left empty.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                _source.Clear();
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Empties the local cache only; nothing is removed on the service.
        /// </summary>
        public void ClearCache()
        {
            _source.Clear();
        }

        #endregion Methods

        #region ICacheProvider<AssistanceButtonConfiguration,int> Members

        public IObservableCache<AssistanceButtonConfiguration, int> All => _all;

        /// <summary>
        /// Removes the given items from the cache by their key. Any exception, including one from a
        /// null sequence, is swallowed, and items removed before it stay removed.
        /// </summary>
        public void Remove(IEnumerable<AssistanceButtonConfiguration> items)
        {
            try
            {
                lock (_locker)
                {
                    foreach (var item in items)
                        _source.Remove(item);
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        #endregion ICacheProvider<AssistanceButtonConfiguration,int> Members
        #region Assistance Button

        public async Task<GenericSaveEventArgs> SaveButtonConfigurationAsync(AssistanceButtonConfiguration configuration)
        {
            return await Task.Run(() =>
            {
                GenericSaveEventArgs result = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    // An id of 0 marks a configuration the service has not stored yet, so saving
                    // is true for a new item and false for an edit of an existing one.
                    var saving = configuration.AssistanceButtonConfigurationId == 0;
                    var entity = client.UpdateAssistanceButtonConfiguration(configuration);

                    if (entity != null)
                    {
                        lock (_locker)
                        {
                            // The entity returned by the service is cached rather than the
                            // argument, so the cache holds whatever id and values the service sent
                            // back.
                            _source.AddOrUpdate(entity);
                        }

                        result = new GenericSaveEventArgs(entity, saving);
                    }
                });

                // Reached when the service returned null or WithClient swallowed a failure;
                // callers then get a result with no entity and saving set to false.
                if (result == null)
                    result = new GenericSaveEventArgs(null, false);
                return result;
            });
        }

        /// <summary>
        /// Reads straight from the service and does not touch the cache; a failed call or a null
        /// reply gives an empty list.
        /// </summary>
        public IEnumerable<AssistanceButtonConfiguration> GetButtonConfigurations()
        {
            IEnumerable<AssistanceButtonConfiguration> configurations = null;

            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                configurations = client.GetAssistanceButtonConfigurations();
            });

            return configurations ?? new List<AssistanceButtonConfiguration>();
        }

        public async Task<IEnumerable<AssistanceButtonConfiguration>> GetButtonConfigurationsAsync()
        {
            return await Task.Run(() =>
            {
                return GetButtonConfigurations();
            });
        }

        /// <summary>
        /// Looks only in the local cache, so it returns null for an id that is not cached, for
        /// example before RefreshAsync has run.
        /// </summary>
        public AssistanceButtonConfiguration GetButtonConfiguration(int configurationId)
        {
            Optional<AssistanceButtonConfiguration> config = _source.Lookup(configurationId);
            return config.ValueOrDefault();
        }

        public void RemoveButtonConfiguration(int configurationId)
        {
            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                // The cache entry is removed only after this service call returns. If the call
                // throws, WithClient catches the exception before RemoveKey runs and the entry
                // stays cached.
                client.RemoveAssistanceButtonConfiguration(configurationId);
                
                lock (_locker)
                {
                    _source.RemoveKey(configurationId);
                }
            });
        }

        /// <summary>
        /// Each id gets its own client and its own WithClient call, so most failures on one id are
        /// logged and the loop goes on. A SecurityAccessDeniedException is rethrown and stops the
        /// remaining removals.
        /// </summary>
        public void RemoveButtonConfigurations(IEnumerable<int> configurationIds)
        {
            foreach (var configurationId in configurationIds)
            {
                RemoveButtonConfiguration(configurationId);
            }
        }

        public IEnumerable<UserGroupAssistanceButton> GetUserGroupButtons(int userGroupId)
        {
            IEnumerable<UserGroupAssistanceButton> buttons = null;

            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                buttons = client.GetUserGroupAssistanceButtons(userGroupId);
            });

            return buttons ?? new List<UserGroupAssistanceButton>();
        }

        public async Task<IEnumerable<UserGroupAssistanceButton>> GetUserGroupButtonsAsync(int userGroupId)
        {
            return await Task.Run(() =>
            {
                return GetUserGroupButtons(userGroupId);
            });
        }

        public IEnumerable<UserGroupAssistanceButton> GetUserGroupButtonsByConfigurationId(int assistanceButtonConfigurationId)
        {
            IEnumerable<UserGroupAssistanceButton> buttons = null;

            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                buttons = client.GetUserGroupAssistanceButtonsByConfigurationId(assistanceButtonConfigurationId);
            });

            return buttons ?? new List<UserGroupAssistanceButton>();
        }

        public async Task<IEnumerable<UserGroupAssistanceButton>> GetUserGroupButtonsByConfigurationIdAsync(int assistanceButtonConfigurationId)
        {
            return await Task.Run(() =>
            {
                return GetUserGroupButtonsByConfigurationId(assistanceButtonConfigurationId);
            });
        }

        /// <summary>
        /// Same flow as SaveButtonConfigurationAsync, with saving true when
        /// UserGroupAssistanceButtonId is 0, but user group buttons are not cached, so nothing
        /// local changes.
        /// </summary>
        public async Task<GenericSaveEventArgs> SaveUserGroupButtonAsync(UserGroupAssistanceButton userGroupButton)
        {
            return await Task.Run(() =>
            {
                GenericSaveEventArgs result = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    var saving = userGroupButton.UserGroupAssistanceButtonId == 0;
                    var entity = client.UpdateUserGroupAssistanceButton(userGroupButton);

                    if (entity != null)
                    {
                        result = new GenericSaveEventArgs(entity, saving);
                    }
                });

                if (result == null)
                    result = new GenericSaveEventArgs(null, false);
                return result;
            });
        }

        /// <summary>
        /// Removes the button on the service only; failures are handled inside WithClient and are
        /// not reported to the caller.
        /// </summary>
        public void RemoveUserGroupButton(int userGroupButtonId)
        {
            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                client.RemoveUserGroupAssistanceButton(userGroupButtonId);
            });
        }

        /// <summary>
        /// Like the other list getters here, this returns an empty list when the service call fails
        /// or replies with null, rather than returning null.
        /// </summary>
        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUser(int userId)
        {
            IEnumerable<int> configurationIds = null;

            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                configurationIds = client.GetAssistanceButtonConfigurationIdsForUser(userId);
            });

            return configurationIds ?? new List<int>();
        }

        public async Task<IEnumerable<int>> GetAssistanceButtonConfigurationIdsForUserAsync(int userId)
        {
            return await Task.Run(() =>
            {
                return GetAssistanceButtonConfigurationIdsForUser(userId);
            });
        }

        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUserGroup(int userGroupId)
        {
            IEnumerable<int> configurationIds = null;

            WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
            {
                configurationIds = client.GetAssistanceButtonConfigurationIdsForUserGroup(userGroupId);
            });

            return configurationIds ?? new List<int>();
        }

        public async Task<IEnumerable<int>> GetAssistanceButtonConfigurationIdsForUserGroupAsync(int userGroupId)
        {
            return await Task.Run(() =>
            {
                return GetAssistanceButtonConfigurationIdsForUserGroup(userGroupId);
            });
        }

        public async Task<bool> IsButtonEnabledForUserGroupAsync(int userGroupId, int assistanceButtonConfigurationId)
        {
            return await Task.Run(() =>
            {
                // Starts as false, so a failed call reads as disabled.
                bool isEnabled = false;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    isEnabled = client.IsButtonEnabledForUserGroup(userGroupId, assistanceButtonConfigurationId);
                });

                return isEnabled;
            });
        }

        #endregion Assistance Button

        #region Assistance Action Notification

        public async Task<IEnumerable<AssistanceActionNotification>> GetActionNotificationsAsync(int userGroupId)
        {
            return await Task.Run(() =>
            {
                IEnumerable<AssistanceActionNotification> notifications = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    notifications = client.GetAssistanceActionNotifications(userGroupId);
                });

                return notifications ?? new List<AssistanceActionNotification>();
            });
        }

        /// <summary>
        /// Returns the notification the service sent back, or null when the call failed.
        /// </summary>
        public async Task<AssistanceActionNotification> CreateActionNotificationAsync(AssistanceActionNotification notification)
        {
            return await Task.Run(() =>
            {
                AssistanceActionNotification result = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    result = client.CreateAssistanceActionNotification(notification);
                });

                return result;
            });
        }

        public async Task<IEnumerable<AssistanceActionNotification>> GetPendingNotificationsAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<AssistanceActionNotification> notifications = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    notifications = client.GetPendingNotifications();
                });

                return notifications ?? new List<AssistanceActionNotification>();
            });
        }

        /// <summary>
        /// Completes normally even when the service call fails, since WithClient logs and swallows
        /// most errors.
        /// </summary>
        public async Task MarkNotificationAsSentAsync(int notificationId)
        {
            await Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    client.MarkNotificationAsSent(notificationId);
                });
            });
        }

        /// <summary>
        /// A null result can mean either that the service found no match or that the call failed;
        /// the two cases are not told apart here.
        /// </summary>
        public async Task<AssistanceActionNotification> GetAssistanceActionNotificationByActionIdAsync(string actionId)
        {
            return await Task.Run(() =>
            {
                AssistanceActionNotification result = null;

                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), (client) =>
                {
                    result = client.GetAssistanceActionNotificationByActionId(actionId);
                });

                return result;
            });
        }
        #endregion Assistance Action Notification
    }
}
