/*
 * Builds the tabbed editor for one operator role. A general tab is always present, and a
 * privileges tab is added once the role has a non-zero id; every tab shares one role provider and
 * the same role instance. The header offers a localized back link to the operators list, and the
 * general tab is selected when the editor opens.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Reactive;
    using ReactiveUI;
    using Splat;
    using Sytaro.Core;
    using Sytaro.Core.Common;
    using Sytaro.Core.Localization;
    using Sytaro.Core.Properties;
    using Sytaro.Core.UI;
    using Sytaro.Client.Entities;
    using Sytaro.LandeLin.Providers;

    public class EditOperatorRoleViewModel : ReactiveObject, IEditOperatorRoleViewModel
    {
        private IOperatorRoleProvider _operatorRoleProvider;
        private HeaderViewModel _header;

        /// <summary>
        /// Looked up on every read, so unlike a value cached at construction it follows whatever
        /// culture is current at that moment.
        /// </summary>
        public string Title => Resources.ResourceManager.GetString("OperatorRoleEdit", TranslationSource.Instance.CurrentCulture);

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public OperatorRole OperatorRole { get; private set; }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        private CustomObservableCollection<TabReactiveObject> _tabItems;
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        private TabReactiveObject _selectedItem;
        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        public EditOperatorRoleViewModel(
            IScreen screen,
            OperatorRole o,
            IOperatorRoleProvider operatorProvider = null)
        {
            Header = new HeaderViewModel(screen);
            Header.BackText = Resources.ResourceManager.GetString("Operators", TranslationSource.Instance.CurrentCulture);

            // When no provider is passed, the Splat-registered IOperatorRoleProvider is used, and
            // that one instance is shared with every tab created below.
            _operatorRoleProvider = operatorProvider ?? Splat.Locator.Current.GetService<IOperatorRoleProvider>();

            HostScreen = screen;
            OperatorRole = o;
            TabItems = new CustomObservableCollection<TabReactiveObject>();
            var roleGeneral = new EditOperatorRoleGeneralViewModel(screen, OperatorRole, _operatorRoleProvider);
            TabItems.Add(roleGeneral);

            // An id of 0 gives a single general tab; any other id, for example 7, adds privileges
            // as the second tab. The role must be non-null here, since its id is read.
            if (OperatorRole.OperatorRoleId != 0)
            {
                var rolePrivileges = new EditOperatorRolePrivilegesViewModel(screen, OperatorRole, _operatorRoleProvider);
                TabItems.Add(rolePrivileges);
            }

            // Index 0 always exists because the general tab is added unconditionally, so the
            // editor always opens on it.
            SelectedItem = TabItems[0];
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get => @"editoperator";
        }
    }
}
