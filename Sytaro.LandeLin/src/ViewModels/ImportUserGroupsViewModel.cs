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

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Imports user groups from a CSV file through the user group provider.
    /// </summary>
    public class ImportUserGroupsViewModel : CsvImportViewModel<ImportUserGroupDTO>, IImportUserGroupsViewModel
    {
        private readonly IUserGroupProvider _userGroupProvider;

        public ImportUserGroupsViewModel(IScreen screen, IUserGroupProvider userGroupProvider = null)
            : base(screen, Resources.ResourceManager.GetString("DashboardUserGroups", TranslationSource.Instance.CurrentCulture))
        {
            _userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
            EditUserGroupCommand = ReactiveCommand.Create<ImportUserGroupDTO>(_ => { });
        }

        public override string Title => Resources.ResourceManager.GetString("ImportUserGroups", TranslationSource.Instance.CurrentCulture);

        public override string UrlPathSegment => "importusergroups";

        public ReadOnlyObservableCollection<ImportUserGroupDTO> SelectedUserGroups => SelectedItems;

        public ReactiveCommand<ImportUserGroupDTO, Unit> EditUserGroupCommand { get; }

        public ReactiveCommand<ImportResults<ImportUserGroupDTO>, Unit> RemoveUserGroupCommand => RemoveRowCommand;

        protected override Task<ImportResults<ImportUserGroupDTO>> ImportAsync(ImportUserGroupDTO row) => _userGroupProvider.ImportUserGroupAsync(row);

        protected override void EnsureExternalId(ImportUserGroupDTO row)
        {
            if (string.IsNullOrWhiteSpace(row.ExternalId))
                row.ExternalId = Guid.NewGuid().ToString();
        }

        protected override ClassMap CreateClassMap(string[] customFieldColumns) => new ImportUserGroupDTOClassMap(customFieldColumns);
    }
}
