/*
 * Backs the General tab of the operator role editor. It holds one OperatorRole and builds the tab
 * title and breadcrumbs from whether that role has an id. It exposes a single save command through
 * the header commands. Saving goes through the role provider, and the returned saved object
 * replaces the held role. When the result reports a newly created role, this view is swapped on
 * the router for a full EditOperatorRoleViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.Providers;
using Sytaro.Core.UI;
using Sytaro.Core.Properties;
using Sytaro.Core.Localization;
using Sytaro.Security;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Identity;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditOperatorRoleGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditOperatorRoleGeneralViewModel
    {
        #region Members
        private IOperatorRoleProvider _operatorRoleProvider;
        
        #endregion

        #region Properties
        OperatorRole _operatorRole;
        public OperatorRole OperatorRole
        {
            get
            {
                return _operatorRole;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _operatorRole, value);
            }
        }

        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        /// <summary>
        /// Starts false and is set only in the constructor, so the save command's enabled state is
        /// fixed once the view model is built.
        /// </summary>
        private bool _hasManagementPermissions = false;

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }
        #endregion

        public EditOperatorRoleGeneralViewModel(IScreen screen, OperatorRole o, IOperatorRoleProvider operatorRoleProvider = null)
        {
            // The claim is read once from the current principal; later claim changes do not
            // re-enable or disable saving.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);
            var canOperatorRoleSave = this.WhenAnyValue(x => x.HasManagementPermissions);

            HostScreen = screen;
            
            // An explicitly passed provider wins; otherwise the provider registered in the Splat
            // locator is used.
            _operatorRoleProvider = operatorRoleProvider ?? Locator.Current.GetService<IOperatorRoleProvider>();

            OperatorRole = o;

            _title = Resources.ResourceManager.GetString("General", TranslationSource.Instance.CurrentCulture);

            //Breadcrumbs Here
            string parentTitle = "";
            // A null role or an id of 0 counts as new: the title becomes "New" and the parent
            // breadcrumb the new-role text, giving for example ["OperatorRoleNew text", "New"]
            // instead of [role name, "General"].
            if (OperatorRole != null && OperatorRole.OperatorRoleId != 0)
            {
                parentTitle = OperatorRole.Name;
            }
            else
            {
                _title = Resources.ResourceManager.GetString("New", TranslationSource.Instance.CurrentCulture);
                parentTitle = Resources.ResourceManager.GetString("OperatorRoleNew", TranslationSource.Instance.CurrentCulture);
            }
            Breadcrumbs = new System.Collections.Generic.List<string> { parentTitle, _title };

            //Toolbar Items Here
            SaveCommand = ReactiveCommand.CreateFromTask(_ => _operatorRoleProvider.SaveOperatorRoleAsync(OperatorRole), canOperatorRoleSave);
            SaveCommand.Subscribe(result => {
                if (result.SavedObject != null)
                {
                    // The "as" cast leaves OperatorRole null if the saved object is not an
                    // OperatorRole.
                    OperatorRole = result.SavedObject as OperatorRole;
                    if (result.IsNew)
                    {
                        _operatorRole.IsNew = false;
                        // The last stack entry is removed before navigating, so going back does
                        // not return to the unsaved new-role form.
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        var opRoleViewModel = HostScreen.Router.Navigate.Execute(new EditOperatorRoleViewModel(HostScreen, _operatorRole, _operatorRoleProvider));  
                    }
                }
            });
            // Without this subscription a failed save would surface as an unhandled error on the
            // command; here it is only logged.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error Saving Operator Role", ex);
            });

            // The button label follows IsNew, while the breadcrumbs follow the id, so the two can
            // disagree for a role with an id that is still marked new.
            if (OperatorRole == null || OperatorRole.IsNew)
            {
                HeaderCommands = new List<CommandWrapper>
                {
                    new CommandWrapper{ Content = Resources.ResourceManager.GetString("OperatorRoleCreate", TranslationSource.Instance.CurrentCulture), Command = SaveCommand },
                };
            }
            else
                HeaderCommands = new List<CommandWrapper>
                {
                    new CommandWrapper{ Content = Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand },
                };
        }

        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment
        {
            // Fixed route segment that ReactiveUI uses to identify this view in the navigation
            // stack.
            get { return "editoperatorrolegeneral"; }
        }
    }
}
