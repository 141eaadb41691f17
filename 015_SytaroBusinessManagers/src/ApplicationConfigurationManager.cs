using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Core.Localization;
using Sytaro.Core.Utils;
using Sytaro.Data.Contexts;
using Sytaro.Repositories;
using Sytaro.Security;
using Sytaro.Security.Identity;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported through MEF as the configuration service; the imported SystemId is set by the
    /// container, not by callers.
    /// </summary>
    [Export(typeof(IApplicationConfigurationService))]
    public class ApplicationConfigurationManager : ManagerBase, IApplicationConfigurationService
    {
        
        public SytaroConfiguration GetApplicationConfiguration()
        {
			return ExecuteFaultHandledOperation(()=> App.Configuration);
        }

        public SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // Copies the incoming values onto the shared App.Configuration instance, so the
                // write and the reply below both use that instance rather than the argument.
                Sytaro.Core.Utils.SimpleMapper.PropertyMap(configuration, App.Configuration);
                App.Configuration.Write();
                // Listeners are told only after Write has persisted the new values.
                ApplicationConfigurationEventManager.Instance.ApplicationConfigurationUpdatedAsync();
                return App.Configuration;
            });
        }

        #region IMPORTS
        [Import("SytaroConfigurationLoader.SystemId")]
        public Guid SystemId { get; set; }
        
        public Guid GetSystemId()
        {
            return SystemId;
        }
        #endregion

        public CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                if (string.IsNullOrWhiteSpace(request.OldPropertyName) || string.IsNullOrWhiteSpace(request.NewPropertyName))
                    return CustomFieldJsonMutationResult.Fail("A custom field is renamed from a property name to a property name.");
                return UpdateCustomFieldsJson(request.Scope, values =>
                {
                    var property = values.Property(request.OldPropertyName);
                    property?.Replace(new JProperty(request.NewPropertyName, property.Value));
                    return property != null;
                });
            });
        }

        public CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request)
        {
            return ExecuteFaultHandledOperation(() => string.IsNullOrWhiteSpace(request.PropertyName)
                ? CustomFieldJsonMutationResult.Fail("A custom field is removed by its property name.")
                : UpdateCustomFieldsJson(request.Scope, values => values.Remove(request.PropertyName)));
        }

        /// <summary>
        /// Changes the stored custom field values of every entity of the scope, removed ones
        /// included, in one transaction (one SaveChanges); the result counts the rows changed.
        /// </summary>
        private static CustomFieldJsonMutationResult UpdateCustomFieldsJson(CustomFieldJsonEntityScope scope, Func<JObject, bool> update)
        {
            using (var context = new CommonModelContext())
            {
                IEnumerable<ICustomFieldsEntity> entities;
                switch (scope)
                {
                    case CustomFieldJsonEntityScope.Organization: entities = context.Organizations; break;
                    case CustomFieldJsonEntityScope.User: entities = context.Users; break;
                    case CustomFieldJsonEntityScope.Credential: entities = context.Credentials; break;
                    case CustomFieldJsonEntityScope.Door: entities = context.Doors; break;
                    case CustomFieldJsonEntityScope.DoorGroup: entities = context.DoorGroups; break;
                    case CustomFieldJsonEntityScope.UserGroup: entities = context.UserGroups; break;
                    default: return CustomFieldJsonMutationResult.Fail($"No entity keeps custom field values for the scope {scope}.");
                }
                var updated = 0;
                foreach (var entity in entities.Where(x => !string.IsNullOrEmpty(x.CustomFieldsJson)).ToList())
                {
                    var values = JObject.Parse(entity.CustomFieldsJson);
                    if (update(values))
                    {
                        entity.CustomFieldsJson = values.ToString(Formatting.None);
                        updated++;
                    }
                }
                context.SaveChanges();
                return CustomFieldJsonMutationResult.Ok(updated);
            }
        }
    }
}
