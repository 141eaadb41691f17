/*
 * Turns add, update, remove and delete events from eight entity event managers into audit log
 * entries. The constructor gathers the managers and builds one merged Rx stream for each event
 * kind. It then subscribes a handler to each stream that tags it with its event code. Each
 * notification is mapped from the entity's runtime class name to an event source, then looked up
 * to an event code, and passed to the audit log manager, which receives both entity versions only
 * for updates.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Managers;
using Sytaro.Business.Entities;
using Sytaro.Core.Events;
using System.Reactive.Linq;
using System.ComponentModel.Composition;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Managers
{
    public class AuditLogEventHandler : DataEventManager<AuditLog>
    {
        /// <summary>
        /// Selects which manager event BuildObservableForEvents wraps; Other has no case there, so
        /// passing it wraps no manager event.
        /// </summary>
        private enum EventType
        {
            Added,
            Updated,
            Removed,
            Deleted,
            Other
        }


        /// <summary>
        /// Set from the constructor argument; as a MEF import, composition can also assign it after
        /// the constructor has run.
        /// </summary>
        [Import]
        AuditLogManager _auditLogService;

        public AuditLogEventHandler(AuditLogManager auditLogService = null)
        {
            _auditLogService = auditLogService;

            // Each manager contributes one source to each merged stream. CalendarEvent is watched,
            // but EventSourceTypeConverter has no case for its name, so its entries are logged
            // under EventSourceType.Other.
            var events = new List<IDataEventManager>
            {
                DataEventManagerController.GetDataEventManager<Door>(),
                DataEventManagerController.GetDataEventManager<DoorGroup>(),
                DataEventManagerController.GetDataEventManager<User>(),
                DataEventManagerController.GetDataEventManager<Calendar>(),
                DataEventManagerController.GetDataEventManager<CalendarEvent>(),
                DataEventManagerController.GetDataEventManager<TimeSchedule>(),
                DataEventManagerController.GetDataEventManager<AccessProfile>(),
                DataEventManagerController.GetDataEventManager<Credential>()
            };

            var addedObservable = BuildObservableForEvents(events, EventType.Added);
            var updatedObservable = BuildObservableForEvents(events, EventType.Updated);
            var removedObservable = BuildObservableForEvents(events, EventType.Removed);
            var deletedObservable = BuildObservableForEvents(events, EventType.Deleted);

            // FromEventPattern yields EventPattern<DataEventArgs> values, but they come through
            // the merged stream typed as object, so the cast recovers them before logging.
            addedObservable.Subscribe(item => { HandleLogEvent(item as System.Reactive.EventPattern<DataEventArgs>, EventCodeType.ITEM_CREATED); });
            updatedObservable.Subscribe(item => { HandleLogEvent(item as System.Reactive.EventPattern<DataEventArgs>, EventCodeType.ITEM_UPDATED); });
            removedObservable.Subscribe(item => { HandleLogEvent(item as System.Reactive.EventPattern<DataEventArgs>, EventCodeType.ITEM_REMOVED); });
            deletedObservable.Subscribe(item => { HandleLogEvent(item as System.Reactive.EventPattern<DataEventArgs>, EventCodeType.ITEM_DELETED); });
        }


        private void HandleLogEvent(System.Reactive.EventPattern<DataEventArgs> eventItem, EventCodeType eventCodeType)
        {
            // Events flagged SkipLogging produce no audit entry at all.
            if (eventItem.EventArgs.SkipLogging) return;

            var sourceNetworkAddressInformation = eventItem.EventArgs.SourceNetworkAddressInformation;
            // The source type comes from the original entity's runtime class name, not from which
            // manager raised the event.
            var objectTypeName = eventItem.EventArgs.OriginalEntity.GetType().Name;

            var eventSourceType = EventSourceTypeConverter(objectTypeName);

            var eventCode = EventCodeHelper.EventCodeLookup(eventSourceType, eventCodeType);

            // Updates pass the new entity together with the original so the log can hold both
            // states; the other codes pass only the original entity.
            if (eventCodeType == EventCodeType.ITEM_UPDATED)
            {
                _auditLogService.LogEvent(eventCode, eventItem.EventArgs.UpdatedEntity,  eventItem.EventArgs.OriginalEntity, sourceNetworkAddressInformation);
            }
            else
            {
                _auditLogService.LogEvent(eventCode, eventItem.EventArgs.OriginalEntity, sourceNetworkAddressInformation);
            }
        }
        /// <summary>
        /// Each BuildObservableForEvents call replaces this with a new list, and each merged stream
        /// keeps the list it was built from.
        /// </summary>
        private List<IObservable<object>> list;

        private IObservable<object> BuildObservableForEvents(
            IEnumerable<IDataEventManager> managers,
            EventType eventType,
            IEnumerable<IObservable<object>> otherObservables = null)
        {
            list = new List<IObservable<object>>();

            foreach (var m in managers)
            {
                switch (eventType)
                {
                    case EventType.Added:
                        list.Add(Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                            ev => m.EntityAddedEvent += ev,
                            ev => m.EntityAddedEvent -= ev)
                        );
                        break;

                    case EventType.Updated:
                        list.Add(Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                            ev => m.EntityUpdatedEvent += ev,
                            ev => m.EntityUpdatedEvent -= ev)
                        );
                        break;

                    case EventType.Removed:
                        // Removal is an optional capability, so managers that do not implement
                        // IRemovableDataEventManager add no source, and the removed stream covers
                        // only those that do.
                        var rm = m as IRemovableDataEventManager;
                        if (rm != null)
                            list.Add(Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                                ev => rm.EntityRemovedEvent += ev,
                                ev => rm.EntityRemovedEvent -= ev)
                            );
                        break;

                    case EventType.Deleted:
                        list.Add(Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                            ev => m.EntityDeletedEvent += ev,
                            ev => m.EntityDeletedEvent -= ev)
                        );
                        break;
                }
            }

            // Extra streams, when given, are merged alongside the wrapped manager events.
            if (otherObservables != null)
            {
                list.AddRange(otherObservables);
            }

            // The merged stream emits whenever any wrapped event fires, and subscribing to it
            // attaches a handler to every wrapped event.
            return Observable.Merge(list);
        }

        /// <summary>
        /// Maps a class name to its event source by exact, case-sensitive match. For example,
        /// "Door" gives EventSourceType.Door, while an unlisted name such as "CalendarEvent" falls
        /// through to Other.
        /// </summary>
        public EventSourceType EventSourceTypeConverter(string objectTypeName)
        {
            switch (objectTypeName)
            {
                case "User": return EventSourceType.User;
                case "Door": return EventSourceType.Door;
                case "DoorGroup": return EventSourceType.DoorGroup;
                case "Credential": return EventSourceType.Credential;
                case "Controller": return EventSourceType.Controller;
                case "Operator": return EventSourceType.Operator;
                case "OperatorMPD": return EventSourceType.OperatorMPD;
                case "AccessProfile": return EventSourceType.AccessProfile;
                case "Calendar": return EventSourceType.Calendar;
                case "TimeSchedule": return EventSourceType.TimeSchedule;
                case "AuditLog": return EventSourceType.AuditLog;
                default: return EventSourceType.Other;
            }
        }
    }
}
