/*
 * Hosts the tabbed screen for one operator, with a header whose back text points to the operator
 * list. The same Operator and provider are handed to each tab, so their edits act on one shared
 * object. A new operator gets only the general tab. An existing one also gets organisations and
 * roles tabs, plus a password tab when the current principal holds the operator-management claim.
 * The general tab is selected at start.
 */
using System;
using System.Windows;
using System.Text;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.Security;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditOperatorViewModel : ReactiveObject, IEditOperatorViewModel, IContainsHeader
    {
        private IOperatorProvider _operatorProvider;
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        public EditOperatorViewModel(IScreen screen, Operator o, IOperatorProvider operatorProvider = null)
        {
            // for header...
            Header = new HeaderViewModel(screen);
            Header.BackText = Core.Properties.Resources.ResourceManager.GetString("Operators", TranslationSource.Instance.CurrentCulture);


            // Resolved once and passed to every tab so they all use the same provider.
            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();

            HostScreen = screen;
            Operator = o;

            TabItems = new CustomObservableCollection<TabReactiveObject>();
            // The general tab is added first for both new and existing operators, so TabItems[0]
            // is always this tab.
            var generalVM = new EditOperatorGeneralViewModel(screen, Operator, _operatorProvider);
            TabItems.Add(generalVM);

            // The claim is read once here and decides only whether the password tab is created.
            bool hasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(Security.SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);


            // New operators stop at the general tab. The other tabs appear once ProcessSave
            // navigates here again with IsNew cleared.
            if (!Operator.IsNew)
            {
                var organizationsVM = new EditOperatorOrganizationsViewModel(screen, Operator, _operatorProvider);
                TabItems.Add(organizationsVM);

                var rolesVM = new EditOperatorRolesViewModel(screen, Operator, _operatorProvider);
                TabItems.Add(rolesVM);

                if (hasManagementPermissions)
                {
                    var passwordVM = new EditOperatorPasswordViewModel(screen, Operator, _operatorProvider);
                    TabItems.Add(passwordVM);
                }
            }

            // Safe to index because the general tab was added unconditionally above.
            SelectedItem = TabItems[0];
        }

        public string Title => Core.Properties.Resources.ResourceManager.GetString("OperatorEdit", TranslationSource.Instance.CurrentCulture);

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReactiveCommand<System.Reactive.Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        #region IRoutableViewModel Implementation

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                return @"editoperator";
            }
        }

        #endregion

        public Operator Operator { get; private set; }

        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }
    }
}
