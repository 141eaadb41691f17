/*
 * Lists mobile devices from IOperatorMPDProvider, filters them by a throttled search string,
 * tracks a selection, and runs create, edit, refresh and delete actions that either navigate
 * through the host screen or prompt through the ConfirmDelete interaction. The constructor sets up
 * the selection pipeline, which feeds both the selected-items text and the SelectedOperatorMPDs
 * list. Everything that reads the provider's cache, and every command, is built in
 * buildForDisposal on each activation and registered with that activation's disposal callback.
 * Deletes go through deleteOperatorMPDAsync or deleteSelectedOperatorMPDsAsync, which ask the view
 * for confirmation before calling the provider.
 */
using Sytaro.LandeLin.Commands;
using Sytaro.LandeLin.Extensions.ReactiveUI.Custom;

using Sytaro.Core.Extensions;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData.Binding;
using VirtualKeyboard;
using System.Reactive.Disposables;
using DynamicData;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Identity;
using System.Runtime.CompilerServices;
using DynamicData.ReactiveUI;
using System.Windows.Controls;

namespace Sytaro.LandeLin.ViewModels
{
    public class TempViewModel : DisposableReactiveObject, IRoutableViewModel, ITempViewModel
    {
        //Data 
        private IOperatorMPDProvider _operatorMPDProvider;

        /// <summary>
        /// Raised with one device name or a comma-separated list of names; the view's handler
        /// answers true to go ahead with the deletion.
        /// </summary>
        private readonly Interaction<string, bool> _confirmDelete;

        public string Title => "Mobile Devices";
        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public Interaction<string, bool> ConfirmDelete => _confirmDelete;

        //Data Bindings external
        private bool _allSelected = false;
        public bool AllSelected
        {
            get { return _allSelected; }
            set { this.RaiseAndSetIfChanged(ref _allSelected, value); }
        }

        private readonly IDisposable _cleanUp;
        
        /// <summary>
        /// Visible, search-filtered devices; only the cache pipeline in buildForDisposal writes to
        /// it, on the main thread.
        /// </summary>
        private readonly ReactiveList<OperatorMPD>
            _operatorMPDs = new ReactiveList<OperatorMPD>();

        /// <summary>
        /// Mirror of the selection controller's SelectedItems, bound on the main thread; it drives
        /// the delete-selected CanExecute and supplies the items for the bulk delete.
        /// </summary>
        private readonly ReactiveList<OperatorMPD>
            _selectedOperatorMPDs = new ReactiveList<OperatorMPD>();

        private readonly SelectionController<OperatorMPD> _selectionController;

        public IReadOnlyReactiveList<OperatorMPD> OperatorMPDs => _operatorMPDs;

        public IReadOnlyReactiveList<OperatorMPD> SelectedOperatorMPDs => _selectedOperatorMPDs;

        public IAttachedSelector Selector => _selectionController;

        /// <summary>
        /// Backs SelectedItemsText and reads "Selected mobile devices" until the first selection
        /// change is computed.
        /// </summary>
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;

        public string SelectedItemsText => _selectedItemsText.Value;

        private string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            set { this.RaiseAndSetIfChanged(ref _searchText, value); }
        }

        private bool _onlineFilter;

        public bool OnlineFilter
        {
            get { return _onlineFilter; }
            set { this.RaiseAndSetIfChanged(ref _onlineFilter, value); }
        }

        private bool _offlineFilter;

        public bool OfflineFilter
        {
            get { return _offlineFilter; }
            set { this.RaiseAndSetIfChanged(ref _offlineFilter, value); }
        }

        /// <summary>
        /// Static table keyed weakly on each instance, so its entry does not keep a view model
        /// alive.
        /// </summary>
        private static ConditionalWeakTable<TempViewModel, object> _viewsModels = new ConditionalWeakTable<TempViewModel, object>();

        //Commands
        public ReactiveCommand<Unit> RefreshCommand { get; private set; }

        public ReactiveCommand<object> NewOperatorMPDCommand { get; private set; }

        public ReactiveCommand<object> EditOperatorMPDCommand { get; private set; }

        public ReactiveCommand<string> DeleteOperatorMPDCommand { get; private set; }

        public ReactiveCommand<IEnumerable<string>> DeleteSelectedOperatorMPDsCommand { get; private set; }


        //ReactiveUI
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "temp";

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        ViewModelActivator ISupportsActivation.Activator => _viewModelActivator;

        public TempViewModel(IScreen screen, IOperatorMPDProvider operatorMPDProvider = null)
        {

            _cleanUp = new CompositeDisposable();

            var test = new object();

            GC.Collect();

            _viewsModels.Add(this, test);


            HostScreen = screen;

            // With no provider passed in, one is resolved from Splat's Locator.Current.
            _operatorMPDProvider = operatorMPDProvider ?? Locator.Current.GetService<IOperatorMPDProvider>();

            _selectionController = new SelectionController<OperatorMPD>();


            // Publish shares one subscription to SelectedItems between the text property and the
            // list binding; the Connect call below starts the shared stream.
            var operatorMPD = _selectionController.SelectedItems
                .Connect()
                .Publish();

            // Recomputed on each change set from the current selection: 0 items gives "No mobile
            // devices selected", 3 gives "Selected mobile devices: 3".
            _selectedItemsText = operatorMPD.QueryWhenChanged(query =>
                {
                    if (query.Count == 0) return "No mobile devices selected";

                    return $"Selected mobile devices: {query.Count}";
                })
                .ToProperty(this, viewmodel => viewmodel.SelectedItemsText, "Selected mobile devices");
             
            var selectedItemsSubscription = operatorMPD.Connect();

            var selectedSubscription = operatorMPD
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(_selectedOperatorMPDs)
                .DisposeMany()
                .Subscribe();



            _confirmDelete = new Interaction<string, bool>();

            this.Disposing += (o, args) => { _cleanUp.Dispose(); };


            // Runs on each activation, and what is registered through dispose is released on
            // deactivation, so the list binding and commands are rebuilt whenever the view
            // returns.
            this.WhenActivated(dispose =>
            {
                buildForDisposal(dispose);                
            });
        }

        private IDisposable buildForDisposal(Action<IDisposable> d)
        {

            var getResult = _operatorMPDProvider.GetOperatorMPDListAsync();

            var operatorMPDCache = _operatorMPDProvider.AllObjects.Connect();

            // The filter is rebuilt only after 250 ms pass with no further change to SearchText,
            // so typing "lob" quickly yields one new filter, not three.
            var stringFilter = this
              .WhenAnyValue(x => x.SearchText)
              .Throttle(TimeSpan.FromMilliseconds(250))
              .Select(BuildStringFilter);

            // Filter re-evaluates the cache whenever stringFilter emits a new predicate, and Bind
            // keeps _operatorMPDs in step with the filtered result.
            var operatorMPDWriteSubscription = operatorMPDCache.Filter(stringFilter)
                //N.B. Subscribe on the main thread to keep everything on the main thread
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(_operatorMPDs)
                .DisposeMany()
                .Subscribe();


            // A new empty OperatorMPD goes to the edit view model along with the provider, and the
            // command's task is the navigation's task.
            NewOperatorMPDCommand = ReactiveCommand.CreateAsyncTask(_ =>
            {
                var operatorMPD = new OperatorMPD();
                return HostScreen.Router.Navigate.ExecuteAsyncTask(
                    new EditOperatorMPDViewModel(HostScreen, operatorMPD, _operatorMPDProvider));
            });

            // The parameter is cast with as, so a non-OperatorMPD argument becomes null; the edit
            // view receives whatever the provider's GetOperatorMPD returns for it.
            EditOperatorMPDCommand = ReactiveCommand.CreateAsyncTask(param =>
            {
                OperatorMPD selectedOperatorMPD = param as OperatorMPD;
                OperatorMPD operatorMPD = _operatorMPDProvider.GetOperatorMPD(selectedOperatorMPD);
                return HostScreen.Router.Navigate.ExecuteAsyncTask(
                    new EditOperatorMPDViewModel(HostScreen,
                        operatorMPD, _operatorMPDProvider));
            });

            RefreshCommand = ReactiveCommand.CreateAsyncTask(_ => _operatorMPDProvider.RefreshAsync());

            RefreshCommand.Subscribe(_ => this.Log().Debug("Refreshed Mobile Devices List"));

            // Yields the device name when deletion was confirmed or an empty string when declined;
            // the subscriber below picks an info or debug log entry from that.
            DeleteOperatorMPDCommand = ReactiveCommand.CreateAsyncTask(async param =>
            {
                OperatorMPD simpleOperatorMPD = param as OperatorMPD;
                var deletedOperatorMPDName = await deleteOperatorMPDAsync(simpleOperatorMPD);
                return deletedOperatorMPDName;
            });
            DeleteOperatorMPDCommand.Subscribe(result =>
            {
                if (!string.IsNullOrEmpty(result))
                {
                    var idName = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                    this.Log().Info($"Mobile device '{result}' was removed by operator '{idName}'.");
                }
                else
                {
                    this.Log().Debug($"Remove user was canceled'.");
                }
            });

            // Exceptions from the delete, including the provider call, are logged through
            // ThrownExceptions.
            DeleteOperatorMPDCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error removing mobile device", ex);
            });

            // Enabled only while at least one device is selected: a Count of 0 disables the
            // command, 1 or more enables it.
            var deleteSelectedOperatorMPDCommandCanExecute = this
                .WhenAny(x => x.SelectedOperatorMPDs.Count, x => x.Value > 0);

            DeleteSelectedOperatorMPDsCommand =
                ReactiveCommand.CreateAsyncTask(deleteSelectedOperatorMPDCommandCanExecute, async _ =>
                {
                    var deletedOperatorMPDNames = await deleteSelectedOperatorMPDsAsync(SelectedOperatorMPDs);
                    return deletedOperatorMPDNames;
                });
            DeleteSelectedOperatorMPDsCommand.Subscribe(result =>
            {

                // Each name gets a trailing comma, so devices A and B log as "...deleted: A,B,".
                string message = "The following mobile devices were deleted: ";

                foreach (string name in result)
                {
                    message += $"{name},";

                }
                this.Log().Info($"{message}");
            });

            // All and Any use the assignment as their predicate; the assigned true never stops All
            // and the assigned false never stops Any, so in both branches every listed device gets
            // the new IsSelected value.
            this.WhenAnyValue(x => x.AllSelected).Subscribe(selected =>
            {
                if (OperatorMPDs != null && (OperatorMPDs.Count > 0))
                {
                    if (selected)
                    {
                        OperatorMPDs.All(x => x.IsSelected = true);
                    }
                    else
                    {
                        OperatorMPDs?.Any(x => x.IsSelected = false);
                    }
                }
            });

            // These are disposed when the view deactivates; the commands are assigned afresh on
            // the next activation.
            d(operatorMPDWriteSubscription);
            d(NewOperatorMPDCommand);
            d(RefreshCommand);
            d(EditOperatorMPDCommand);
            d(DeleteOperatorMPDCommand);
            d(DeleteSelectedOperatorMPDsCommand);

            return Disposable.Create(() => Dispose(true));
        }

        /// <summary>
        /// Base disposal runs first, then the shared composite is disposed when called with
        /// disposing set to true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                _cleanUp.Dispose();
            }
        }

        /// <summary>
        /// A null or empty search keeps every entry; otherwise an entry matches when its Name
        /// contains the text ignoring case, e.g. "lob" matches "Lobby Phone", and entries without a
        /// Name never match.
        /// </summary>
        private Func<OperatorMPD, bool> BuildStringFilter(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return entry => true;

            // return the filter function
            return
                entry =>
                    entry.Name != null &&
                    entry.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The name is captured before the prompt, and the provider's delete runs only after the
        /// view's handler answers true.
        /// </summary>
        private async Task<string> deleteOperatorMPDAsync(OperatorMPD operatorMPD)
        {
  
            var name = operatorMPD.Name;

            var confirm = await _confirmDelete.Handle(operatorMPD.Name);
            
            if (confirm)
            {
                _operatorMPDProvider.DeleteOperatorMPD(operatorMPD.OperatorMPDId);
            }
            else
            {
                name = string.Empty;
            }

            return name;
        }

        /// <summary>
        /// Builds the prompt by appending "name," per device and trimming the last comma, so A and
        /// B become "A,B"; one confirmation covers the whole set and the provider receives all ids
        /// in a single DeleteOperatorMPDs call. The returned list holds every passed name and is
        /// built before the prompt.
        /// </summary>
        private async Task<IEnumerable<string>> deleteSelectedOperatorMPDsAsync(IEnumerable<OperatorMPD> operatorMPDs)
        {
            var list = new List<string>();
            var names = string.Empty;

            foreach (OperatorMPD op in operatorMPDs)
            {
                names = names + $"{op.Name},";
                list.Add(op.Name);
            }
            
            
            names = names.TrimEnd(',');
            var confirm = await _confirmDelete.Handle(names);

            if (confirm)
            {
                var ids = operatorMPDs.Select(x => x.OperatorMPDId);
                _operatorMPDProvider.DeleteOperatorMPDs(ids);
            }
            

            return list;
        }

    }
}
