using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;
using CsvHelper.Configuration;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels.CsvImport;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Imports door groups from a CSV file through the door group provider.
    /// </summary>
    public class ImportDoorGroupsViewModel : CsvImportViewModel<ImportDoorGroupDTO>, IImportDoorGroupsViewModel
    {
        private readonly IDoorGroupProvider _doorGroupProvider;

        public ImportDoorGroupsViewModel(IScreen screen, IDoorGroupProvider doorGroupProvider = null)
            : base(screen, Resources.ResourceManager.GetString("DashboardDoorGroups", TranslationSource.Instance.CurrentCulture))
        {
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
            EditDoorCommand = ReactiveCommand.Create<ImportDoorGroupDTO>(_ => { });
        }

        public override string Title => Resources.ResourceManager.GetString("DoorGroupsImportDoorGroups", TranslationSource.Instance.CurrentCulture);

        public override string UrlPathSegment => "importdoorgroups";

        public ReadOnlyObservableCollection<ImportDoorGroupDTO> SelectedDoors => SelectedItems;

        public ReactiveCommand<ImportDoorGroupDTO, Unit> EditDoorCommand { get; }

        public ReactiveCommand<ImportResults<ImportDoorGroupDTO>, Unit> RemoveDoorGroupCommand => RemoveRowCommand;

        protected override Task<ImportResults<ImportDoorGroupDTO>> ImportAsync(ImportDoorGroupDTO row) => _doorGroupProvider.ImportDoorGroupAsync(row);

        protected override void EnsureExternalId(ImportDoorGroupDTO row)
        {
            if (string.IsNullOrWhiteSpace(row.ExternalId))
                row.ExternalId = Guid.NewGuid().ToString();
        }

        protected override ClassMap CreateClassMap(string[] customFieldColumns) => new ImportDoorGroupDTOClassMap(customFieldColumns);
    }
}
