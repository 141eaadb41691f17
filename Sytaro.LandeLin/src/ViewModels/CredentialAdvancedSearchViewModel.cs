/*
 * A ReactiveUI routable view model for the advanced credential search screen. It builds a default
 * filter tree and wraps it in ParentFilterGroupVM. Each command reads
 * ParentFilterGroupVM.FilterGroup when it runs rather than when it is created, so loading a saved
 * search changes what later searches and saves use. Saving asks the view for a name through
 * SavePrompt before calling the credential provider. Searching, saving and removing hand their
 * work to the provider, and their errors go to the log.
 */
namespace Sytaro.LandeLin.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using NodaTime;
	using Sytaro.LandeLin.Providers;
	using ReactiveUI;
	using Splat;
	using Core.Enums;
	using Core.Enums.AdvancedFilter;
	using FilteredProperties = Client.Entities.AdvancedFilter<Core.Enums.AdvancedFilter.CredentialSearchableProperties, Core.Enums.AdvancedFilter.UsingRule, string>;
	using FilterGroup = Client.Entities.AdvancedFilterGroup<Core.Enums.AdvancedFilter.CredentialSearchableProperties, Core.Enums.AdvancedFilter.UsingRule, string>;

	public class CredentialAdvancedSearchViewModel : ReactiveObject, ICredentialAdvancedSearchViewModel
	{
		/// <summary>
		/// The string is looked up on every read against the current culture, so a culture change
		/// shows up the next time the binding reads it.
		/// </summary>
		public string Title { get { return Core.Properties.Resources.ResourceManager.GetString("AdvancedSearch", Core.Localization.TranslationSource.Instance.CurrentCulture); } }

		public IEnumerable<string> Breadcrumbs
		{
			get
			{
				// A new single-entry list is built on each read, holding only the localized title.
				return new List<string>
					   {
						   Title
					   };
			}
		}

		HeaderViewModel _header;
		public HeaderViewModel Header { get => _header; set => this.RaiseAndSetIfChanged(ref _header, value, nameof(Header)); }

		string _searchText;
		public string SearchText
		{
			get => _searchText;
			set => this.RaiseAndSetIfChanged(ref _searchText, value, nameof(SearchText));
		}

		CredentialAdvancedFilterGroupViewModel _parentFilterGroupVM;
		public CredentialAdvancedFilterGroupViewModel ParentFilterGroupVM
		{
			get => _parentFilterGroupVM;
			set => this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value, nameof(ParentFilterGroupVM));
		}

		// Providers
		ICredentialProvider _credentialProvider;

		readonly Interaction<string, string> _savePrompt;
		public Interaction<string, string> SavePrompt => _savePrompt;

		// Commands
		public ReactiveCommand<Unit, IEnumerable<Client.Entities.CredentialDTO>> SubmitSearch { get; private set; }
		public ReactiveCommand<Unit, Unit> AddFilterGroup { get; private set; }
		public ReactiveCommand<Unit, IEnumerable<FilterGroup>> SaveAdvancedSearchCriteria { get; private set; }
		public ReactiveCommand<FilterGroup, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }
		public ReactiveCommand<FilterGroup, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }

		/// <summary>
		/// Handle completes with whatever a handler registered on SavePrompt returns, and the save
		/// command treats null as a cancelled prompt.
		/// </summary>
		async Task<string> PromptForSearchSavedNameAsync(string currentName = "")
		{
			return await _savePrompt.Handle(currentName);
		}

		public CredentialAdvancedSearchViewModel(IScreen screen, ICredentialProvider credentialProvider = null)
		{
			HostScreen = screen;
			// A provider passed in explicitly takes precedence; otherwise it comes from the Splat
			// service locator.
			_credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();

			//Prompts
			_savePrompt = new Interaction<string, string>();

			//Default base group
			var advancedFilterGroup = new FilterGroup
									  {
										  LogicalOperator = LogicalOperatorType.Or,
										  SubFilterGroups =
										  new List<FilterGroup>
										  {
											  new FilterGroup
											  {
												  Filters = new List<FilteredProperties>
															{
																new FilteredProperties
																{
																	SearchProperty = CredentialSearchableProperties.Name,
																	SelectedRule = UsingRule.Contains,
																	SearchValue = ""
																}
															}
											  }
										  }
									  };

			// ShowFilters is false for the root group here and again when a saved search is
			// loaded.
			ParentFilterGroupVM = new CredentialAdvancedFilterGroupViewModel(advancedFilterGroup) { ShowFilters = false };

			// ParentFilterGroupVM is read at execution time, so after
			// LoadSelectedSavedAdvancedSearch the search runs against the loaded group.
			SubmitSearch = ReactiveCommand.CreateFromTask(async _ => await _credentialProvider.GetCredentialsUsingFiltersAsync(ParentFilterGroupVM.FilterGroup));

			// Subscribing to ThrownExceptions routes provider failures to the log instead of
			// ReactiveUI's default exception handler.
			SubmitSearch.ThrownExceptions.Subscribe(ex =>
					   {
						   this.Log().FatalException("Door Advanced Search Error", ex);
					   });
			// For example, if the group was saved as "Lobby", the prompt opens with "Lobby". If
			// the user confirms, the name is written onto the group and the group is saved. If the
			// prompt returns null, nothing is saved and the current saved list is fetched instead.
			SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async _ =>
			{
				var loadName = "";
				if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName))
				{
					loadName = ParentFilterGroupVM.FilterGroup.SavedFilterName;
				}
				var useName = await PromptForSearchSavedNameAsync(loadName);
				if (useName != null)
				{
					ParentFilterGroupVM.FilterGroup.SavedFilterName = useName;
					return await _credentialProvider.SaveAdvancedCredentialFilterAsync(ParentFilterGroupVM.FilterGroup);
				}

				return await _credentialProvider.GetSavedAdvancedCredentialFiltersAsync();
			});

			SaveAdvancedSearchCriteria.Subscribe(result =>
			{
				this.Log().Debug("Finished saving door advanced search criteria");
			});
			SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error saving door advanced search criteria", ex);
			});

			LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create<FilterGroup>(itemAsFilterGroup =>
			{
				// Assigning a new view model, rather than changing the current one, raises
				// ParentFilterGroupVM's change notification so that bound views rebind to the
				// loaded tree.
				ParentFilterGroupVM = new CredentialAdvancedFilterGroupViewModel(itemAsFilterGroup);
				ParentFilterGroupVM.ShowFilters = false;
			});

			LoadSelectedSavedAdvancedSearch.Subscribe();

			RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask<FilterGroup>(async itemAsFilterGroup =>
			{
				await _credentialProvider.RemoveSavedAdvancedUserFilter(itemAsFilterGroup);
			});

			RemoveSavedAdvancedSearchCriteria.Subscribe();
			RemoveSavedAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error removing door advanced search criteria", ex);
			});
		}

		public IScreen HostScreen { get; protected set; }

		/// <summary>
		/// This is the route segment that identifies this view model to the ReactiveUI router.
		/// </summary>
		public string UrlPathSegment {
			get => "advancedcredentialsearch";
		}
	}
}
