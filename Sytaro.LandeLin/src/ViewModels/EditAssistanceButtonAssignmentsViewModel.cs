/*
 * Lets the user manage which user groups are assigned to one assistance button configuration, with
 * an enabled flag and a priority for each group. Assignments live in a SourceCache keyed by user
 * group id, and UserGroupAssignments is a read-only view bound to it on the main thread. The
 * commands change the cache through a selection dialog or by removal and write each change through
 * the button provider. A button with id 0 is saved before any assignment is written. Breadcrumbs
 * follow the current button's label.
 */
using System;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using DynamicData;
using DynamicData.Binding;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditAssistanceButtonAssignmentsViewModel : TabReactiveObject, IRoutableViewModel, IEditAssistanceButtonAssignmentsViewModel, IDisposable
    {
        /// <summary>
        /// Holds the label and assignment subscriptions so Dispose can end them together.
        /// </summary>
        private CompositeDisposable _cleanUp = new CompositeDisposable();
        
        private readonly IAssistanceButtonProvider _buttonProvider;
        private readonly IUserGroupProvider _userGroupProvider;
        private readonly ICustomDialogManager _dialogManager;
        /// <summary>
        /// An AssistanceButtonConfigurationId of 0 marks a button that has not been saved yet, and
        /// several methods check for it.
        /// </summary>
        private AssistanceButtonConfiguration _button;
        
        private readonly ReadOnlyObservableCollection<UserGroupButtonAssignment> _userGroupAssignments;
        /// <summary>
        /// Keyed by UserGroupId, so each user group appears at most once, and AddOrUpdate with an
        /// existing group id replaces that row.
        /// </summary>
        private readonly SourceCache<UserGroupButtonAssignment, int> _assignmentsSource;
        private string _title;
        private bool _hasManagementPermissions = false;

        public AssistanceButtonConfiguration Button
        {
            get => _button;
            set => this.RaiseAndSetIfChanged(ref _button, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReadOnlyObservableCollection<UserGroupButtonAssignment> UserGroupAssignments => _userGroupAssignments;

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }
        public ReactiveCommand<Unit, Unit> AddUserGroupCommand { get; protected set; }
        public ReactiveCommand<UserGroupButtonAssignment, Unit> EditUserGroupCommand { get; protected set; }
        public ReactiveCommand<UserGroupButtonAssignment, Unit> RemoveUserGroupCommand { get; protected set; }

        public EditAssistanceButtonAssignmentsViewModel(
            IScreen screen,
            AssistanceButtonConfiguration button,
            bool hasManagementPermissions,
            IAssistanceButtonProvider buttonProvider = null,
            IUserGroupProvider userGroupProvider = null,
            ICustomDialogManager dialogManager = null)
        {
            HostScreen = screen;
            HasManagementPermissions = hasManagementPermissions;
            _buttonProvider = buttonProvider ?? Locator.Current.GetService<IAssistanceButtonProvider>();
            _userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            Button = button;

            // The field is written directly because UpdateBreadcrumbs reads it straight away to
            // build the second crumb.
            _title = "Assignments";
            UpdateBreadcrumbs();

            // Switch drops the label subscription of a replaced button and follows the new one.
            // StartWith emits the current label at once, so breadcrumbs refresh without waiting
            // for a change, and a null button yields one null.
            this.WhenAnyValue(x => x.Button)
                .Select(b => b == null
                    ? Observable.Return<string>(null)
                    : b.WhenAnyValue(btn => btn.ButtonLabel).StartWith(b.ButtonLabel))
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => UpdateBreadcrumbs())
                .DisposeWith(_cleanUp);

            // cache and live collection
            _assignmentsSource = new SourceCache<UserGroupButtonAssignment, int>(a => a.UserGroupId);
            // Changes in the cache reach UserGroupAssignments only after the main-thread scheduler
            // delivers them, so the bound collection can briefly lag the cache.
            _cleanUp.Add(_assignmentsSource
                .Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _userGroupAssignments)
                .DisposeMany()
                .Subscribe());

            // Loading is fire-and-forget and LoadAssignments catches its own errors. A new button
            // (id 0) starts with an empty list.
            if (button.AssistanceButtonConfigurationId > 0)
            {
                _ = LoadAssignments();
            }

            // HasManagementPermissions is set only in the constructor, so this gates every command
            // for the whole life of the view model.
            var canEditButtons = this.WhenAnyValue(x => x.HasManagementPermissions);

            AddUserGroupCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                await AddOrEditUserGroup(null);
                return Unit.Default;
            }, canEditButtons);

            EditUserGroupCommand = ReactiveCommand.CreateFromTask<UserGroupButtonAssignment, Unit>(async assignment =>
            {
                await AddOrEditUserGroup(assignment);
                return Unit.Default;
            }, canEditButtons);

            RemoveUserGroupCommand = ReactiveCommand.CreateFromTask<UserGroupButtonAssignment, Unit>(async assignment =>
            {
                try
                {
                    // A row with id 0 was never written, so it is dropped only from the cache.
                    // Saved rows are deleted through the provider first, on a worker thread.
                    if (assignment.UserGroupAssistanceButtonId > 0)
                    {
                        await Task.Run(() => _buttonProvider.RemoveUserGroupButton(assignment.UserGroupAssistanceButtonId));
                    }
                    // If the provider call throws, this line is skipped and the row stays visible.
                    _assignmentsSource.Remove(assignment);
                }
                catch (Exception ex)
                {
                    this.Log().Error(ex, "Error removing UserGroup assignment");
                }
                return Unit.Default;
            }, canEditButtons);

            SaveCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                try
                {
                    // The button has to exist before its assignments can reference it. If that
                    // save returns no SavedObject, the result goes back to the caller and no
                    // assignments are written.
                    if (Button.AssistanceButtonConfigurationId == 0)
                    {
                        // save error -> dont try to save assignments
                        var buttonSaveResult = await _buttonProvider.SaveButtonConfigurationAsync(Button);
                        if (buttonSaveResult.SavedObject == null)
                        {
                            return buttonSaveResult;
                        }
                    }

                    GenericSaveEventArgs lastResult = null;
                    // Every row is written again on each save, using Button's current
                    // configuration id.
                    foreach (var assignment in UserGroupAssignments)
                    {
                        var userGroupButton = new UserGroupAssistanceButton()
                        {
                            UserGroupAssistanceButtonId = assignment.UserGroupAssistanceButtonId,
                            UserGroupId = assignment.UserGroupId,
                            AssistanceButtonConfigurationId = Button.AssistanceButtonConfigurationId,
                            IsEnabled = assignment.IsEnabled,
                            Priority = assignment.Priority,
                            DeleteFlag = false
                        };

                        lastResult = await _buttonProvider.SaveUserGroupButtonAsync(userGroupButton);

                        // Only rows that were new get the generated id back. They are changed in
                        // place, so the cache gets no change notification here.
                        if (assignment.UserGroupAssistanceButtonId == 0 && lastResult?.SavedObject != null)
                        {
                            if (lastResult.SavedObject is UserGroupAssistanceButton savedButton)
                            {
                                assignment.UserGroupAssistanceButtonId = savedButton.UserGroupAssistanceButtonId;
                            }
                        }
                    }

                    // Only the last assignment's result is returned, and earlier ones are not
                    // checked. With no assignments, a result built from Button is returned
                    // instead.
                    return lastResult ?? new GenericSaveEventArgs(Button, false);
                }
                catch (Exception ex)
                {
                    this.Log().Error(ex, "Error saving assignments");
                    // Any exception during the button or assignment saves ends up as a result with
                    // a null object.
                    return new GenericSaveEventArgs(null, false);
                }
            }, canEditButtons);
        }

        private void UpdateBreadcrumbs()
        {
            string buttonName = "";

            // Saved buttons show their label, with null shown as empty. Unsaved ones show a
            // localized placeholder for the current culture.
            if (Button != null && Button.AssistanceButtonConfigurationId != 0)
                buttonName = Button.ButtonLabel ?? "";
            else
                buttonName = Resources.ResourceManager.GetString("AssistanceButtonNewBreadcrumb", TranslationSource.Instance.CurrentCulture);

            Breadcrumbs = new List<string> { buttonName, _title };
        }

        private async Task LoadAssignments()
        {
            try
            {
                var userGroupButtons = await _buttonProvider.GetUserGroupButtonsByConfigurationIdAsync(Button.AssistanceButtonConfigurationId);
                var userGroups = await _userGroupProvider.GetUserGroupsAsync();

                // A group missing from the group list still loads with the fallback name
                // "UserGroup 7" when its id is 7. Select is lazy and runs when AddOrUpdate
                // enumerates it.
                var assignments = userGroupButtons.Select(ugb =>
                {
                    var userGroup = userGroups.FirstOrDefault(ug => ug.UserGroupId == ugb.UserGroupId);
                    return new UserGroupButtonAssignment
                    {
                        UserGroupAssistanceButtonId = ugb.UserGroupAssistanceButtonId,
                        UserGroupId = ugb.UserGroupId,
                        UserGroupName = userGroup?.UserGroupName ?? $"UserGroup {ugb.UserGroupId}",
                        IsEnabled = ugb.IsEnabled,
                        Priority = ugb.Priority
                    };
                });

                // If the server returns two rows with the same UserGroupId, the cache keeps the
                // later one.
                _assignmentsSource.AddOrUpdate(assignments);
            }
            catch (Exception ex)
            {
                this.Log().Error(ex, "Error loading assignments");
            }
        }

        private async Task AddOrEditUserGroup(UserGroupButtonAssignment existingAssignment)
        {
            try
            {
                var userGroups = await _userGroupProvider.GetUserGroupsAsKeyValuePairAsync();

                // The edited row's own group is taken out of the excluded ids so it can be picked
                // again. For example, with groups 3 and 5 assigned and 5 being edited, only 3 is
                // hidden.
                var existingIds = UserGroupAssignments.Select(a => a.UserGroupId).ToList();
                if (existingAssignment != null)
                {
                    existingIds.Remove(existingAssignment.UserGroupId);
                }

                var availableUserGroups = userGroups.Where(ug => !existingIds.Contains(ug.Key)).ToList();

                UserGroupAssignmentResult existingResult = null;
                if (existingAssignment != null)
                    existingResult = new UserGroupAssignmentResult
                    {
                        UserGroupId = existingAssignment.UserGroupId,
                        UserGroupName = existingAssignment.UserGroupName,
                        IsEnabled = existingAssignment.IsEnabled,
                        Priority = existingAssignment.Priority
                    };

                var dialogViewModel = new SelectUserGroupDialogViewModel(HostScreen, availableUserGroups, existingResult);

                var result = await _dialogManager.ShowDialogAsync(dialogViewModel);

                // A null result or a group id of 0 or less is treated as a cancel, and nothing
                // changes.
                if (result != null && result.UserGroupId > 0)
                {
                    if (Button.AssistanceButtonConfigurationId == 0)
                    {
                        // Same precondition as in SaveCommand: assignments need a stored button,
                        // so a failed button save stops the add or edit before the cache is
                        // touched.
                        var saveResult = await _buttonProvider.SaveButtonConfigurationAsync(Button);
                        if (saveResult.SavedObject == null)
                        {
                            this.Log().Error("Failed to save button configuration before adding UserGroup");
                            return;
                        }
                    }

                    // An edit keeps the existing record id even when a different group was chosen,
                    // so the save updates that record instead of creating a new one.
                    var assignment = new UserGroupButtonAssignment
                    {
                        UserGroupAssistanceButtonId = existingAssignment?.UserGroupAssistanceButtonId ?? 0,
                        UserGroupId = result.UserGroupId,
                        UserGroupName = result.UserGroupName,
                        IsEnabled = result.IsEnabled,
                        Priority = result.Priority
                    };
                    // The cache is keyed by group id, so switching groups would otherwise leave
                    // the old row in place next to the new one.
                    if (existingAssignment != null && existingAssignment.UserGroupId != assignment.UserGroupId)
                    {
                        _assignmentsSource.Remove(existingAssignment);
                    }
                    _assignmentsSource.AddOrUpdate(assignment);

                    try
                    {
                        var userGroupButton = new UserGroupAssistanceButton
                        {
                            UserGroupAssistanceButtonId = assignment.UserGroupAssistanceButtonId,
                            UserGroupId = assignment.UserGroupId,
                            AssistanceButtonConfigurationId = Button.AssistanceButtonConfigurationId,
                            IsEnabled = assignment.IsEnabled,
                            Priority = assignment.Priority,
                            DeleteFlag = false
                        };

                        // Each add or edit is written right away, not deferred to SaveCommand.
                        var saveResult = await _buttonProvider.SaveUserGroupButtonAsync(userGroupButton);

                        if (assignment.UserGroupAssistanceButtonId == 0 && saveResult?.SavedObject != null)
                        {
                            if (saveResult.SavedObject is UserGroupAssistanceButton savedButton)
                            {
                                assignment.UserGroupAssistanceButtonId = savedButton.UserGroupAssistanceButtonId;
                                // The object already in the cache was changed in place. Calling
                                // AddOrUpdate again pushes an update so bound views see the new
                                // id.
                                _assignmentsSource.AddOrUpdate(assignment);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Log().Error(ex, "Error saving UserGroup assignment");
                        // A new row that failed to save is taken back out. An edited row keeps its
                        // new local values even though the write failed.
                        if (assignment.UserGroupAssistanceButtonId == 0)
                        {
                            _assignmentsSource.Remove(assignment);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log().Error(ex, "Error adding/editing UserGroup");
            }
        }

        // IRoutableViewModel implementation
        public string UrlPathSegment => "editassistancebuttonassignments";
        public IScreen HostScreen { get; protected set; }

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        /// <summary>
        /// Subscriptions are disposed before the cache they read from.
        /// </summary>
        public void Dispose()
        {
            _cleanUp?.Dispose();
            _assignmentsSource?.Dispose();
        }
    }

    /// <summary>
    /// One row of the assignment list. UserGroupAssistanceButtonId is 0 until the provider returns
    /// a saved record, and UserGroupId is the cache key.
    /// </summary>
    public class UserGroupButtonAssignment
    {
        public int UserGroupAssistanceButtonId { get; set; }
        public int UserGroupId { get; set; }
        public string UserGroupName { get; set; }
        public bool IsEnabled { get; set; }
        public int Priority { get; set; }
    }
}
