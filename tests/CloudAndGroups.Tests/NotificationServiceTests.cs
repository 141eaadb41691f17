using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Xunit;
using Client = Sytaro.Client.Entities;
using ClientContracts = Sytaro.Client.Contracts;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// The notification service as the client's notification provider calls it, and as the
    /// controller communication hands it aux input changes.
    /// </summary>
    [Collection("Groups")]
    public class NotificationServiceTests
    {
        private readonly GroupsFixture _fixture;

        public NotificationServiceTests(GroupsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AnOperatorManagerSetsUpANotificationThatItsSourceFires_AUserManagerIsRefused()
        {
            var user = TestData.AddUser(_fixture, "nt-ann");
            var client = _fixture.Client<INotificationService, ClientContracts.INotificationService>();

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.OperatorModuleManage);
            var schedule = client.UpdateDeliverySchedule(new Client.DeliverySchedule { Interval = 1, DeliveryScheduleInterval = DeliveryScheduleInterval.DAY, StartDate = DateTime.UtcNow.Date });
            Assert.Contains(client.GetDeliverySchedulesAsKeyValuePair(), x => x.Key == schedule.DeliveryScheduleId);
            var notification = client.UpdateNotification(NewNotification("Battery low", TriggerSource.LOW_BATTERY, schedule.DeliveryScheduleId));
            var paused = NewNotification("Battery low (paused)", TriggerSource.LOW_BATTERY, schedule.DeliveryScheduleId);
            paused.IsPaused = true;
            paused = client.UpdateNotification(paused);
            client.AddRecipient(new Client.Recipient { NotificationId = notification.NotificationId, UserId = user.UserId, DeliveryScheduleId = schedule.DeliveryScheduleId });
            Assert.Equal(user.UserId, Assert.Single(client.GetRecipients(notification.NotificationId)).UserId);
            Assert.Contains(client.GetAllNotifications(), x => x.NotificationId == notification.NotificationId && x.Name == "Battery low");

            var generated = new DateTime(2026, 3, 1, 8, 30, 0, DateTimeKind.Utc);
            client.GenerateNotificationEvent(TriggerSource.LOW_BATTERY, "Door 7", generated);

            var notificationEvent = Assert.Single(client.GetAllNotificationEventsByNotificationId(notification.NotificationId));
            Assert.Equal(SendState.PENDING, notificationEvent.SendState);
            Assert.Equal("nt-ann@example.test", notificationEvent.Recipients);
            Assert.Equal("Door 7", notificationEvent.TriggerSourceData);
            Assert.Equal(generated, notificationEvent.GenerationDateTime);
            Assert.Empty(client.GetAllNotificationEventsByNotificationId(paused.NotificationId));

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.GetAllNotifications(), "operators");
            ServiceAssert.Refused(() => client.GenerateNotificationEvent(TriggerSource.LOW_BATTERY, "Door 7", generated), "operators");
        }

        [Fact]
        public void AnAuxInputChangeFiresOnlyTheNotificationsWatchingThatControllerInputAndChange()
        {
            var service = GroupsFixture.Service<INotificationService>();
            var controllerGuid = Guid.NewGuid();
            var (opens, closes, either, otherInput) = GroupsFixture.AsServer(() =>
            {
                var schedule = service.UpdateDeliverySchedule(new DeliverySchedule { Interval = 1, StartDate = DateTime.UtcNow.Date });
                Func<string, InputMonitoringMode, int, int> watch = (name, mode, port) =>
                {
                    var notification = service.UpdateNotification(ToServer(NewNotification(name, TriggerSource.AUX_INPUT, schedule.DeliveryScheduleId)));
                    service.AddControllerAuxInputTrigger(new ControllerAuxInputTrigger
                    {
                        NotificationId = notification.NotificationId,
                        ControllerGuid = controllerGuid,
                        ControllerAuxPort = port,
                        InputMonitoringMode = mode
                    });
                    return notification.NotificationId;
                };
                return (watch("Opens", InputMonitoringMode.InputOpened, 2), watch("Closes", InputMonitoringMode.InputClosed, 2),
                    watch("Either", InputMonitoringMode.Either, 2), watch("Other input", InputMonitoringMode.Either, 3));
            });

            service.HandleControllerAuxInputEvent(controllerGuid, new Models.AcsController.InputEventAudit { InputId = 2, InputClosed = true, UnixMillis = 1767225600000 });

            var fired = GroupsFixture.AsServer(() => new[] { opens, closes, either, otherInput }
                .Select(id => service.GetAllNotificationEventsByNotificationId(id).Count()).ToArray());
            Assert.Equal(new[] { 0, 1, 1, 0 }, fired);
            var notificationEvent = GroupsFixture.AsServer(() => service.GetAllNotificationEventsByNotificationId(closes).Single());
            Assert.Equal(new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), notificationEvent.GenerationDateTime);
            Assert.Equal(SendState.ERROR_NO_ADDRESS, notificationEvent.SendState);
        }

        [Fact]
        public void TheAdvancedSearchFindsTheEventsMatchingItsFilters()
        {
            var client = _fixture.Client<INotificationService, INotificationService>();
            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.OperatorModuleManage);
            var schedule = client.UpdateDeliverySchedule(new DeliverySchedule { Interval = 1, StartDate = DateTime.UtcNow.Date });
            var tampered = client.UpdateNotification(ToServer(NewNotification("Lock tampered", TriggerSource.LOCK_TAMPERED, schedule.DeliveryScheduleId)));
            var forced = client.UpdateNotification(ToServer(NewNotification("Door forced", TriggerSource.DOOR_FORCED_OPEN, schedule.DeliveryScheduleId)));
            client.GenerateNotificationEvent(TriggerSource.LOCK_TAMPERED, "Door 1", DateTime.UtcNow);
            client.GenerateNotificationEvent(TriggerSource.DOOR_FORCED_OPEN, "Door 1", DateTime.UtcNow);

            var filter = new AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>
            {
                LogicalOperator = LogicalOperatorType.And,
                Filters = new List<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>>
                {
                    new AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>
                    {
                        SearchProperty = NotificationEventSearchableProperties.NotificationMessage,
                        SelectedRule = UsingRule.StartsWith,
                        SearchValue = "Lock tampered"
                    }
                }
            };

            var found = client.GetNotificationEventsUsingFilters(filter).ToList();
            Assert.Equal(tampered.NotificationId, Assert.Single(found).NotificationId);
            Assert.Equal(new[] { found[0].NotificationEventId }, client.GetNotificationEventsByIdUsingFilters(filter));
            Assert.NotEmpty(client.GetAllNotificationEventsByNotificationId(forced.NotificationId));
        }

        private Client.NotificationTrigger NewNotification(string name, TriggerSource triggerSource, int deliveryScheduleId)
        {
            return new Client.NotificationTrigger
            {
                Name = name,
                TriggerType = TriggerType.EVENT,
                TriggerSource = triggerSource,
                TriggerScheduleId = TestData.AlwaysScheduleId(),
                DeliveryScheduleId = deliveryScheduleId,
                TimeToLive = 60
            };
        }

        private static NotificationTrigger ToServer(Client.NotificationTrigger notification)
        {
            return new NotificationTrigger
            {
                Name = notification.Name,
                TriggerType = notification.TriggerType,
                TriggerSource = notification.TriggerSource,
                TriggerScheduleId = notification.TriggerScheduleId,
                DeliveryScheduleId = notification.DeliveryScheduleId,
                TimeToLive = notification.TimeToLive
            };
        }
    }
}
