/*
 * Builds the view model behind one notification trigger's General tab. It resolves its providers,
 * fills the pick lists and wires DynamicData caches to bound read-only collections. It then
 * creates the ReactiveUI commands that load, edit and save the trigger's data. Each load command
 * is driven by WhenAnyValue on Notification.NotificationId, so it runs once at construction and
 * again whenever a change to that path is reported, such as after a save replaces Notification.
 * Editing commands change only the local caches; SaveCommand later writes the cached device
 * actions, the recipients and, when needed, the delivery schedule. Removal and save prompts go
 * through Interaction objects that the view has to handle.
 */
using DynamicData;
using DynamicData.Binding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Serilog;
using Splat;
using MessageBox = System.Windows.MessageBox;
using Properties = Sytaro.Core.Properties;
using ThreadState = System.Threading.ThreadState;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditNotificationGeneralViewModel : TabReactiveObject, IEditNotificationGeneralViewModel, IActivatableViewModel
    {
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        
        /// <summary>
        /// Each optional provider that is passed in is used as given, and a null one is resolved
        /// from Splat's Locator.Current. The organization and client state providers always come
        /// from the locator.
        /// </summary>
        public EditNotificationGeneralViewModel(IScreen screen, NotificationTrigger notification, ICustomDialogManager dialogManager = null, IMobileCredentialProvider mobileCredentialProvider = null, ITimeScheduleProvider timeScheduleProvider = null, INotificationProvider notificationProvider = null, IUserProvider userProvider = null, IDoorGroupProvider doorGroupProvider = null) 
        {
            HostScreen = screen;
            Notification = notification;
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _mobileCredentialProvider = mobileCredentialProvider ?? Locator.Current.GetService<IMobileCredentialProvider>();
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            _notificationProvider = notificationProvider ?? Locator.Current.GetService<INotificationProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            // ResourceManager.GetString returns null when the key is missing, so the title can be
            // null for an unknown key.
            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("General", TranslationSource.Instance.CurrentCulture);

            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            // The license flag is copied into a bool once, so a later change in client state does
            // not reach this view model.
            _isDeviceActionLicensed = _clientStateProvider.EnableDeviceActions;

            // One interaction serves both recipient removal and device action removal. In
            // ReactiveUI, Handle throws if no handler is registered, so the view must register one
            // before either remove command runs.
            _confirmRemove = new Interaction<string, bool>();

            TimeSchedules = new CustomObservableCollection<TimeSchedule>();
            MobileCredentials = new CustomObservableCollection<SimpleKeyValuePair>();
            DoorGroups = new CustomObservableCollection<SimpleKeyValueWithOrganization>();
            ExpiringCredentialIntervals = new CustomObservableCollection<SimpleKeyValuePair>();
            // The numeric Key is the value the code works with, and Value is only the localized
            // label: 1 is days and 2 is weeks.
            ExpiringCredentialIntervals.Add(new SimpleKeyValuePair() {Key = 1, Value = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Days", TranslationSource.Instance.CurrentCulture)});
            ExpiringCredentialIntervals.Add(new SimpleKeyValuePair() {Key = 2, Value = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Weeks", TranslationSource.Instance.CurrentCulture)});
            _doorGroupsAndDoors = new CustomObservableCollection<IPrivilegeItemBase>();
            
            ActionTypeSources = new CustomObservableCollection<SimpleKeyValuePair>();
            // Key 1 is alerts and key 2 is device actions; the later checks compare these keys,
            // not the label text. The labels are literal strings rather than resource lookups.
            ActionTypeSources.Add(new SimpleKeyValuePair(){Key = 1, Value = "Alerts"});
            ActionTypeSources.Add(new SimpleKeyValuePair(){Key = 2, Value = "Device Actions"});
            SelectedActionType = ActionTypeSources.First();
            
            ActionSources = new CustomObservableCollection<SimpleKeyValuePair>();

            // The Where filter lets only key 2 through. Because SelectedActionType starts at key
            // 1, this callback does not fire during construction, before LoadDeviceActions is
            // assigned further down.
            this.WhenAnyValue(x=>x.SelectedActionType)
                .WhereNotNull()
                .Where(x=>x.Key == 2)
                .Subscribe(s =>
                {
                    if (s.Key == 2)
                    {
                        LoadDeviceActions.Execute();
                    }
                });

            // The output is true only when the action type has key 1 and no action is selected.
            // For example, Alerts with SelectedAction null gives true, Alerts with an action
            // chosen gives false, and key 2 always gives false.
            _isEmailNotification = this.WhenAnyValue(x => x.SelectedActionType, x => x.SelectedAction,
                    (selectedActionType, selectedAction) => (selectedActionType != null && selectedActionType.Key == 1 & selectedAction == null))
                .ToProperty(this, x => x.IsEmailNotification);

            // The cache is keyed by RecipientId, so AddOrUpdate with an id already present
            // replaces that row instead of adding one. The recipient commands below capture this
            // local variable. ObserveOn moves each change set to the UI thread before Bind mutates
            // the bound list. The empty Subscribe is what starts the pipeline; without it Bind
            // never fills _recipients.
            var _recipientCache = new SourceCache<Recipient, int>(x => x.RecipientId);
            _recipientCache.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _recipients)
                .Subscribe();

            // Keyed by Key, so provider rows that share a key collapse into one entry.
            var _userKeyPairCache = new SourceCache<SimpleKeyValuePair, int>(x=>x.Key);
            _userKeyPairCache.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _users)
                .Subscribe();
            
            // Besides feeding the bound list, this cache is the source SaveCommand copies into the
            // notification's TriggerActionCollection.
            _deviceActionCache = new SourceCache<DeviceAction, int>(x => x.DeviceActionId);
            _deviceActionCache.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _deviceActions)
                .Subscribe();

            _controllerAuxInputTriggerCache = new SourceCache<ControllerAuxInputTrigger, int>(x=>x.ControllerAuxInputTriggerId);
            _controllerAuxInputTriggerCache.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _controllerAuxInputTriggers)
                .Subscribe();

            _notificationAssistanceButtonTriggerCache = new SourceCache<NotificationAssistanceButtonTrigger, int>(x=>x.NotificationAssistanceButtonTriggerId);
            _notificationAssistanceButtonTriggerCache.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _notificationAssistanceButtonTriggers)
                .Subscribe();

            // A new notification gets a default weekly schedule built from fixed constructor
            // values and today's date, named through FormatDeliveryScheduleName.
            if (Notification.IsNew)
            {
                DeliverySchedule = new DeliverySchedule(1, DeliveryScheduleInterval.WEEK, new DateTime(1970, 1, 1, 0, 0,0), DateTime.Today );
               
                DeliverySchedule.DeliveryScheduleName = FormatDeliveryScheduleName(DeliverySchedule);
            }
            else
            {
                // An existing notification loads its stored schedule by id. A null result falls
                // back to the same default as a new notification, and that fallback is not given a
                // formatted name in this branch.
                DeliverySchedule = _notificationProvider.GetDeliverySchedule(Notification.DeliveryScheduleId);
                if (DeliverySchedule == null)
                {
                    DeliverySchedule = new DeliverySchedule(1, DeliveryScheduleInterval.WEEK, new DateTime(1970, 1, 1, 0, 0,0), DateTime.Today );
                }
                else
                {
                    DeliverySchedule.DeliveryScheduleName = FormatDeliveryScheduleName(DeliverySchedule);
                }

                // Only the hour and minute matter here, so they are placed on a fixed date. For
                // example, a DeliveryTime of 14:30 gives a value whose time is 14:30:00. The
                // DeliveryDateTime subscription near the end copies edits back into
                // DeliverySchedule.DeliveryTime.
                DeliveryDateTime = new DateTime(2000, 1, 1, DeliverySchedule.DeliveryTime.Hours, DeliverySchedule.DeliveryTime.Minutes, 0);
            }

            // An unsaved notification starts with schedule id 1. LoadTimeSchedules later turns
            // that id into the TriggerSchedule object.
            if (Notification.NotificationId == 0)
            {
                Notification.TriggerScheduleId = 1;
            }

            

            _saveConfirmation = new Interaction<string, bool>();

            // The save path is: validate, optionally confirm, copy the cached device actions into
            // the notification, save the delivery schedule when its type needs one, then save the
            // notification partially together with the current recipients.
            SaveCommand =  ReactiveCommand.CreateFromTask<GenericSaveEventArgs>(async token =>
            {
                GenericSaveEventArgs eventArgs;
                // ValidateData runs first so that HasErrors reflects the current fields. An
                // invalid form returns IsValid false with no ValidationResult and no Exception, so
                // the subscriber below does nothing for it.
                ValidateData();
                if (HasErrors)
                {
                    eventArgs = new GenericSaveEventArgs() {IsValid = false};
                    return eventArgs;
                }
                if (Notification.NotificationId == 0)
                {
                    // Only new notifications are confirmed, and aux input triggers skip the
                    // prompt. Declining returns IsValid false before anything is written.
                    if (Notification.TriggerSource != TriggerSource.AUX_INPUT)
                    {
                        //Confirm save
                        var confirmed = await _saveConfirmation.Handle(string.Format(Properties.Resources.SaveItemConfirmationFormat, Notification.TriggerName));
                        if (!confirmed)
                        {
                            eventArgs = new GenericSaveEventArgs() {IsValid = false};
                            return eventArgs;
                        }
                    }

                }

                // The action collection is rebuilt from the cache on every save, so local adds and
                // removals made by the device action commands are what gets saved.
                Client.Entities.TriggerActionCollection tempActionCollection = new Client.Entities.TriggerActionCollection(_deviceActionCache.Items);
                Notification.TriggerActionCollection = tempActionCollection;

                // For any other schedule type, DeliveryScheduleId is left as it is and the
                // schedule is not saved.
                if ( (Notification.DeliveryScheduleTypeId == (int)DeliveryScheduleType.SCHEDULED || Notification.DeliveryScheduleTypeId == (int)DeliveryScheduleType.REPEAT))
                {
                    // The saved schedule replaces the local one, so an id assigned on its first
                    // save is copied onto the notification before the notification itself is
                    // saved.
                    DeliverySchedule = _notificationProvider.SaveDeliverySchedule(DeliverySchedule.Modified());
                    Notification.DeliveryScheduleId = DeliverySchedule.DeliveryScheduleId; 
                }

                // The returned notification replaces the current one. If its NotificationId
                // differs, for example a new id after a first save, the NotificationId
                // subscriptions at the end reload every list.
                Notification = await _notificationProvider.SaveNotificationPartial(
                    Notification.Modified(), recipients: _recipients.ToList());

                eventArgs = new GenericSaveEventArgs() { IsValid = true, Status = GenericSaveStatus.SAVE_SUCCESS, SavedObject = Notification };
                return eventArgs;
            }); 

            // A successful save resyncs the user and door group selections from the saved object,
            // retitles the tab with the saved TriggerName and asks the provider to refresh.
            SaveCommand.Subscribe(args =>
            {
                if (args.IsValid)
                {
                    switch (args.Status)
                    {
                        case GenericSaveStatus.SAVE_SUCCESS:
                            if (args.SavedObject is NotificationTrigger notification)
                            {
                                SelectNotificationUserAndDoorGroup(notification);
                            }
                            Title = ((NotificationTrigger)args.SavedObject).TriggerName;
                            _notificationProvider.RefreshAsync();
                            break;
                        case GenericSaveStatus.PRIVILEGE_UPDATE_FAILURE:
                            //Since its a save link down, delete and afterwards it will be returned to a new state
                            _clientStateProvider.ClearAllCache();
                            _dialogManager.ShowAccessRightsSaveErrorDialog(args.Exception);
                            HostScreen.Router.NavigateBack.Execute();
                            break;
                        default:
                            _dialogManager.ShowSaveErrorDialog(string.Format(Properties.Resources.SaveItemFailureFormat, Notification.TriggerName), args.Exception);
                            break;
                    }
                }
                else if(args.ValidationResult != null)
                {
                }
                else if(args.Exception != null)
                {
                    _dialogManager.ShowErrorDialog(args.Exception);
                }
            });

            // Exceptions thrown during the save, whether from validation, the confirmation or the
            // provider calls, arrive here. Without this subscription ReactiveUI would route them
            // to its default exception handler.
            SaveCommand.ThrownExceptions.Subscribe(err =>
            {
                _dialogManager.ShowErrorDialog(err);
            });
            
            //Setup contingent commands
            LoadUsers = ReactiveCommand.CreateFromTask(async token =>
            {
                // The selection is cleared first so the bound control does not keep an item while
                // the list reloads. It is then set to the user whose Key equals
                // Notification.UserId, or null if there is no match.
                SelectedUser = null;
                var users = await _userProvider.GetUsersAsKeyValuePairAsync();
                foreach (var userName in users)
                {
                    _userKeyPairCache.AddOrUpdate(userName);
                }
                SelectedUser = Users.FirstOrDefault(x => x.Key == Notification.UserId);
            });
            LoadUsers.Subscribe();

            LoadDoorGroups = ReactiveCommand.CreateFromTask(async token =>
            {
                // The handler below replaces DoorGroups with a new collection instance, so
                // bindings must follow the property rather than hold the old collection.
                SelectedDoorGroup = null;
                return await _doorGroupProvider.GetDoorGroupsAsKeyValuePairAsync();
            });
            LoadDoorGroups.Subscribe(doorGroups =>
            {
                DoorGroups = new CustomObservableCollection<SimpleKeyValueWithOrganization>(doorGroups);
                // The selection is restored only when the notification has a door group id;
                // otherwise SelectedDoorGroup stays null from the command body.
                if (Notification.DoorGroupId.HasValue)
                {
                    SelectedDoorGroup = DoorGroups.FirstOrDefault(dg=>dg.Key == Notification.DoorGroupId);
                }
            });
            LoadDoorGroups.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            LoadTimeSchedules = ReactiveCommand.CreateFromTask( async token =>
            {
                return await _timeScheduleProvider.GetAvailableTimeSchedulesAsync();
            });
            LoadTimeSchedules.Subscribe(schedules =>
            {
                TimeSchedules = new CustomObservableCollection<TimeSchedule>(schedules);
                // A positive id is resolved against the loaded list. If the id is below 1 or not
                // found, it is reset to 1. For example, id 5 missing from the list makes
                // TriggerSchedule null, so the id becomes 1 and schedule 1 is looked up; if
                // schedule 1 is missing too, TriggerSchedule stays null.
                if (Notification.TriggerScheduleId > 0 )
                {
                    Notification.TriggerSchedule = schedules.FirstOrDefault(s=>s.Id == Notification.TriggerScheduleId );
                }
                
                if(Notification.TriggerScheduleId < 1 || Notification.TriggerSchedule == null)
                {
                    Notification.TriggerScheduleId = 1;
                    Notification.TriggerSchedule = schedules.FirstOrDefault(s => s.Id == Notification.TriggerScheduleId ); //Set default to the first one always an "Always" schedule 1 . Unless a user removes this option from the list
                }
            });
            LoadTimeSchedules.ThrownExceptions.Subscribe( ex => 
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            NewUserRecipientCommand = ReactiveCommand.CreateFromTask(async token =>
            {
                // The dialog gets a blank recipient tied to the current NotificationId, plus the
                // loaded Users. Cancelling returns null and caches nothing, and a returned
                // recipient is held only in the cache until SaveCommand runs.
                var recipient = await _dialogManager.ShowDialogAsync(new RecipientDialogViewModel(HostScreen, new Recipient() { NotificationId = Notification.NotificationId }, Users));
                if (recipient != null) _recipientCache.AddOrUpdate(recipient);
                return recipient;
            });
            NewUserGroupRecipientCommand = ReactiveCommand.CreateFromTask(async token =>
            {
                // Same as above, except the dialog opens in user group mode.
                var recipient = await _dialogManager.ShowDialogAsync(new RecipientDialogViewModel(HostScreen, new Recipient() { NotificationId = Notification.NotificationId }, Users, preSelectUserGroup: true));
                if (recipient != null) _recipientCache.AddOrUpdate(recipient);
                return recipient;
            });

            //Recipient
            EditRecipientCommand = ReactiveCommand.CreateFromTask<Recipient, Unit>(async recipient =>
            {
                // The edited copy goes back into the cache under its RecipientId, replacing the
                // row being edited; cancelling leaves the row as it was.
                var edited = await _dialogManager.ShowDialogAsync(new RecipientDialogViewModel(HostScreen, recipient, Users));
                if (edited != null) _recipientCache.AddOrUpdate(edited);
                return Unit.Default;
            });
            EditRecipientCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            //Delivery Schedule
            NewDeliveryScheduleCommand = ReactiveCommand.CreateFromTask(async token => 
            {
                // The current schedule's name is refreshed before the dialog opens. A non-null
                // result is renamed and replaces DeliverySchedule, and the command returns
                // whichever schedule is current, which is the original one on cancel.
                var deliverySchedule = DeliverySchedule;
                if (deliverySchedule != null)
                {
                    deliverySchedule.DeliveryScheduleName = FormatDeliveryScheduleName(deliverySchedule);
                }
                var schedule = await _dialogManager.ShowDialogAsync(new DeliveryScheduleDialogViewModel(HostScreen, deliverySchedule));
                if (schedule != null)
                {
                    schedule.DeliveryScheduleName = FormatDeliveryScheduleName(schedule);
                    DeliverySchedule = schedule;
                }
                return DeliverySchedule;
            });

            EditDeliveryScheduleCommand = ReactiveCommand.CreateFromTask(async token =>
            {
                // The name is refreshed only when the notification already has a saved schedule
                // id.
                if (Notification.DeliveryScheduleId > 0)
                {
                    DeliverySchedule.DeliveryScheduleName = FormatDeliveryScheduleName(DeliverySchedule);
                }

                var schedule = await _dialogManager.ShowDialogAsync(new DeliveryScheduleDialogViewModel(HostScreen, DeliverySchedule));
                if (schedule != null)
                {
                    schedule.DeliveryScheduleName = FormatDeliveryScheduleName(schedule);
                    DeliverySchedule = schedule;
                }

            }); 

            RemoveRecipientCommand = ReactiveCommand.CreateFromTask<Recipient,string>(async recipient =>
            {
                // Declining returns the failure message and changes nothing. Confirming removes
                // the recipient from the cache only, and the subscriber shows either message
                // through StatusMessage. The server copy changes only on the next save.
                var confirmed = await _confirmRemove.Handle(String.Format(Properties.Resources.RemoveRecipientConfirmationFormat, recipient.RecipientName));

                if (!confirmed)
                {
                    return String.Format(Properties.Resources.RemoveRecipientFailureFormat, recipient.RecipientName);
                }
                else
                {
                    _recipientCache.Remove(recipient);
                    return String.Format(Properties.Resources.RemoveRecipientSuccessFormat, recipient.RecipientName);
                }
            });
            RemoveRecipientCommand.Subscribe(status => { StatusMessage = status; });
            RemoveRecipientCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            //Device Actions
            NewDeviceActionCommand = ReactiveCommand.CreateFromTask(async recipient =>
            {
                // The new action starts with DeviceActionId 0, and the command's result is
                // whatever ShowDeviceActionDialog returns.
                var deviceAction = new DeviceAction()
                {
                    DeviceActionId = 0
                };
                return await ShowDeviceActionDialog(deviceAction);

            });

            EditDeviceActionCommand = ReactiveCommand.CreateFromTask<DeviceAction, Unit>(async deviceAction =>
            {
                await ShowDeviceActionDialog(deviceAction);
                return Unit.Default;
            });
            EditDeviceActionCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });
            EditDeviceActionCommand.Subscribe();

            // Opens the schedule dialog on the current DeliverySchedule as it is. A non-null
            // result is renamed and becomes DeliverySchedule; cancelling keeps the current one.
            EditDeliveryScheduleCommand = ReactiveCommand.CreateFromTask(async token =>
            {
                var schedule = await _dialogManager.ShowDialogAsync(new DeliveryScheduleDialogViewModel(HostScreen, DeliverySchedule));
                if (schedule != null)
                {
                    schedule.DeliveryScheduleName = FormatDeliveryScheduleName(schedule);
                    DeliverySchedule = schedule;
                }
            }); 

            RemoveDeviceActionCommand = ReactiveCommand.CreateFromTask<DeviceAction,string>(async deviceAction =>
            {
                // This reuses the recipient removal resource strings, filled with the action's
                // name, and removes the action only from the local cache.
                var confirmed = await _confirmRemove.Handle(String.Format(Properties.Resources.RemoveRecipientConfirmationFormat, deviceAction.ActionName));

                if (!confirmed)
                {
                    return String.Format(Properties.Resources.RemoveRecipientFailureFormat, deviceAction.ActionName);
                }

                _deviceActionCache.Remove(deviceAction);
                return String.Format(Properties.Resources.RemoveRecipientSuccessFormat, deviceAction.ActionName);
            });
            RemoveDeviceActionCommand.Subscribe(status => { StatusMessage = status; });
            RemoveDeviceActionCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            LoadDeviceActions = ReactiveCommand.CreateFromTask(async token =>
            {
                // The cache is cleared before the await, so the list is empty while the request
                // runs. A null result leaves it empty. Compare the trigger loaders below, which
                // keep the old items when the result is null.
                _deviceActionCache.Clear();
                var options = await _notificationProvider.GetDeviceActionsAsync(Notification.NotificationId);
                if (options != null) _deviceActionCache.AddOrUpdate(options);
            });
            LoadDeviceActions.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });
            LoadDeviceActions.Subscribe();

            LoadRecipients = ReactiveCommand.CreateFromTask(async token =>
            {
                _recipientCache.Clear();
                // Like LoadDeviceActions, this clears first, so a null result leaves no
                // recipients. After each run the subscription calls UpdateMessageText.
                var options = await _notificationProvider.GetRecipientsAsync(Notification.NotificationId);
                if (options != null) _recipientCache.AddOrUpdate(options);
            });
            LoadRecipients.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            LoadRecipients.Subscribe(UpdateMessageText);

            RemoveDoorDoorGroupCommand = ReactiveCommand.CreateFromTask<PrivilegeItemBase, Unit>(async x =>
            {
                // Matching uses both the item type and the id, so a door and a door group that
                // share an ItemId are removed separately.
                if (x.ItemType == PrivilegeItemType.Door)
                {
                    _selectedDoorGroupDoors.RemoveAll(d => d.ItemType == PrivilegeItemType.Door && d.ItemId == x.ItemId);
                }
                else
                {
                    _selectedDoorGroupDoors.RemoveAll(d => d.ItemType == PrivilegeItemType.DoorGroup && d.ItemId == x.ItemId);
                }
               
                return Unit.Default;
            });
            // The lambda reads LoadDoorGroupsAndDoorsCommand only when it runs, after that command
            // is assigned below. Execute must be subscribed to run, which rebuilds
            // DoorGroupsAndDoors from the updated selection.
            RemoveDoorDoorGroupCommand.Subscribe(x => LoadDoorGroupsAndDoorsCommand.Execute().Subscribe());
            RemoveDoorDoorGroupCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            LoadDoorGroupsAndDoorsCommand = ReactiveCommand.CreateFromTask<IEnumerable<IPrivilegeItemBase>>(async token =>
            {
                // The selected items are copied into a new list, and the handler wraps that list
                // in a new collection. The displayed list is therefore a snapshot that changes
                // only when this command runs again.
                var doorGroupsAndDoors = new List<IPrivilegeItemBase>();

                //right nav list
                doorGroupsAndDoors.AddRange(SelectedDoorGroupDoors);
                return doorGroupsAndDoors;
            }); 
            LoadDoorGroupsAndDoorsCommand.Subscribe(doorGroupsAndDoors =>
            {
                DoorGroupsAndDoors = new CustomObservableCollection<IPrivilegeItemBase>(doorGroupsAndDoors);
            });
            LoadDoorGroupsAndDoorsCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            ShowAddDoorCommand = ReactiveCommand.CreateFromTask(async t =>
            {
                GenericSaveEventArgs eventArgs;
                // The same pattern is used for doors, door groups, users and user groups: build a
                // selection model, initialize it and show it in a save dialog. A null dialog
                // result means cancel and returns IsValid false; otherwise the child view model's
                // save result is returned. The subscriber resets Title on either outcome.
                var saveModel = new GenericSaveModel(HostScreen, GenericSaveModalView.SelectCollectionDoors, Notification.IsNew);
                var vm = new GenericSaveViewModel(HostScreen, saveModel) { Title = Properties.Resources.Doors };
                vm.Initialize();
                if (await _dialogManager.ShowCustomDialogAsync(CustomDialogType.Save, vm) == null)
                { // Return invalid on cancel to avoid unnecessary save
                    eventArgs = new GenericSaveEventArgs() { IsValid = false }; 
                    return eventArgs;
                }

                eventArgs = await vm.SaveCommand(null);
                return eventArgs;
            });
            ShowAddDoorCommand.Subscribe(result =>
            {
                Title = Notification.TriggerName;
            });
            ShowAddDoorCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            ShowAddDoorGroupCommand = ReactiveCommand.CreateFromTask(async t =>
            {
                GenericSaveEventArgs eventArgs;
                // Same flow as the door selection, using the door group collection view.
                var saveModel = new GenericSaveModel(HostScreen, GenericSaveModalView.SelectCollectionDoorGroups, Notification.IsNew);
                var vm = new GenericSaveViewModel(HostScreen, saveModel) { Title = Properties.Resources.DoorGroups };
                vm.Initialize();
                if (await _dialogManager.ShowCustomDialogAsync(CustomDialogType.Save, vm) == null)
                { // Return invalid on cancel to avoid unnecessary save
                    eventArgs = new GenericSaveEventArgs() { IsValid = false };
                    return eventArgs;
                }

                eventArgs = await vm.SaveCommand(null);
                return eventArgs;
            });
            ShowAddDoorGroupCommand.Subscribe(result =>
            {
                Title = Notification.TriggerName;
            });
            ShowAddDoorGroupCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            //Users & UserGroups
            ShowAddUserCommand = ReactiveCommand.CreateFromTask(async t =>
            {
                GenericSaveEventArgs eventArgs;
                // Same flow, using the user collection view.
                var saveModel = new GenericSaveModel(HostScreen, GenericSaveModalView.SelectCollectionUsers, Notification.IsNew);
                var vm = new GenericSaveViewModel(HostScreen, saveModel) { Title = Properties.Resources.Users };
                vm.Initialize();
                if (await _dialogManager.ShowCustomDialogAsync(CustomDialogType.Save, vm) == null)
                { // Return invalid on cancel to avoid unnecessary save
                    eventArgs = new GenericSaveEventArgs() { IsValid = false }; 
                    return eventArgs;
                }

                eventArgs = await vm.SaveCommand(null);
                return eventArgs;
            });
            ShowAddUserCommand.Subscribe(result =>
            {
                Title = Notification.TriggerName;
            });
            
            ShowAddUserCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            ShowAddUserGroupCommand = ReactiveCommand.CreateFromTask(async t =>
            {
                GenericSaveEventArgs eventArgs;
                // Same flow, using the user group collection view.
                var saveModel = new GenericSaveModel(HostScreen, GenericSaveModalView.SelectCollectionUserGroups, Notification.IsNew);
                var vm = new GenericSaveViewModel(HostScreen, saveModel) { Title = Properties.Resources.UserGroups };
                vm.Initialize();
                if (await _dialogManager.ShowCustomDialogAsync(CustomDialogType.Save, vm) == null)
                { // Return invalid on cancel to avoid unnecessary save
                    eventArgs = new GenericSaveEventArgs() { IsValid = false }; 
                    return eventArgs;
                }

                eventArgs = await vm.SaveCommand(null);
                return eventArgs;
            });
            ShowAddUserGroupCommand.Subscribe(result =>
            {
                
                Title = Notification.TriggerName;
            });
            ShowAddUserGroupCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });
            
            //Controller Aux Input
            LoadControllerAuxInputTriggers = ReactiveCommand.CreateFromTask(async token =>
            {
                // A non-null result replaces the cache contents inside one Edit call, so the view
                // gets a single change set. A null result keeps the existing triggers.
                var options = await _notificationProvider.GetControllerAuxInputTriggersAsync(Notification.NotificationId);
                if (options != null)
                    _controllerAuxInputTriggerCache.Edit(updater =>
                    {
                        updater.Clear();
                        updater.AddOrUpdate(options);
                    });
            });
            LoadControllerAuxInputTriggers.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });
            LoadControllerAuxInputTriggers.Subscribe();

            // The trigger is chosen in the aux input dialog and saved for this notification.
            NewControllerAuxInputTriggerCommand = ReactiveCommand.CreateFromTask(async recipient =>
            {
                return await ShowAddControllerAuxInputTriggerCommand();
            });
            // Title is reset to the trigger name after every run of the aux input dialog.
            NewControllerAuxInputTriggerCommand.Subscribe(result => Title = Notification.TriggerName);
            NewControllerAuxInputTriggerCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            RemoveControllerAuxInputTriggerCommand = ReactiveCommand.CreateFromTask<ControllerAuxInputTrigger, Unit>(async controllerAuxInputTrigger =>
            {
                // Removal affects only the local cache, and Title is reset afterwards.
                _controllerAuxInputTriggerCache.Remove(controllerAuxInputTrigger);
                return Unit.Default;
            });
            RemoveControllerAuxInputTriggerCommand.Subscribe(x => Title = Notification.TriggerName);
            RemoveControllerAuxInputTriggerCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            //Notification Assistance Button Trigger
            LoadNotificationAssistanceButtonTriggers = ReactiveCommand.CreateFromTask(async token =>
            {
                // Loads the same way as the aux input triggers: one batched replacement, and a
                // null result keeps the current items.
                var options = await _notificationProvider.GetNotificationAssistanceButtonTriggersAsync(Notification.NotificationId);
                if (options != null)
                    _notificationAssistanceButtonTriggerCache.Edit(updater =>
                    {
                        updater.Clear();
                        updater.AddOrUpdate(options);
                    });
            });
            LoadNotificationAssistanceButtonTriggers.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });
            LoadNotificationAssistanceButtonTriggers.Subscribe();

            // The button is chosen in the assistance button dialog and saved for this notification.
            NewNotificationAssistanceButtonTriggerCommand = ReactiveCommand.CreateFromTask(async recipient =>
            {
                return await ShowAddAssistanceButtonTriggerCommand();
            });
            // Title is reset to the trigger name after every run of the assistance button dialog.
            NewNotificationAssistanceButtonTriggerCommand.Subscribe(result => Title = Notification.TriggerName);
            NewNotificationAssistanceButtonTriggerCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            RemoveNotificationAssistanceButtonTriggerCommand = ReactiveCommand.CreateFromTask<NotificationAssistanceButtonTrigger, Unit>(async assistanceButtonTrigger =>
            {
                // Removal affects only the local cache, and Title is reset afterwards.
                _notificationAssistanceButtonTriggerCache.Remove(assistanceButtonTrigger);
                return Unit.Default;
            });
            RemoveNotificationAssistanceButtonTriggerCommand.Subscribe(x => Title = Notification.TriggerName);
            RemoveNotificationAssistanceButtonTriggerCommand.ThrownExceptions.Subscribe(ex =>
            {
                _dialogManager.ShowErrorDialog(ex);
            });

            // The header's single Save entry is bound to SaveCommand, so it follows that command's
            // CanExecute, which ReactiveUI sets to false while a save is running.
            HeaderCommands = new List<CommandWrapper>()
            {
                new CommandWrapper() {Content = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand},
            };

            // WhenAnyValue emits the current id immediately, so every loader runs once at
            // construction. InvokeCommand skips a command whose CanExecute is false, so an id
            // change that arrives while the same load is still running is dropped for that loader.
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadUsers);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadDoorGroups);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadTimeSchedules);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadDeviceActions);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadControllerAuxInputTriggers);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadNotificationAssistanceButtonTriggers);
            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadRecipients);

            this.WhenAnyValue(x => x.Notification.NotificationId)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadDoorGroupsAndDoorsCommand);
            
            // Runs once at construction with the current TriggerType and again on each reported
            // change.
            this.WhenAnyValue(x => x.Notification.TriggerType)
                .Subscribe(type =>
                {
                   UpdatedNotificationForTriggerType();
                        
                });

            // Title editing is allowed only for a non-null, non-empty source list. For example,
            // null gives false, an empty list gives false and three sources give true.
            this.WhenAnyValue(x => x.TriggerSources)
                .Subscribe(sources =>
                {
                    if (sources == null)
                    {
                        TitleCanEdit = false;
                    }

                    TitleCanEdit = sources != null && sources.Count > 0;
                });

            this.WhenAnyValue(x => x.DeliveryDateTime)
                .Subscribe(t =>
                {
                    // The subscription is skipped while the notification is loading. Otherwise the
                    // picked time replaces the schedule time with seconds set to zero; for
                    // example, 09:45 becomes 09:45:00 and the schedule name is reformatted. This
                    // and the following subscriptions are tied to Disposables.
                    if (Notification.IsLoading) return;

                    DeliverySchedule.DeliveryTime = new TimeSpan(t.Hour, t.Minute, 0);
                    DeliverySchedule.DeliveryScheduleName = FormatDeliveryScheduleName(DeliverySchedule);
                }).DisposeWith(Disposables);
                

            // The system source filter runs again when either the selected source or the
            // notification's own TriggerSource changes.
            this.WhenAnyValue(x => x.SelectedTriggerSource)
                .Subscribe(source => 
                {
                    FilterSystemTriggerSourcesOnNotification();
                }).DisposeWith(Disposables);

            this.WhenAnyValue(x => x.Notification.TriggerSource)
                .Subscribe(source => { FilterSystemTriggerSourcesOnNotification(); }).DisposeWith(Disposables);

            // A null TriggerData leaves the title unchanged, and a null DataTitle falls back to
            // the NewNotification resource.
            this.WhenAnyValue(x => x.Notification.TriggerData)
                .Subscribe(data => 
                {
                    //NOTE This is needed otherwise we don't see the title since DataTitle used in the left nav (tabitem)
                    if (data != null)
                        Title = Notification.DataTitle ?? Properties.Resources.NewNotification;
                }).DisposeWith(Disposables);
        }
    }
}
