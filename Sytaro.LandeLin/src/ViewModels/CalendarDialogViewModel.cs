/*
 * Backs a dialog for editing, creating or removing a calendar, which hands its result back through
 * Close. The constructor resolves the providers from the Splat locator unless they are passed in,
 * and wraps the given calendar or a new one. It then wires reactive state: a live list of
 * organizations to choose from, flags derived from the calendar's organization and the client
 * settings, and three commands. Whether those commands can run follows the calendar's name,
 * organization and id. Ok and Remove both close with the current calendar, and Cancel closes with
 * null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class CalendarDialogViewModel : CustomDialogViewModel<Calendar>, IRoutableViewModel
    {
        public ReactiveCommand<Unit, Unit> CancelCommand;

        public ReactiveCommand<Unit, Unit> RemoveCommand;

        private string _title;
        private Calendar _currentCalendar;
        private Guid _originalOrganizationGuid { get; set; }
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
        private ObservableAsPropertyHelper<bool> _hasParentOrg;
        private ICalendarProvider _calendarProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;

        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public Calendar CurrentCalendar
        {
            get => _currentCalendar;
            set => this.RaiseAndSetIfChanged(ref _currentCalendar, value);
        }

        public bool EnableOrganizations => _enableOrganizations.Value;
        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;
        public bool HasParentOrg => _hasParentOrg.Value;

        public CalendarDialogViewModel(IScreen screen = null, Calendar calendar = null, ICalendarProvider calendarProvider = null)
        {
            // An injected calendar provider takes precedence over the locator, so tests can supply
            // their own.
            _calendarProvider = calendarProvider ?? Locator.Current.GetService<ICalendarProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            this.HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // A fresh calendar gives the bindings and the WhenAnyValue chains below a non-null
            // target.
            if (calendar == null)
                calendar = new Calendar();

            _currentCalendar = calendar;

            // The list stays in sync with the assigned organizations but leaves out the entry
            // whose guid is the all-organizations filter value. Changes are applied on the main
            // thread.
            _organizationProvider.AssignedOrganizations.Connect().Filter(x => x.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid)
                .ObserveOn(RxApp.MainThreadScheduler).Bind(out _availableOrganizations).DisposeMany().Subscribe();

            // This is re-evaluated on each change to the calendar's organization. It is true only
            // when that organization is the one GetMasterOrgGuid returns.
            this.WhenAnyValue(x => x.CurrentCalendar.OrganizationGuid)
                .Select(x => x == _organizationProvider.GetMasterOrgGuid()).
                ToProperty(this,
                x => x.HasParentOrg,
                out _hasParentOrg);

            this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this,
                x => x.EnableOrganizations,
                out _enableOrganizations);

            // For example, the name "  " with any guid gives false, and "Team" with Guid.Empty
            // gives false. Only a non-blank name together with a non-empty guid enables Ok.
            var canSave = this.WhenAnyValue(x => x.CurrentCalendar.Name, y => y.CurrentCalendar.OrganizationGuid,
                    (name, orguid) => (!string.IsNullOrWhiteSpace(name) && orguid != Guid.Empty));

            _title = "Calendar";

            OkCommand = ReactiveCommand.Create(() =>
            {
                Close(CurrentCalendar);
            }, canSave);

            OkCommand.Subscribe();

            // Closing with null gives the caller no calendar back.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(null);
            });

            CancelCommand.Subscribe();
            CancelCommand.ThrownExceptions.Subscribe((ex) =>
            {
                this.Log().ErrorException("Cancel Error", ex);

                throw ex;
            });

            // Only an id above zero enables removal, so a calendar with id 0 or less cannot be
            // removed.
            var canRemove = this.WhenAnyValue(x => x.CurrentCalendar.CalendarId, x => x > 0);

            this.RemoveCommand = ReactiveCommand.Create(() =>
            {
                // The calendar is removed through the provider before the dialog closes, so the
                // returned calendar is already removed.
                _calendarProvider.RemoveCalendar(CurrentCalendar);
                Close(CurrentCalendar);
            }, canRemove);

            this.RemoveCommand.Subscribe();
        }


        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "calendareventdialog";
    }
}
