/*
 * Declares what a shareable data settings tab offers its view: the working and saved settings,
 * expiration options, a searchable catalog with an online-only filter, permission, change and
 * loading flags, status fields for share-now, and commands to load the settings and catalog, save,
 * and share now. Because it implements IActivatableViewModel, work tied to the view's activation
 * can be set up and torn down with it.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.ServiceModel;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Serilog;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IShareableDataSettingsViewModel : IRoutableViewModel, ITabViewModel, IActivatableViewModel
    {
        /// <summary>
        /// The working settings sit beside SavedSettings, so the view has both the current values
        /// and the last saved values.
        /// </summary>
        ShareableDataSettings Settings { get; }
        ShareableDataSettings SavedSettings { get; }

        IEnumerable<ShareableDataExpirationOption> ExpirationOptions { get; }
        ShareableDataExpirationOption SelectedExpirationOption { get; set; }

        IList<ShareableDataCatalogItem> ShareableCatalog { get; }
        string CatalogSearchText { get; set; }
        bool OnlineOnlyFilter { get; set; }

        bool HasAdminPermissions { get; }
        bool HasChanges { get; }
        bool CanSave { get; }
        bool CanShareNow { get; }
        bool IsLoading { get; }
        bool IsCatalogLoading { get; }

        string ShareNowStatusMessage { get; }
        string ShareNowDetails { get; }
        bool ShareNowSucceeded { get; }
        /// <summary>
        /// This is a WPF Brush, so the view model supplies the status color rather than the view
        /// choosing it.
        /// </summary>
        Brush ShareNowStatusForeground { get; }

        ReactiveCommand<Unit, ShareableDataSettings> GetSettingsCommand { get; }
        ReactiveCommand<Unit, List<ShareableDataCatalogItem>> GetCatalogCommand { get; }
        /// <summary>
        /// Saving emits a ShareableDataSettings object rather than Unit.
        /// </summary>
        ReactiveCommand<Unit, ShareableDataSettings> SaveCommand { get; }
        ReactiveCommand<Unit, ShareableDataShareResult> ShareNowCommand { get; }
    }
}
