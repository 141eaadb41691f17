/*
 * Wraps an INotificationService client for notification triggers, recipients, delivery schedules,
 * privileges, device actions and two kinds of trigger. It also keeps a DynamicData cache of
 * notification triggers keyed by NotificationId. Each operation creates a fresh client from the
 * factory and runs its call inside the inherited WithClient, copying the result out through a
 * captured local. RefreshAsync clears and refills the cache, SaveNotificationPartial and
 * RemoveNotification also update it, and consumers read it through All. Most async variants wrap
 * the sync methods in Task.Run, but the device-action and trigger getters run on the caller's
 * thread and return a completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.UI;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class NotificationProvider : BaseProvider, INotificationProvider
    {
        /// <summary>
        /// Read-only view of _source, exposed as All; every write to the cache goes through
        /// _source.
        /// </summary>
        private readonly IObservableCache<NotificationTrigger, int> _all;
        private readonly ISourceCache<NotificationTrigger, int> _source;
        
        private readonly IServiceFactory    _serviceFactory;
        /// <summary>
        /// Disposes both _all and _source when Dispose is called.
        /// </summary>
        private readonly IDisposable        _cleanup;

        private readonly object _locker = new object();

        /// <summary>
        /// A null factory falls back to the one registered in the Splat locator.
        /// </summary>
        public NotificationProvider(IServiceFactory serviceFactory) :base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            // Keying on NotificationId means AddOrUpdate with an existing id replaces that entry
            // instead of adding a second one.
            _source = new SourceCache<NotificationTrigger, int>(u => u.NotificationId);

            _all = _source.AsObservableCache();

            _cleanup = new CompositeDisposable(_all, _source);
        }

        /// <summary>
        /// Adds or updates every notification the service returns but never removes entries, which
        /// is why RefreshAsync clears the cache first.
        /// </summary>
        private void GetAndMaintainNotificationCache()
        {
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                var journeys = client.GetAllNotifications();

                _source.AddOrUpdate(journeys);
            });
        }

        /// <summary>
        /// Touches only the local cache; no service call is made.
        /// </summary>
        public void ClearCache()
        {
            _source.Clear();
        }

        public Task<GenericSaveEventArgs> SaveNotificationAsync(NotificationTrigger notification)
        {
            return Task.Run(() => 
            {
                return SaveNotification(notification);
            });
        }

        /// <summary>
        /// Always returns an event args object: the saved trigger with its isNew flag, or (null,
        /// false) when the service returns null or the callback leaves the result unset. It does
        /// not update the cache.
        /// </summary>
        public GenericSaveEventArgs SaveNotification(NotificationTrigger notification)
        {
            GenericSaveEventArgs notificationEventArgs = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                // NotificationId 0 marks an unsaved trigger; the flag is taken from the object as
                // passed in, before the update call.
                var isNew = notification.NotificationId == 0;

                var notificationResult = client.UpdateNotification(notification);

                if(notificationResult is not null)
                {
                    notificationEventArgs = new GenericSaveEventArgs(notificationResult, isNew);
                }
            });

            if (notificationEventArgs == null) notificationEventArgs = new GenericSaveEventArgs(null, false);

            return notificationEventArgs;
        }

        /// <summary>
        /// Saves the trigger, then syncs its recipients with the list passed in. For example, with
        /// passed ids {5, 0, 7} and stored ids {5, 6, 7}, recipient 6 is removed and the id-0 entry
        /// is added. A recipient with a negative id is neither kept nor added.
        /// </summary>
        public Task<NotificationTrigger> SaveNotificationPartial(NotificationTrigger notification, IEnumerable<Recipient> recipients)
        {
            return Task.Run(() =>
            {
                NotificationTrigger saved = null;
                WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
                {
                    saved = client.UpdateNotification(notification);
                    // This return leaves only the callback, so saved stays null: no recipient
                    // changes are made, the cache is not touched, and the task yields null.
                    if (saved == null)
                    {
                        return;
                    }
                    // Materialised to a list so that Contains in the next query does not
                    // re-enumerate the caller's sequence for each stored recipient.
                    var kept = recipients.Where(x => x.RecipientId > 0).Select(x => x.RecipientId).ToList();
                    foreach (var removed in client.GetRecipients(saved.NotificationId).Where(x => !kept.Contains(x.RecipientId)))
                    {
                        client.RemoveRecipient(removed.RecipientId);
                    }
                    foreach (var added in recipients.Where(x => x.RecipientId == 0))
                    {
                        // Writes the saved id onto the caller's Recipient objects, so a new
                        // trigger's recipients point at the id the service just assigned.
                        added.NotificationId = saved.NotificationId;
                        client.AddRecipient(added);
                    }
                    // Puts the saved trigger into the cache only after the recipient changes have
                    // been sent.
                    _source.AddOrUpdate(saved);
                });
                return saved;
            });
        }

        public Recipient AddRecipient(Recipient recipient)
        {
            Recipient r = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                r = client.AddRecipient(recipient);
            });
            return r;
        }

        public DeliverySchedule SaveDeliverySchedule(DeliverySchedule deliverySchedule)
        {
            DeliverySchedule savedDeliverySchedule = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                savedDeliverySchedule = client.UpdateDeliverySchedule(deliverySchedule);
            });

            return savedDeliverySchedule;
        }
        public void RemoveRecipient(int recipientId)
        {
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                client.RemoveRecipient(recipientId);
            });
        }

        /// <summary>
        /// Deletes the trigger on the service, then drops it from the cache by key; removing a key
        /// that is not cached has no effect on the cache.
        /// </summary>
        public void RemoveNotification(int notificationId)
        {
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                client.RemoveNotification(notificationId);           
            });
            // Runs after WithClient returns, outside the callback.
            _source.Remove(notificationId);

        }

        /// <summary>
        /// Clears the cache before refetching, so observers of All see it empty until the new items
        /// arrive.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                _source.Clear();
                GetAndMaintainNotificationCache();

                return Unit.Default;
            });
        }

        public async Task<IEnumerable<Recipient>> GetRecipientsAsync(int notificationId)
        {
            return await Task.Run(() =>
            {
                return GetRecipients(notificationId);
            });
        }
        public IEnumerable<Recipient> GetRecipients(int notificationId)
        {
            IEnumerable<Recipient> recipients = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                recipients = client.GetRecipients(notificationId);           
            });
            return recipients;

        }
        public DeliverySchedule GetDeliverySchedule(int deliveryScheduleId)
        {

            DeliverySchedule deliverySchedule = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                deliverySchedule = client.GetDeliverySchedule(deliveryScheduleId);
            });
            return deliverySchedule;

        }

        public void GenerateNotificationEvent(Sytaro.Core.Enums.TriggerSource triggerSource, string triggerData, DateTime generationTime)
        {
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                client.GenerateNotificationEvent(triggerSource, triggerData, generationTime);
            });
        }

        public async Task<IEnumerable<SimpleKeyValuePair>> GetDeliverySchedulesAsKeyValuePairAsync()
        {
            return await Task.Run(() =>
            {
                return GetDeliverySchedulesAsKeyValuePair();
            });
        }

        public IEnumerable<SimpleKeyValuePair> GetDeliverySchedulesAsKeyValuePair()
        {
            IEnumerable<SimpleKeyValuePair> deliverySchedules = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                deliverySchedules = client.GetDeliverySchedulesAsKeyValuePair();
            });
            return deliverySchedules;
        }

        /// <summary>
        /// Follows the SaveNotification pattern using PrivilegeId: 0 means new, and a null service
        /// result yields (null, false).
        /// </summary>
        public Task<GenericSaveEventArgs> SavePrivilegeAsync(IPrivilegeItemBase addedPrivilage)
        {
            return Task.Run(() =>
            {

                GenericSaveEventArgs privilegeEventArgs = null;
                WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
                {
                    var isNew = addedPrivilage.PrivilegeId == 0;
                    var privResult = client.SavePrivilegeBase(addedPrivilage);

                    if (privResult != null)
                    {
                        privilegeEventArgs = new GenericSaveEventArgs(privResult, isNew);
                    }
                });

                if (privilegeEventArgs == null) privilegeEventArgs = new GenericSaveEventArgs(null, false);


                return privilegeEventArgs;
            });
        }

        public Task<IEnumerable<IPrivilegeItemBase>> GetDoorsDoorGroups(int notificationId)
        {
            return Task.Run(() =>
            {
                IEnumerable<IPrivilegeItemBase> privileges = null;
                WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
                {
                    privileges = client.GetDoorsDoorGroups(notificationId);
                });
                return privileges;
            });
        }

        public Task RemoveDoorGroupDoorAsync(IPrivilegeItemBase privilege)
        {
            return Task.Run(() =>
            {
                RemoveDoorGroupDoor(privilege);
            });
        }

        private void RemoveDoorGroupDoor(IPrivilegeItemBase privilege)
        {
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                client.RemoveDoorGroupDoor(privilege);
            });
        }

        public IObservableCache<NotificationTrigger, int> All => _all;

        /// <summary>
        /// The provider cannot be used after this, because both caches are disposed.
        /// </summary>
        public void Dispose()
        {
            _cleanup.Dispose();
        }


#region DeviceActions

        /// <summary>
        /// The client call runs synchronously before the completed task is returned; a null or
        /// empty service result gives an empty list, never null.
        /// </summary>
        public Task<IEnumerable<DeviceAction>> GetDeviceActionsAsync(int notificationId)
        {
            List<DeviceAction> deviceActions = new List<DeviceAction>();
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                var returnData = client.GetDeviceActionsForNotification(notificationId);
                if (returnData != null && returnData.Any())
                {
                    deviceActions.AddRange(returnData);
                }
            });

            return Task.FromResult((IEnumerable<DeviceAction>)deviceActions);
        }

        public DeviceAction AddDeviceAction(DeviceAction deviceAction)
        {
            this.Log().Debug("AddDeviceAction: {0}", deviceAction.DeviceActionId);
            DeviceAction savedDeviceAction = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                savedDeviceAction = client.AddDeviceAction(deviceAction);
            });

            return savedDeviceAction;
        }

        public void RemoveDeviceAction(int deviceActionId)
        {
            this.Log().Debug("Remove DeviceAction: {0}", deviceActionId);
            // This error is logged on every call, before the removal request is sent.
            this.Log().Error("Remove DeviceAction: not yet implemented");
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                client.RemoveDeviceAction(deviceActionId);
            });
        }


#endregion

#region ControllerAuxInputTrigger
        /// <summary>
        /// Returns false unless the service call reports success.
        /// </summary>
        public bool RemoveControllerAuxInputTrigger(int triggerId)
        {
            bool success = false;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                success = client.RemoveControllerAuxInputTrigger(triggerId);
            });

            return success;

        }

        public ControllerAuxInputTrigger AddControllerAuxInputTrigger(ControllerAuxInputTrigger item)
        {
            ControllerAuxInputTrigger savedDeviceAction = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                savedDeviceAction = client.AddControllerAuxInputTrigger(item);
            });

            return savedDeviceAction;
        }

        /// <summary>
        /// Unlike GetDeviceActionsAsync, the task's result is null if the service returns null or
        /// the callback leaves it unset.
        /// </summary>
        public Task<IEnumerable<ControllerAuxInputTrigger>> GetControllerAuxInputTriggersAsync(int notificationId)
        {
            IEnumerable<ControllerAuxInputTrigger> results = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                results = client.GetControllerAuxInputTriggersForNotification(notificationId);

            });

            return Task.FromResult(results);
        }
#endregion


#region IdentityManualOverrideTrigger
        public bool RemoveNotificationAssistanceButtonTrigger(int triggerId)
        {
            // An id of 0 is rejected with an exception before any client is created.
            if(triggerId == 0)
            {
                throw new Exception("RemoveNotificationAssistanceButtonTrigger input triggerId is 0");
            }
            bool success = false;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                success = client.RemoveNotificationAssistanceButtonTrigger(triggerId);
            });

            return success;

        }

        public NotificationAssistanceButtonTrigger AddNotificationAssistanceButtonTrigger(NotificationAssistanceButtonTrigger item)
        {
            NotificationAssistanceButtonTrigger savedTrigger = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                savedTrigger = client.AddNotificationAssistanceButtonTrigger(item);
            });

            return savedTrigger;
        }

        public Task<IEnumerable<NotificationAssistanceButtonTrigger>> GetNotificationAssistanceButtonTriggersAsync(int notificationId)
        {
            IEnumerable<NotificationAssistanceButtonTrigger> results = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                results = client.GetNotificationAssistanceButtonTriggersForNotification(notificationId);

            });

            return Task.FromResult(results);
        }
#endregion

    }
}
