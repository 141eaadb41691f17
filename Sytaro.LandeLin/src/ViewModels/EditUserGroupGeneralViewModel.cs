/*
 * Backs the General tab for editing a user group, exposing the group, the organizations it may be
 * assigned to, and derived flags for editability and saving. Providers come from constructor
 * arguments when given, otherwise from the Splat locator. Saving calls the user group provider,
 * swaps in the returned group and asks the view to confirm through an interaction. For a newly
 * created group, it then replaces the current route with an EditUserGroupViewModel built on the
 * saved group.
 */
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Sytaro.Security;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
	public class EditUserGroupGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditUserGroupGeneralViewModel
	{
		private IUserGroupProvider _userGroupProvider;
		private IOrganizationProvider _organizationProvider;
		private IClientStateProvider _clientStateProvider;

		/// <summary>
		/// The view must register a handler: Handle is awaited after each successful save, and
		/// ReactiveUI throws when no handler answers it.
		/// </summary>
		private readonly Interaction<string, bool> _saveConfirmation;
		public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

		private UserGroup _userGroup;
		public UserGroup UserGroup
		{
			get
			{
				return _userGroup;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _userGroup, value);
			}
		}

		/// <summary>
		/// Filled by DynamicData from the provider's assigned organizations, minus the
		/// all-organizations filter entry, with updates applied on the UI thread.
		/// </summary>
		private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
		public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;

		/// <summary>
		/// True when the group's organization equals the master organization; recomputed whenever
		/// UserGroup or its OrganizationGuid changes.
		/// </summary>
		private readonly ObservableAsPropertyHelper<bool> _hasParentOrg;
		public bool HasParentOrg => _hasParentOrg.Value;

		private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
		public bool EnableOrganizations => _enableOrganizations.Value;

		/// <summary>
		/// True only with management permissions on a non-default group, so a default group stays
		/// read-only even for a user who can manage groups.
		/// </summary>
		private readonly ObservableAsPropertyHelper<bool> _isEditable;
		public bool IsEditable => _isEditable.Value;

		private bool _hasManagementPermissions = false;
		public bool HasManagementPermissions
		{
			get { return _hasManagementPermissions; }
			private set
			{
				this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
			}
		}

		public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }

		private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

		public EditUserGroupGeneralViewModel(
			IScreen screen,
			UserGroup userGroup,
			bool hasManagementPermissions,
			IUserGroupProvider userGroupProvider = null,
			IOrganizationProvider organizationProvider = null)
		{
			HostScreen = screen;
			HasManagementPermissions = hasManagementPermissions;

			_userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
			_organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
			_clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

			UserGroup = userGroup;

			_title = Resources.General;
			string pageTitle = "";
			// An id of 0 marks a group not yet saved, which gets the generic breadcrumb; an
			// existing group named Staff gives the trail Staff, then the General label.
			if (userGroup != null && userGroup.UserGroupId != 0)
                pageTitle = UserGroup.UserGroupName;
			else
                pageTitle = Resources.UserGroupsBreadcrumb;

            Breadcrumbs = new List<string> { pageTitle, _title };

			this._organizationProvider.AssignedOrganizations.Connect(x => x.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid).ObserveOn(RxApp.MainThreadScheduler)
				.Bind(out _availableOrganizations).DisposeMany().Subscribe();

			this.WhenAnyValue(x => x.UserGroup.OrganizationGuid)
				.Select(x => x == _organizationProvider.GetMasterOrgGuid()).ToProperty(this, x => x.HasParentOrg, out _hasParentOrg);

			this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations);

			this.WhenAnyValue(x => x.HasManagementPermissions, x => x.UserGroup.IsDefault, (p, d) => p & !d)
				.ToProperty(this, x => x.IsEditable, out _isEditable);

			// Gates SaveCommand: false whenever the organization Guid is empty, otherwise follows
			// HasManagementPermissions.
			IObservable<bool> isSaveable = this
				.WhenAnyValue(x => x.UserGroup.OrganizationGuid, x => x.HasManagementPermissions, (x, y) => (x != Guid.Empty) ? y : false);

			_saveConfirmation = new Interaction<string, bool>();
			//Create the command that will trigger the save in the provider and return the saved item from the provider
			SaveCommand = ReactiveCommand.CreateFromTask(x =>
			{
				return _userGroupProvider.SaveUserGroupAsync(UserGroup);
			}, isSaveable);

			//Subscribe to the save item command to determine what to do when you finish saving.
			SaveCommand.Subscribe(async result =>
			{
				// A null result or saved object leaves the current group in place; the cast yields
				// null if the saved object is not a UserGroup.
				if (result != null && result.SavedObject != null)
				{
					//Replace user group with the saved item's updated user group
					this.UserGroup = result.SavedObject as UserGroup;
					//if the saved item is new then pop the previous view model in the stack and push a new one that uses the saved account
					await this._saveConfirmation.Handle(string.Format(Resources.UserGroupSaveConfirm));
					// A new group's view was built on the unsaved entity, so the stack entry is
					// swapped for the edit screen of the saved group instead of adding another
					// level.
					if (result.IsNew)
					{
						//Remove the currently active view model stack without the view being rebound.
						HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
						await HostScreen.Router.Navigate.Execute(new EditUserGroupViewModel(HostScreen, UserGroup, this.HasManagementPermissions, this._userGroupProvider));
					}
				}
				//Else no need to do anything, the saved item is already pointing to the same item the view model is
			});

			// Failures of SaveUserGroupAsync arrive here and are only logged; UserGroup keeps its
			// pre-save value.
			SaveCommand.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error Saving User Group", ex); });

			HeaderCommands = new List<CommandWrapper>
			{
				new CommandWrapper
				{
					Content = Resources.Save,
					Command = SaveCommand,
				}
			};

			var _settingsProvider = Locator.Current.GetService<ISettingsProvider>();
			// The lambda lets the registration read whichever UserGroup is current when it runs,
			// including one replaced after a save.
			Support.CustomFieldsRefreshRegistration.Register(this, this, _settingsProvider, () => UserGroup);
		}

		#region IRoutableViewModel Members

		public IScreen HostScreen { get; protected set; }

		/// <summary>
		/// Fixed route segment that the ReactiveUI router uses for this view model.
		/// </summary>
		public string UrlPathSegment { get { return "editusergroupgeneral"; } }

		public ViewModelActivator Activator => _viewModelActivator;

		#endregion
	}
}
