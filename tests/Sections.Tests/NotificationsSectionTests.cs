using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The notifications section: its list shows the server's notifications, the notification
    /// editor saves a new one with its delivery schedule, removing one asks first, a
    /// notification without a name is not saved, and the events list shows the server's events.
    /// </summary>
    [Collection("Sections")]
    public class NotificationsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public NotificationsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesAndRemovesANotification()
        {
            var list = new ManageNotificationsDynamicViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            var general = await NewNotification(list);
            general.Notification.Name = "Door forced open";
            var saved = await general.SaveCommand.Execute();

            Assert.True(saved.IsValid);
            var created = ServerNotifications().Single(x => x.Name == "Door forced open");
            Assert.True(created.DeliveryScheduleId > 0);
            await list.RefreshCommand.Execute();
            await Eventually.True(() => ServerNotifications().All(s => list.Notifications.Any(x => x.NotificationId == s.NotificationId)), "the server's notifications are listed");

            var row = list.Notifications.Single(x => x.NotificationId == created.NotificationId);
            Assert.Null(await list.RemoveNotificationCommand.Execute(row));
            Assert.Contains(ServerNotifications(), x => x.NotificationId == created.NotificationId);

            answer = true;
            Assert.Equal("Door forced open", await list.RemoveNotificationCommand.Execute(row));
            Assert.DoesNotContain(ServerNotifications(), x => x.NotificationId == created.NotificationId);
        }

        [Fact]
        public async Task Editor_SavesNoNotificationWithoutAName()
        {
            var general = await NewNotification(new ManageNotificationsDynamicViewModel(_fixture.Shell));
            var before = ServerNotifications().Length;
            general.Notification.Name = " ";

            var saved = await general.SaveCommand.Execute();

            Assert.False(saved.IsValid);
            Assert.False(string.IsNullOrEmpty(general.StatusMessage));
            Assert.Equal(before, ServerNotifications().Length);
        }

        [Fact]
        public async Task Editor_OpensTheDeviceActionDialog()
        {
            var general = await NewNotification(new ManageNotificationsDynamicViewModel(_fixture.Shell));
            object shown = null;
            _fixture.Dialogs.Answer = dialog =>
            {
                shown = dialog;
                Assert.IsType<DeviceActionDialogViewModel>(dialog).CancelCommand.Execute().Subscribe();
            };

            Assert.Null(await general.NewDeviceActionCommand.Execute());

            Assert.NotNull(shown);
        }

        [Fact]
        public async Task Editor_RebuildsTheDoorListAfterARemoval()
        {
            var general = await NewNotification(new ManageNotificationsDynamicViewModel(_fixture.Shell));
            await general.LoadDoorGroupsAndDoorsCommand.IsExecuting.Where(x => !x).FirstAsync();
            var shown = general.DoorGroupsAndDoors;

            await general.RemoveDoorDoorGroupCommand.Execute(new Sytaro.Client.Entities.PrivilegeItemBase { ItemType = Sytaro.Core.Enums.PrivilegeItemType.Door, ItemId = 1 });

            await Eventually.True(() => !ReferenceEquals(shown, general.DoorGroupsAndDoors), "the shown door list is rebuilt");
        }

        [Fact]
        public async Task EventsList_ShowsTheServersEvents()
        {
            var notificationEvent = SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>()
                .GetRepository<INotificationEventRepository>()
                .Add(new Sytaro.Business.Entities.NotificationEvent { NotificationMessage = "Door held open", TriggerData = "Front door", GenerationDateTime = DateTime.UtcNow, AcsDateTime = DateTime.UtcNow, LastModified = DateTime.UtcNow }));
            var list = new ManageNotificationsDynamicViewModel(_fixture.Shell);

            await list.ViewAllNotificationEventsCommand.Execute();
            var events = Assert.IsType<ManageNotificationEventsViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            await events.RefreshCommand.Execute();

            await Eventually.True(() => events.NotificationEvents.Any(x => x.NotificationEventId == notificationEvent.NotificationEventId && x.NotificationMessage == "Door held open"), "the server's event is listed");
        }

        [Fact]
        public async Task EventsTab_TakesTheClientsProviderWhenNonePassed()
        {
            var notificationEvent = SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>()
                .GetRepository<INotificationEventRepository>()
                .Add(new Sytaro.Business.Entities.NotificationEvent { NotificationMessage = "Door forced", TriggerData = "Back door", GenerationDateTime = DateTime.UtcNow, AcsDateTime = DateTime.UtcNow, LastModified = DateTime.UtcNow }));
            var events = new NotificationEventsViewModel(_fixture.Shell);

            await events.RefreshCommand.Execute();

            await Eventually.True(() => events.NotificationEvents.Any(x => x.NotificationEventId == notificationEvent.NotificationEventId), "the server's event is listed");
        }

        [Fact]
        public async Task EventsTab_LetsGoOfTheSharedEventsWhenClosed()
        {
            var closed = new NotificationEventsViewModel(_fixture.Shell);
            (closed as IDisposable)?.Dispose();
            var notificationEvent = SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>()
                .GetRepository<INotificationEventRepository>()
                .Add(new Sytaro.Business.Entities.NotificationEvent { NotificationMessage = "Door left open", TriggerData = "Side door", GenerationDateTime = DateTime.UtcNow, AcsDateTime = DateTime.UtcNow, LastModified = DateTime.UtcNow }));
            var open = new NotificationEventsViewModel(_fixture.Shell);

            await open.RefreshCommand.Execute();

            await Eventually.True(() => open.NotificationEvents.Any(x => x.NotificationEventId == notificationEvent.NotificationEventId), "the open tab lists the event");
            Assert.DoesNotContain(closed.NotificationEvents, x => x.NotificationEventId == notificationEvent.NotificationEventId);
        }

        [Fact]
        public async Task RecipientDialog_TakesNoGroupAsAUser()
        {
            var dialog = new RecipientDialogViewModel(_fixture.Shell, new Sytaro.Client.Entities.Recipient());
            dialog.IsUserGroupSelected = true;
            dialog.Recipient.UserGroupId = 7;

            dialog.IsUserGroupSelected = false;

            Assert.False(await dialog.AffirmativeCommand.CanExecute.FirstAsync());
        }

        [Fact]
        public async Task EventsAdvancedSearch_LoadsASavedSearchWithItsRules()
        {
            var startsWith = new AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> { SearchProperty = NotificationEventSearchableProperties.NotificationMessage, SelectedRule = UsingRule.StartsWith, SearchValue = "Door" };
            var after = new AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> { SearchProperty = NotificationEventSearchableProperties.GenerationDateTime, SelectedRule = UsingRule.GreaterThan, SearchValue = new DateTime(2025, 1, 1).ToShortDateString() };
            var saved = new AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>
            {
                SubFilterGroups = new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>
                {
                    new AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> { Filters = new List<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>> { startsWith, after } }
                }
            };
            var search = new NotificationEventAdvancedSearchViewModel(_fixture.Shell);

            await search.LoadSelectedSavedAdvancedSearch.Execute(saved);

            Assert.Equal(UsingRule.StartsWith, startsWith.SelectedRule);
            Assert.Equal(UsingRule.GreaterThan, after.SelectedRule);
        }

        private async Task<EditNotificationGeneralViewModel> NewNotification(ManageNotificationsDynamicViewModel list)
        {
            await list.NewNotificationCommand.Execute();
            var editor = Assert.IsType<EditNotificationViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditNotificationGeneralViewModel>(editor.SelectedItem);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            return general;
        }

        private static Sytaro.Business.Entities.NotificationTrigger[] ServerNotifications()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<INotificationService>().GetAllNotifications().ToArray());
        }
    }
}
