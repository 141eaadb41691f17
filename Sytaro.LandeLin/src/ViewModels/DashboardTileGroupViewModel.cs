/*
 * Holds a titled, expandable group of tile view models, lets the user reorder its tiles by drag
 * and drop, and saves the new order. When a drop lands, the library's default handler moves the
 * item first. The tiles in the target collection are then renumbered by position and passed to
 * SaveOrderPreferences, which writes one tile reference per tile to the provider. IsDashboard is
 * derived from CodeName. The command, the derived property and the subscriptions share one
 * CompositeDisposable, which Dispose releases after disposing the child tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using GongSolutions.Wpf.DragDrop;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Services;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.ViewModels;
using Splat;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public class DashboardTileGroupViewModel : ReactiveObject, IDropTarget, IActivatableViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Taken from the constructor argument or resolved from the Splat locator; Dispose sets it
        /// to null.
        /// </summary>
        private DashboardTileReferenceProvider _dashboardTileReferenceProvider;
        private string _title;
        private string _codeName;
        private List<DashboardTileViewModel> _tiles;
        private bool _isSelected;
        /// <summary>
        /// Backs IsDashboard; the comparison lowercases CodeName first, so "Dashboard" and
        /// "DASHBOARD" both give true.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _isDashboard;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private bool _disposed = false;

        #endregion

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public string CodeName
        {
            get => _codeName;
            set => this.RaiseAndSetIfChanged(ref _codeName, value);
        }
        /// <summary>
        /// Starts as an empty list filled by outside code. Only assigning a new list raises a
        /// change notification; adding to or removing from the list does not.
        /// </summary>
        public List<DashboardTileViewModel> Tiles
        {
            get => _tiles;
            set => this.RaiseAndSetIfChanged(ref _tiles, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelected, value);
        }

        public ReactiveCommand<IEnumerable<DashboardTileViewModel>, Unit> SaveOrderPreferences { get; set; }

        public bool IsDashboard => _isDashboard.Value;

        // IActivatableViewModel implementation
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        #region Constructors

        public DashboardTileGroupViewModel(
            string title,
            string codeName,
            DashboardTileReferenceProvider dashboardTileReferenceProvider = null,
            bool expanded = false
            )
        {
            Console.WriteLine($"[MEMORY] Creating DashboardTileGroupViewModel - {DateTime.Now:HH:mm:ss.fff}");
            // An injected provider takes precedence; the locator is only consulted when the
            // argument is null.
            _dashboardTileReferenceProvider = dashboardTileReferenceProvider ?? Locator.Current.GetService<DashboardTileReferenceProvider>();
            
            MemoryLeakMonitor.TrackObject(this, "DashboardTileGroupViewModel");
            Console.WriteLine($"[MEMORY] DashboardTileGroupViewModel created successfully - {DateTime.Now:HH:mm:ss.fff}");

            Title = title;
            CodeName = codeName;
            // The expanded argument is stored as the selection state.
            IsSelected = expanded;

            // Initialize with empty list - will be populated externally
            _tiles = new List<DashboardTileViewModel>();

            // Properly track disposable observables
            _isDashboard = this.WhenAnyValue(x => x.CodeName)
                .Select(x => x.ToLower() == "dashboard")
                .ToProperty(this, x => x.IsDashboard)
                .DisposeWith(_disposables);
            
            // Walks the tiles in the order given and upserts a reference built from each tile's
            // code name and current SortOrder. After a drop that leaves tiles A, B, C, the
            // references saved are (A,0), (B,1), (C,2).
            SaveOrderPreferences = ReactiveCommand.Create<IEnumerable<DashboardTileViewModel>, Unit>((orderedTiles) =>
            {
                var refList = new List<TileReference>();

                foreach (var tile in orderedTiles)
                {
                    var tileRef = new TileReference(tile.TileCodeName, tile.SortOrder);
                    refList.Add(tileRef);
                    _dashboardTileReferenceProvider.AddOrUpdate(tileRef);
                }

                return Unit.Default;
            }).DisposeWith(_disposables);
            
            // Properly track disposable subscription
            SaveOrderPreferences.Subscribe().DisposeWith(_disposables);

            // Activation only logs; nothing is registered against the per-activation disposables.
            this.WhenActivated((CompositeDisposable disposables) =>
            {
                Console.WriteLine("DashboardTileGroupViewModel - WhenActivated");

            });
        }
        #endregion

        #region GongDragDrop interface
        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Drag feedback is left entirely to the library's default handler.
            DragDrop.DefaultDropHandler.DragOver(dropInfo);
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            DragDrop.DefaultDropHandler.Drop(dropInfo);

            // This runs after the default drop, so the target collection already reflects the
            // moved item. OfType skips any item that is not a tile view model, so the positions
            // count tiles only.
            var orderedTiles = dropInfo.TargetCollection.OfType<DashboardTileViewModel>().ToList();
            for (int i = 0; i < orderedTiles.Count(); i++)
            {
                // SortOrder becomes the zero-based position in that filtered list.
                orderedTiles[i].SortOrder = i;
            }
            // Subscribing is what starts the command. Each drop adds its subscription to the
            // shared disposables, where it stays until Dispose.
            SaveOrderPreferences.Execute(orderedTiles).Subscribe().DisposeWith(_disposables);
        }

        /// <summary>
        /// Entering and leaving need no handling; the drop target reacts only in DragOver and Drop.
        /// </summary>
        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragLeave(IDropInfo dropInfo)
        {
        }

        #endregion

        #region Implement IDisposable
        
        public void Dispose()
        {
            // The flag turns any second call into a no-op.
            if (_disposed) return;
            
            Console.WriteLine($"[MEMORY] Disposing DashboardTileGroupViewModel: {Title} ({CodeName}) - {DateTime.Now:HH:mm:ss.fff}");
            
            // Dispose all child ViewModels
            if (Tiles != null)
            {
                Console.WriteLine($"[MEMORY] Disposing {Tiles.Count} child tile view models");
                var tilesToDispose = Tiles.ToList(); // Create a copy to avoid modifying collection during iteration
                foreach (var tile in tilesToDispose)
                {
                    tile?.Dispose();
                }
                Tiles.Clear();
                // Assigning through the property raises a change notification, so bound views
                // release the list.
                Tiles = null;
            }
            
            // Dispose all disposables
            MemoryLeakMonitor.SafeDispose(_disposables, "DashboardTileGroupViewModel CompositeDisposable");
            
            // Clear references
            _dashboardTileReferenceProvider = null;
            _disposed = true;
            
            // Title and CodeName are never cleared, so they can still be logged here.
            Console.WriteLine($"[MEMORY] DashboardTileGroupViewModel disposed successfully: {Title} ({CodeName}) - {DateTime.Now:HH:mm:ss.fff}");
        }
        
        #endregion
    }
}
