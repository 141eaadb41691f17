using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Imports users (with their credential columns) from a CSV file through the user provider.
    /// </summary>
    public class ImportUsersViewModel : CsvImportViewModel<ImportUserDTO>, IImportUsersViewModel
    {
        private readonly IUserProvider _userProvider;

        public ImportUsersViewModel(IScreen screen, IUserProvider userProvider = null)
            : base(screen, Resources.ResourceManager.GetString("DashboardUsers", TranslationSource.Instance.CurrentCulture))
        {
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            EditUserCommand = ReactiveCommand.Create<ImportUserDTO>(_ => { });
        }

        public override string Title => Resources.ResourceManager.GetString("ImportUsers", TranslationSource.Instance.CurrentCulture);

        public override string UrlPathSegment => "importusers";

        public ReadOnlyObservableCollection<ImportUserDTO> SelectedUsers => SelectedItems;

        public ReactiveCommand<ImportUserDTO, Unit> EditUserCommand { get; }

        public ReactiveCommand<ImportResults<ImportUserDTO>, Unit> RemoveUserCommand => RemoveRowCommand;

        protected override Task<ImportResults<ImportUserDTO>> ImportAsync(ImportUserDTO row) => _userProvider.ImportUserAsync(row);

        protected override void EnsureExternalId(ImportUserDTO row)
        {
            if (string.IsNullOrWhiteSpace(row.ExternalId))
                row.ExternalId = Guid.NewGuid().ToString();
        }
    }
}
