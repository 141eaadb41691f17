using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Security;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Permissions;
using System.ServiceModel;

namespace Sytaro.Business.Services.WCF
{
    [Export(typeof(IAccessProfileService))]
    [ServiceBehavior(
      InstanceContextMode = InstanceContextMode.PerCall,
      ConcurrencyMode = ConcurrencyMode.Multiple,
      ReleaseServiceInstanceOnTransactionComplete = false,
#if DEBUG
      IncludeExceptionDetailInFaults = true)]
#else
      IncludeExceptionDetailInFaults = false)]
#endif

    public class AccessProfileService : IAccessProfileService
    {
        #region Properties

        [Import]
        AccessProfileManager _accessProfileManager = new AccessProfileManager();

        #endregion

        #region CTORS
        public AccessProfileService()
        {
            if (_accessProfileManager == null)
            {
                _accessProfileManager = new AccessProfileManager();
            }
        }

        #endregion

        #region IACCESSPROFILESERVICE

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "read")]
        public IEnumerable<AccessProfile> GetAccessProfiles()
        {
            return _accessProfileManager.GetAccessProfiles();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "read")]
        public IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges()
        {
            return _accessProfileManager.GetAccessProfilesWithPrivileges();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "delete")]
        public void RemoveAccessProfile(int accessProfileId)
        {
            _accessProfileManager.RemoveAccessProfile(accessProfileId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "delete")]
        public void RemoveDoorGroupPrivilege(int privilegeId)
        {
            _accessProfileManager.RemoveDoorGroupPrivilege(privilegeId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "delete")]
        public void RemoveDoorPrivilege(int privilegeId)
        {
            _accessProfileManager.RemoveDoorPrivilege(privilegeId);
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        public AccessProfile SaveAccessProfile(AccessProfile accessProfile)
        {
            return _accessProfileManager.SaveAccessProfile(accessProfile);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "update")]
        public IPrivilegeItem SavePrivilege(IPrivilegeItem privilege)
        {
            return _accessProfileManager.SavePrivilege(privilege);
        }

        #endregion

    }
}
