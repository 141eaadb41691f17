using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
	/// <summary>
	/// Provides a ViewModel for adding and removing Doors to a specified DoorGroup
	/// </summary>
	public class EditDoorGroupDoorsViewModel : TabReactiveObject, IEditDoorGroupDoorsViewModel
	{
		// Local variables
		private IDoorGroupProvider _doorGroupProvider;
		private IDoorProvider _doorProvider;
		private IOrganizationProvider _organizationProvider;
		private IClientStateProvider _clientStateProvider;
		private bool _hasManagementPermissions = false;

		/// <summary>
		/// A value indicating if the user has permissions to Create/Edit DoorGroups
		/// </summary>
		public bool HasManagementPermissions 
		{
			get => _hasManagementPermissions;
			// Raises a change only when the value differs; the Add and Remove command gates
			// observe this property.
			private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
		}

		/// <summary>
		/// The DoorGroup whose members are defined by this page
		/// </summary>
		public DoorGroup DoorGroup
		{
			get;
			protected set;
		}

		/// <summary>
		/// The Door to associate with the DoorGroup
		/// </summary>
		private SimpleKeyValueWithOrganization _selectedDoorInput;
		/// <summary>
		/// The Door to associate with the DoorGroup
		/// </summary>
		public SimpleKeyValueWithOrganization SelectedDoorInput
		{
			get => _selectedDoorInput;
			set => this.RaiseAndSetIfChanged(ref _selectedDoorInput, value);
		}

		/// <summary>
		/// Flag to determine if Organizations are enabled
		/// </summary>
		private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
		public bool EnableOrganizations => _enableOrganizations.Value;

		/// <summary>
		/// Command to refresh the internal Door cache with updated values from the Server
		/// </summary>
		public ReactiveCommand<Unit, Unit> ReloadDoorKeyValueList { get; private set; }

		/// <summary>
		/// Command to reload Doors associated with a DoorGroup
		/// </summary>
		public ReactiveCommand<Unit, Unit> ReloadAssignedDoors { get; private set; }

		/// <summary>
		/// Command to add a Door to a DoorGroup
		/// </summary>
		public ReactiveCommand<SimpleKeyValueWithOrganization, Unit> AddDoorToDoorGroup { get; private set; }

		/// <summary>
		/// Command to remove a Door from a DoorGroup
		/// </summary>
		public ReactiveCommand<SimpleKeyValueWithOrganization, Unit> RemoveDoorFromDoorGroup { get; private set; }

		/// <summary>
		/// Command to navigate to the Add/Edit Door page for a Door
		/// </summary>
		public ReactiveCommand<SimpleKeyValueWithOrganization, Unit> NavigateToDoorCommand { get; private set; }

		/// <summary>
		/// A read-only, sorted list of Doors that can potentially be added to the DoorGroup
		/// </summary>
		private readonly ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> _doorKeyValueList;
		/// <summary>
		/// A read-only, sorted list of Doors that can potentially be added to the DoorGroup
		/// </summary>
		public ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> DoorKeyValueList => _doorKeyValueList;

		/// <summary>
		/// A read-only, sorted list of assigned Doors that are currently assigned to the DoorGroup
		/// </summary>
		private readonly ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> _assignedDoors;
		/// <summary>
		/// A read-only, sorted list of assigned Doors that are currently assigned to the DoorGroup
		/// </summary>
		public ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> AssignedDoors => _assignedDoors;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditDoorGroupDoorsViewModel"/> class.
		/// </summary>
		/// <param name="screen">The host screen.</param>
		/// <param name="doorGroup">The DoorGroup whose Doors to process.</param>
		/// <param name="doorGroupProvider">The DoorGroup Provider.</param>
		/// <param name="doorProvider">The Door Provider.</param>
		public EditDoorGroupDoorsViewModel(
			IScreen screen, 
			DoorGroup doorGroup, 
			bool hasManagementPermissions, 
			IDoorGroupProvider doorGroupProvider = null, 
			IDoorProvider doorProvider = null)
		{
			HostScreen = screen;
			HasManagementPermissions = hasManagementPermissions;

			// Dependency injection
			_doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
			_doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
			// These two have no constructor override and are always resolved from the Locator.
			_organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
			_clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

			DoorGroup = doorGroup;

			// Page breadcrumbs for navigation
			_title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Doors", TranslationSource.Instance.CurrentCulture);
			// doorGroup must not be null, since its name is read here.
			Breadcrumbs = new List<string>() { doorGroup.DoorGroupName, _title };

			var hasManagementPermissionsObservable = this.WhenAnyValue(x => x.HasManagementPermissions);

			// True only for a non-null selection with a positive Key while the user has management
			// rights.
			var hasSelectedItemIsValid = this.WhenAnyValue(
				s => s.SelectedDoorInput,
				p => p.HasManagementPermissions,
				(s,p) => p && s != null && s.Key > 0);

			// Cache, transform, sort, and bind the list of assigned Doors to the ReadOnlyObservableCollection
			var assignedDoorCache = new SourceCache<SimpleKeyValueWithOrganization, int>(x => x.Key);
			// ObserveOn comes before Bind so the bound collection changes on the UI thread. A null
			// Value sorts as an empty string, i.e. first.
			assignedDoorCache.Connect()
			.Sort(SortExpressionComparer<SimpleKeyValueWithOrganization>.Ascending(t => t.Value == null ? "" : t.Value))
			.ObserveOn(RxApp.MainThreadScheduler)
			.Bind(out _assignedDoors)
			.DisposeMany()
			.Subscribe();

			// Cache, transform, sort, and bind the list of Doors to the ReadOnlyObservableCollection
			var doorKeyValueCache = new SourceCache<SimpleKeyValueWithOrganization, int>(x => x.Key);

			_organizationProvider.GetMasterOrgGuid();

			// Only doors of the group's organization or doors shared with child organizations are
			// offered; doors already assigned are not filtered out. The predicate reads DoorGroup
			// when an item is evaluated, so a later change to DoorGroup does not refilter items
			// already in the cache.
			doorKeyValueCache
				.Connect()
				.Sort(SortExpressionComparer<SimpleKeyValueWithOrganization>.Ascending(t => t.Value == null ? "" : t.Value))
				.Filter(x => x.AssignedOrganizationGuid == DoorGroup.OrganizationGuid || x.ShareWithChildrenOrgs)
				.ObserveOn(RxApp.MainThreadScheduler)
				.Bind(out _doorKeyValueList)
				.DisposeMany()
				.Subscribe();
			

			// Reload Door Manager cache with data from the server
			ReloadDoorKeyValueList = ReactiveCommand.CreateFromTask(async _ =>
			{
				var doorKeyValues = await _doorProvider.GetDoorAsKeyValuePairAsync();
				// Clearing after the await keeps the previous list if the fetch throws. The full
				// replace also drops doors the server no longer returns.
				doorKeyValueCache.Clear();
				doorKeyValueCache.AddOrUpdate(doorKeyValues);
			});

			ReloadDoorKeyValueList.Subscribe();
			// Observing ThrownExceptions keeps a failed reload from reaching ReactiveUI's default
			// exception handler.
			ReloadDoorKeyValueList.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().Error("Could not load doors");
				this.Log().DebugException("Could not load doors", ex);
			});

			// Reload DoorGroup Door associations with data from the server
			ReloadAssignedDoors = ReactiveCommand.CreateFromTask(async _ =>
			{
				var assignedDoorKeyValues = await _doorGroupProvider.GetAssignedDoorsAsKeyValueAsync(DoorGroup.DoorGroupId);
				// Same ordering as the door reload: a failed fetch leaves the current assignments
				// on screen.
				assignedDoorCache.Clear();
				assignedDoorCache.AddOrUpdate(assignedDoorKeyValues);
			});

			ReloadAssignedDoors.Subscribe();
			ReloadAssignedDoors.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().Error("Could not load doors");
				this.Log().DebugException("Could not load doors", ex);
			});

			// Add selected door to doorgroup
			AddDoorToDoorGroup = ReactiveCommand.CreateFromTask<SimpleKeyValueWithOrganization, Unit>(async selectedDoor =>
			{
				// The command's gate reads SelectedDoorInput, not this parameter. Skip(1) drops
				// the gate's first evaluation, so executability is only decided once the selection
				// or permission changes.
				await _doorGroupProvider.AddDoorGroupToDoorAsync(DoorGroup.DoorGroupId, selectedDoor.Key);
				// The local list is updated only after the server call succeeds. The cache is
				// keyed by Key, so re-adding an assigned door replaces the entry instead of
				// duplicating it.
				assignedDoorCache.AddOrUpdate(selectedDoor);
				return Unit.Default;
			}, hasSelectedItemIsValid.Skip(1));

			AddDoorToDoorGroup.Subscribe(a =>
			{
				this.Log().Info("Door added to Door Group");
			});

			AddDoorToDoorGroup.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().Error("Could not load doors");
				this.Log().DebugException("Could not load doors", ex);
			});

			// Enable Organization
			_enableOrganizations = this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations)
				.ToProperty(this, x => x.EnableOrganizations, scheduler: null);

			// Remove selected door to doorgroup
			RemoveDoorFromDoorGroup = ReactiveCommand.CreateFromTask<SimpleKeyValueWithOrganization, Unit>(async selectedDoor =>
			{
				await _doorGroupProvider.RemoveDoorGroupFromDoorAsync(DoorGroup.DoorGroupId, selectedDoor.Key);
				// As with adding, the door leaves the local list only after the server call
				// succeeds. Removing a key that is not in the cache changes nothing.
				assignedDoorCache.Remove(selectedDoor.Key);
				return Unit.Default;
			}, hasManagementPermissionsObservable);

			RemoveDoorFromDoorGroup.Subscribe((result) =>
			{
				this.Log().Info("Door removed from DoorGroup");
			});

			RemoveDoorFromDoorGroup.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().Error("Could not remove door");
				this.Log().DebugException("Could not remove door", ex);
			});

			// Navigate to the Add/Edit Door page for the given Door
			NavigateToDoorCommand = ReactiveCommand.CreateFromTask<SimpleKeyValueWithOrganization, Unit>(async selectedDoor =>
            {
				// A null selection or a Key of zero or less completes without navigating, as does
				// a door that GetDoor does not find.
				if (selectedDoor != null && selectedDoor.Key > 0)
				{
					var door = _doorProvider.GetDoor(selectedDoor.Key);
					if (door != null)
					{
						await HostScreen.Router.Navigate.Execute(new EditDoorViewModel(HostScreen, door, HasManagementPermissions, _doorProvider, null, 0));
					}
				}
				return Unit.Default;
			});
			NavigateToDoorCommand.ThrownExceptions.Subscribe(ex => LogHost.Log(this).ErrorException("Error navigating to door", ex));

			// Dispose ViewModel when not being displayed
			this.WhenNavigatedTo(() => Dispose());
		}

		/// <summary>
		///  The host screen (IScreen) requested as part of implementing IRoutableViewModel.
		/// </summary>
		public IScreen HostScreen { get; protected set; }

		/// <summary>
		/// The relative url path associated with this page
		/// </summary>
		public string UrlPathSegment => "editdoorgroupdoors";

		/// <summary>
		/// Dispose this ViewModel instance
		/// </summary>
		private IDisposable Dispose()
		{
			// OnDispose does not run here. It runs only when WhenNavigatedTo disposes the returned
			// disposable on navigating away, so the commands live only while the page is shown.
			return Disposable.Create(() => OnDispose());
		}

		/// <summary>
		/// Handler to dispose of the resources used by this instance
		/// </summary>
		private void OnDispose()
		{
			// Dispose of Commands
			ReloadDoorKeyValueList.Dispose();
			ReloadAssignedDoors.Dispose();
			AddDoorToDoorGroup.Dispose();
			RemoveDoorFromDoorGroup.Dispose();
			NavigateToDoorCommand.Dispose();
		}
	}
}
