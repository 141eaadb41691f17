/*
 * Serves the application configuration and some maintenance tasks built on it, running each public
 * operation through ExecuteFaultHandledOperation from ManagerBase. Edits are applied to the shared
 * App.Configuration and then written. The shareable-data settings and the digital ID logo id are
 * JSON strings inside that configuration, so they are deserialized again on every read. Log
 * sharing gathers server log files and controller logs from the imported ControllerManager into
 * memory first and then writes a single zip. Custom field edits parse each entity's JSON, apply a
 * change from the caller, and save every touched row together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using System.Linq;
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
    /// The imported members below are set by MEF composition, so an instance built with new has
    /// none of them filled.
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
                // Write and the returned value both use App.Configuration, so the caller's values
                // reach them only through this mapping.
                Sytaro.Core.Utils.SimpleMapper.PropertyMap(configuration, App.Configuration);
                App.Configuration.Write();
                // Listeners are notified only after the values are mapped and written.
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

        #region Shareable data
        [Import]
        private ControllerManager _controllerManager;
        [Import("SytaroConfigurationLoader.ServerLogPath")]
        public string ServerLogPath { get; set; }
        [Import("SytaroConfigurationLoader.ShareableDataPath")]
        public string ShareableDataPath { get; set; }

        public ShareableDataSettings GetShareableDataSettings()
        {
            // A null settings string, or JSON that deserializes to null, yields a new
            // ShareableDataSettings with its default values.
            return ExecuteFaultHandledOperation(() => JsonConvert.DeserializeObject<ShareableDataSettings>(App.Configuration.ShareableDataSettingsJson ?? "") ?? new ShareableDataSettings());
        }

        public ShareableDataSettings UpdateShareableDataSettings(ShareableDataSettings settings)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // The whole settings object replaces the stored JSON, and re-reading it below
                // returns exactly what was persisted.
                App.Configuration.ShareableDataSettingsJson = JsonConvert.SerializeObject(settings);
                App.Configuration.Write();
                return GetShareableDataSettings();
            });
        }

        /// <summary>
        /// The server's controllers, each online when it is connected now.
        /// </summary>
        public List<ShareableDataCatalogItem> GetShareableDataCatalog()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // The connected guids are materialized once, so each Contains below does not query
                // the controller manager again.
                var connected = _controllerManager.GetConnectedControllerGuids().ToList();
                return _controllerManager.GetAllControllers()
                    .Select(x => new ShareableDataCatalogItem { Id = x.ControllerId.ToString(), Name = x.Name, IsOnline = connected.Contains(x.ControllerGuid) })
                    .ToList();
            });
        }

        /// <summary>
        /// Writes what the settings enable into one package in the ShareableDataPath folder: the server's log files
        /// and the logs of the requested controllers (of every controller when none is requested) that they answer
        /// with. The answer's message is the package's name and its entries.
        /// </summary>
        public ShareableDataShareResult ShareShareableDataNow(List<string> requestIds)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var settings = GetShareableDataSettings();
                // These early returns report failure without creating the folder or a package.
                if (!settings.SharingEnabled)
                    return new ShareableDataShareResult { Success = false, Message = "Sharing is disabled." };
                if (!settings.ServerLogsEnabled && !settings.ControllerLogsEnabled)
                    return new ShareableDataShareResult { Success = false, Message = "Neither server nor controller logs are enabled for sharing." };

                // Keys become the entry paths inside the zip, and an indexer assignment replaces a
                // duplicate name instead of throwing.
                var entries = new Dictionary<string, byte[]>();
                var logFolder = Path.GetDirectoryName(ServerLogPath);
                // Only files in ServerLogPath's folder that share its base name and extension
                // match, with anything in between. For example, "Server.log" picks up "Server.log"
                // and "Server-1.log".
                if (settings.ServerLogsEnabled && Directory.Exists(logFolder))
                {
                    // The rolling log files of ServerLogPath (ServerLog20240131.log), read while the server writes them.
                    foreach (var file in Directory.GetFiles(logFolder, Path.GetFileNameWithoutExtension(ServerLogPath) + "*" + Path.GetExtension(ServerLogPath)))
                    {
                        // FileShare.ReadWrite | FileShare.Delete lets this open succeed while
                        // another handle has the file open for writing or deleting.
                        using (var log = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                        using (var bytes = new MemoryStream())
                        {
                            log.CopyTo(bytes);
                            entries["Server/" + Path.GetFileName(file)] = bytes.ToArray();
                        }
                    }
                }
                if (settings.ControllerLogsEnabled)
                {
                    var controllers = _controllerManager.GetAllControllers()
                        .Where(x => requestIds.Count == 0 || requestIds.Contains(x.ControllerId.ToString()));
                    foreach (var controller in controllers)
                    {
                        // A null list of log files counts as none for that controller.
                        foreach (var log in _controllerManager.GetLogFiles(controller.ControllerId) ?? Enumerable.Empty<ControllerLogFile>())
                            entries["Controllers/" + controller.ControllerGuid + "/" + log.FileName] = log.LogFileBytes;
                    }
                }

                // This creates the folder when it is missing and has no effect when it exists.
                Directory.CreateDirectory(ShareableDataPath);
                // The name carries the UTC time to the millisecond.
                var name = "ShareableData-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmssfff") + ".zip";
                // The archive owns the FileStream, so disposing it writes the zip's central
                // directory and closes the file.
                using (var package = new ZipArchive(File.Create(Path.Combine(ShareableDataPath, name)), ZipArchiveMode.Create))
                {
                    foreach (var entry in entries)
                    {
                        // In Create mode only one entry can be open at a time, so each entry
                        // stream is disposed before the next entry is created.
                        using (var stream = package.CreateEntry(entry.Key).Open())
                            stream.Write(entry.Value, 0, entry.Value.Length);
                    }
                }
                // With no entries collected, the package is still written empty and the message
                // ends after the colon.
                return new ShareableDataShareResult { Success = true, Message = name + ": " + string.Join(", ", entries.Keys) };
            });
        }
        #endregion

        #region DIGITAL ID LOGO
        /// <summary>
        /// The logo media named by the saved digital ID settings' HeaderLogoMediaId; null when none is set.
        /// </summary>
        public Media GetDigitalIdLogo()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaId = SavedHeaderLogoMediaId();
                // A media id of 0 means no logo is set, so no media lookup is made.
                return mediaId == 0 ? null : new MediaManager().GetMedia(mediaId);
            });
        }

        /// <summary>
        /// Stores the logo in place of the saved one (as a new media when none is saved) and returns its media id,
        /// which the caller puts into the digital ID settings it saves next.
        /// </summary>
        public int UpdateDigitalIdLogo(Media media)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // Any MediaId the caller set is overwritten. It becomes 0 when no logo is saved,
                // which is the case the summary above treats as a new media.
                media.MediaId = SavedHeaderLogoMediaId();
                return new MediaManager().UpdateMedia(media).MediaId;
            });
        }

        private static int SavedHeaderLogoMediaId()
        {
            // A missing JSON string, a null deserialization or a null HeaderLogoMediaId each give
            // 0.
            return JsonConvert.DeserializeObject<Sytaro.Core.DigitalId.DigitalIdSettings>(App.Configuration.DigitalIdSettingsJson ?? string.Empty)?.HeaderLogoMediaId ?? 0;
        }
        #endregion

        public CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // Both names must be non-blank. Otherwise no entity is loaded.
                if (string.IsNullOrWhiteSpace(request.OldPropertyName) || string.IsNullOrWhiteSpace(request.NewPropertyName))
                    return CustomFieldJsonMutationResult.Fail("A custom field is renamed from a property name to a property name.");
                return UpdateCustomFieldsJson(request.Scope, values =>
                {
                    // JObject.Property looks the name up case-sensitively.
                    var property = values.Property(request.OldPropertyName);
                    // Replace keeps the property at its position in the object, under the new
                    // name.
                    property?.Replace(new JProperty(request.NewPropertyName, property.Value));
                    // Returning false leaves rows without the old property unwritten and
                    // uncounted.
                    return property != null;
                });
            });
        }

        public CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request)
        {
            // JObject.Remove returns true only when the property existed, so only those rows are
            // rewritten and counted.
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
                    // An unrecognized scope fails before any query runs.
                    default: return CustomFieldJsonMutationResult.Fail($"No entity keeps custom field values for the scope {scope}.");
                }
                var updated = 0;
                // Rows with null or empty JSON are skipped. The list is materialized before any
                // entity is changed inside the loop.
                foreach (var entity in entities.Where(x => !string.IsNullOrEmpty(x.CustomFieldsJson)).ToList())
                {
                    // Text that is not a JSON object makes Parse throw before SaveChanges, so none
                    // of the scope's edits are saved.
                    var values = JObject.Parse(entity.CustomFieldsJson);
                    if (update(values))
                    {
                        // Only changed rows are re-serialized in compact form. The others keep
                        // their original text.
                        entity.CustomFieldsJson = values.ToString(Formatting.None);
                        updated++;
                    }
                }
                // SaveChanges runs even when nothing changed.
                context.SaveChanges();
                // For example, if three users have custom fields and two of them have the
                // property, the result is Ok(2).
                return CustomFieldJsonMutationResult.Ok(updated);
            }
        }
    }
}
