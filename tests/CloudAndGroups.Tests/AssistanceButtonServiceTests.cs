using System;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Xunit;
using Client = Sytaro.Client.Entities;
using ClientContracts = Sytaro.Client.Contracts;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// The assistance button service as the client's assistance button provider calls it.
    /// </summary>
    [Collection("Groups")]
    public class AssistanceButtonServiceTests
    {
        private readonly GroupsFixture _fixture;

        public AssistanceButtonServiceTests(GroupsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ACardManagerGivesAGroupItsButtons_ACalendarManagerIsRefused()
        {
            var user = TestData.AddUser(_fixture, "ab-ann");
            var userGroup = GroupsFixture.AsServer(() =>
            {
                var groups = GroupsFixture.Service<IUserGroupService>();
                var saved = groups.UpdateUserGroup(new UserGroup { UserGroupName = "Reception" });
                groups.AssignUserToUserGroup(saved.UserGroupId, user.UserId);
                return saved;
            });
            var client = _fixture.Client<IAssistanceButtonService, ClientContracts.IAssistanceButtonService>();

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.CredentialCardModuleManage);
            var help = client.UpdateAssistanceButtonConfiguration(new Client.AssistanceButtonConfiguration
            {
                ButtonLabel = "Help",
                ButtonStyle = AssistanceButtonStyle.Danger,
                IncomingMessageSupport = AssistanceButtonIncomingMessageSupport.Option,
                IsActive = true
            });
            var unused = client.UpdateAssistanceButtonConfiguration(new Client.AssistanceButtonConfiguration { ButtonLabel = "Unused", IsActive = true });
            Assert.Equal(AssistanceButtonStyle.Danger, client.GetAssistanceButtonConfigurations().Single(x => x.AssistanceButtonConfigurationId == help.AssistanceButtonConfigurationId).ButtonStyle);

            var assignment = client.UpdateUserGroupAssistanceButton(new Client.UserGroupAssistanceButton
            {
                UserGroupId = userGroup.UserGroupId,
                AssistanceButtonConfigurationId = help.AssistanceButtonConfigurationId,
                IsEnabled = true,
                Priority = 1
            });
            client.UpdateUserGroupAssistanceButton(new Client.UserGroupAssistanceButton
            {
                UserGroupId = userGroup.UserGroupId,
                AssistanceButtonConfigurationId = unused.AssistanceButtonConfigurationId,
                IsEnabled = false,
                Priority = 2
            });
            Assert.Equal(2, client.GetUserGroupAssistanceButtons(userGroup.UserGroupId).Count());
            Assert.Equal(new[] { help.AssistanceButtonConfigurationId }, client.GetAssistanceButtonConfigurationIdsForUser(user.UserId));
            Assert.True(client.IsButtonEnabledForUserGroup(userGroup.UserGroupId, help.AssistanceButtonConfigurationId));
            Assert.False(client.IsButtonEnabledForUserGroup(userGroup.UserGroupId, unused.AssistanceButtonConfigurationId));

            assignment.IsEnabled = false;
            client.UpdateUserGroupAssistanceButton(assignment);
            Assert.Empty(client.GetAssistanceButtonConfigurationIdsForUserGroup(userGroup.UserGroupId));

            client.RemoveAssistanceButtonConfiguration(unused.AssistanceButtonConfigurationId);
            Assert.DoesNotContain(client.GetAssistanceButtonConfigurations(), x => x.AssistanceButtonConfigurationId == unused.AssistanceButtonConfigurationId);
            Assert.Single(client.GetUserGroupAssistanceButtons(userGroup.UserGroupId));

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.CalendarModuleManage);
            ServiceAssert.Refused(() => client.GetAssistanceButtonConfigurations(), "credentials");
            ServiceAssert.Refused(() => client.RemoveAssistanceButtonConfiguration(help.AssistanceButtonConfigurationId), "credentials");
        }

        [Fact]
        public void APressFiresTheNotificationsOfItsButton_AndIsFoundFromTheirEventUntilItIsMarkedSent()
        {
            var user = TestData.AddUser(_fixture, "press-ann");
            var buttons = GroupsFixture.Service<IAssistanceButtonService>();
            var notifications = GroupsFixture.Service<INotificationService>();
            var (press, watching, otherButton) = GroupsFixture.AsServer(() =>
            {
                var help = buttons.UpdateAssistanceButtonConfiguration(new AssistanceButtonConfiguration { ButtonLabel = "Medical", IsActive = true });
                var fire = buttons.UpdateAssistanceButtonConfiguration(new AssistanceButtonConfiguration { ButtonLabel = "Fire", IsActive = true });
                var schedule = notifications.UpdateDeliverySchedule(new DeliverySchedule { Interval = 1, StartDate = DateTime.UtcNow.Date });
                Func<string, int, int> watch = (name, configurationId) =>
                {
                    var notification = notifications.UpdateNotification(new NotificationTrigger
                    {
                        Name = name,
                        TriggerType = TriggerType.EVENT,
                        TriggerSource = TriggerSource.ASSISTANCE_BUTTON,
                        TriggerScheduleId = TestData.AlwaysScheduleId(),
                        DeliveryScheduleId = schedule.DeliveryScheduleId
                    });
                    notifications.AddNotificationAssistanceButtonTrigger(new NotificationAssistanceButtonTrigger
                    {
                        NotificationId = notification.NotificationId,
                        AssistanceButtonConfigurationId = configurationId
                    });
                    notifications.AddRecipient(new Recipient { NotificationId = notification.NotificationId, UserId = user.UserId, DeliveryScheduleId = schedule.DeliveryScheduleId });
                    return notification.NotificationId;
                };
                var watchingId = watch("Medical help", help.AssistanceButtonConfigurationId);
                var otherId = watch("Fire", fire.AssistanceButtonConfigurationId);
                Assert.Equal("Medical", notifications.GetNotificationAssistanceButtonTriggersForNotification(watchingId).Single().ButtonLabel);

                var pressed = buttons.CreateAssistanceActionNotification(new AssistanceActionNotification
                {
                    AssistanceButtonConfigurationId = help.AssistanceButtonConfigurationId,
                    UserGroupId = 77,
                    UserFirstName = "Ann",
                    UserEmail = "press-ann@example.test",
                    IncomingMessage = "Second floor"
                });
                return (pressed, watchingId, otherId);
            });
            Assert.False(string.IsNullOrEmpty(press.ActionId));

            var client = _fixture.Client<IAssistanceButtonService, ClientContracts.IAssistanceButtonService>();
            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.CredentialCardModuleManage);
            var notificationEvent = GroupsFixture.AsServer(() => notifications.GetAllNotificationEventsByNotificationId(watching).Single());
            Assert.Empty(GroupsFixture.AsServer(() => notifications.GetAllNotificationEventsByNotificationId(otherButton)));
            Assert.Equal(TriggerSource.ASSISTANCE_BUTTON, notificationEvent.TriggerSource);

            var read = client.GetAssistanceActionNotificationByNotificationEventId(notificationEvent.NotificationEventId);
            Assert.Equal(press.AssistanceActionNotificationId, read.AssistanceActionNotificationId);
            Assert.Equal("Second floor", read.IncomingMessage);
            Assert.Equal(press.AssistanceActionNotificationId, Assert.Single(client.GetAssistanceActionNotifications(77)).AssistanceActionNotificationId);
            Assert.Contains(client.GetPendingNotifications(), x => x.AssistanceActionNotificationId == press.AssistanceActionNotificationId);

            client.MarkNotificationAsSent(press.AssistanceActionNotificationId);
            Assert.DoesNotContain(client.GetPendingNotifications(), x => x.AssistanceActionNotificationId == press.AssistanceActionNotificationId);
            Assert.True(client.GetAssistanceActionNotificationById(press.AssistanceActionNotificationId).NotificationSent);
        }
    }
}
