using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using LinqKit;
using LinqKit.Core;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Helpers;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Users (card holders): lists and filters, changes, removal, portraits, the CSV import and
    /// export and the Active Directory import. Lists are limited to the organisations the
    /// operator's users claim names; a user found by id or external id is returned as stored, or
    /// null.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UserManager : ManagerBase
    {
        private const string UsersReadClaim = "http://sytaro.com/module/users/read";

        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        [Import] private IOrganizationService _organizationManager;

        public UserManager()
        {
        }

        public UserManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        #region Read

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public User GetUser(int userId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                return repository.Get(userId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public User GetUserByExternalId(string externalId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                return repository.GetUserByExternalId(externalId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public User[] GetAllUsers()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                // The Web API's client (scope scope_api_full) reads every organisation, as in
                // AccessProfileManager.
                var apiClient = ClaimsPrincipal.Current?.Claims.Any(x => x.Value == "scope_api_full") == true;
                var users = repository.GetEntitiesFiltered(apiClient ? null : GetReadableOrganizationGuids().ToArray()).ToArray();
                SetOrganizationNames(users);
                return users;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                return repository.GetAsKeyValuePair();
            });
        }

        /// <summary>
        /// The users of the given organisations (and those shared with child organisations) whose
        /// first, last, middle or user name or e-mail contains anySearch, ordered by name, paged,
        /// each turned into a T.
        /// </summary>
        public IList<T> GetAllUsersSearchTransform<T>(Func<User, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                using (CommonModelContext context = new CommonModelContext())
                {
                    IQueryable<User> query = repository.GetAsQueryable(context)
                        .Where(x => (includeDeleted || x.DeleteFlag == false)
                            && (x.ShareWithChildrenOrgs == true || orgGuids.Contains(x.OrganizationGuid))
                            && (string.IsNullOrEmpty(anySearch) ? true :
                                x.FirstName.Contains(anySearch) || x.LastName.Contains(anySearch) || x.MiddleName.Contains(anySearch)
                                || x.UserName.Contains(anySearch) || x.Email.Contains(anySearch)))
                        .OrderBy(x => x.LastName + " " + x.FirstName + " " + x.UserId);

                    if (skip > 0)
                        query = query.Skip(skip);

                    if (take > 0)
                        query = query.Take(take);

                    return query.ToList().Select(transform).ToList();
                }
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var users = QueryUsersUsingFilters(filterGroup, query => query.ToList());
                SetOrganizationNames(users);
                return users;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
                QueryUsersUsingFilters(filterGroup, query => query.Select(x => x.UserId).ToList()));
        }

        /// <summary>
        /// How many users share each e-mail address (addresses compared as stored, blank ones left
        /// out), so duplicates can be found.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IDictionary<string, int> GetUserCountGroupedByEmailAddress(bool showDeleted = false)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                using (CommonModelContext context = new CommonModelContext())
                {
                    return repository.GetAsQueryable(context)
                        .Where(x => (showDeleted || x.DeleteFlag == false) && x.Email != null && x.Email != "")
                        .GroupBy(x => x.Email)
                        .Select(x => new { Email = x.Key, Count = x.Count() })
                        .ToDictionary(x => x.Email, x => x.Count);
                }
            });
        }

        #endregion

        #region Update and remove

        /// <summary>
        /// Adds the user when its UserId is 0, else saves it. A missing external id is made up; one
        /// that another user has already gets a random suffix.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "update")]
        public User UpdateUser(User user)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();

                if (String.IsNullOrWhiteSpace(user.ExternalId))
                {
                    user.ExternalId = Guid.NewGuid().ToString();
                }

                var existingUser = repository.GetUserByExternalId(user.ExternalId);
                if (existingUser != null && existingUser.UserId != user.UserId)
                {
                    user.ExternalId = user.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                // The credentials and the organisation travel with a user read from the service;
                // they are saved on their own.
                user.AssignedCredentials = null;
                user.Organization = null;
                // A user without an organisation (as the Web API sends them) goes to the master
                // organisation, as a door or a time schedule does.
                if (user.OrganizationGuid == Guid.Empty)
                {
                    var org = _organizationManager.GetMasterOrganization();
                    user.OrganizationId = org.OrganizationId;
                    user.OrganizationGuid = org.OrganizationGuid;
                }

                User result;
                if (user.UserId == 0)
                {
                    ClaimPermission.CheckAccess("users", "create", user.OrganizationGuid);
                    result = repository.Add(user);
                }
                else
                {
                    ClaimPermission.CheckAccess("users", "update", user.OrganizationGuid);
                    result = repository.Update(user);
                }

                this.Log(new LogEntry(LoggingEventType.Debug, $"Updated user {result.UserId}"));
                return result;
            });
        }

        /// <summary>
        /// Marks the user removed; its credentials are removed with it, so they open nothing.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "delete")]
        public void RemoveUser(int userId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                var user = repository.Get(userId);
                if (user == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("users", "delete", user.OrganizationGuid);
                RemoveUserCredentials(userId);
                repository.Remove(userId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "delete")]
        public void RemoveUsers(IEnumerable<int> userIds)
        {
            ExecuteFaultHandledOperation(() =>
            {
                foreach (var userId in userIds)
                {
                    RemoveUser(userId);
                }
            });
        }

        /// <summary>
        /// Deletes the user for good, after removing its credentials.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "delete")]
        public void DeleteUser(int userId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                var user = repository.Get(userId);
                if (user == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("users", "delete", user.OrganizationGuid);
                RemoveUserCredentials(userId);
                repository.Delete(userId);
            });
        }

        #endregion

        #region Portraits

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public Media GetUserPortrait(int userId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var user = _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get(userId);
                if (user?.PortraitId == null)
                {
                    return null;
                }
                return _dataRepositoryFactory.GetRepository<IMediaRepository>().Get(user.PortraitId.Value);
            });
        }

        /// <summary>
        /// The portrait scaled to the given width and height; with one of them 0 the other sets the
        /// scale, with both 0 the portrait is returned as stored. It is never enlarged.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public Media GetUserPortraitResized(int userId, int width = 0, int height = 0)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var portrait = GetUserPortrait(userId);
                if (portrait?.Content == null || (width <= 0 && height <= 0))
                {
                    return portrait;
                }

                using (var input = new MemoryStream(portrait.Content))
                using (var image = Image.FromStream(input))
                {
                    double scale = Math.Min(
                        width > 0 ? (double)width / image.Width : double.MaxValue,
                        height > 0 ? (double)height / image.Height : double.MaxValue);
                    if (scale >= 1)
                    {
                        return portrait;
                    }

                    var newWidth = Math.Max(1, (int)Math.Round(image.Width * scale));
                    var newHeight = Math.Max(1, (int)Math.Round(image.Height * scale));
                    using (var resized = new Bitmap(newWidth, newHeight))
                    using (var output = new MemoryStream())
                    {
                        using (var graphics = Graphics.FromImage(resized))
                        {
                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(image, 0, 0, newWidth, newHeight);
                        }
                        resized.Save(output, portrait.FileType == FileType.PNG ? ImageFormat.Png : ImageFormat.Jpeg);

                        return new Media
                        {
                            MediaId = portrait.MediaId,
                            MediaType = portrait.MediaType,
                            FileType = portrait.FileType == FileType.PNG ? FileType.PNG : FileType.JPG,
                            Content = output.ToArray(),
                            CreatedDateTime = portrait.CreatedDateTime,
                            ModifiedDateTime = portrait.ModifiedDateTime
                        };
                    }
                }
            });
        }

        /// <summary>
        /// Stores the image as the user's portrait, in place of any earlier one.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "update")]
        public User UpdatePortraitForUser(User user, Media media)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaRepository = _dataRepositoryFactory.GetRepository<IMediaRepository>();
                var storedUser = _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get(user.UserId) ?? user;

                media.MediaType = MediaType.IMAGE;
                Media portrait;
                if (storedUser.PortraitId.HasValue)
                {
                    media.MediaId = storedUser.PortraitId.Value;
                    portrait = mediaRepository.Update(media);
                }
                else
                {
                    media.MediaId = 0;
                    portrait = mediaRepository.Add(media);
                }

                storedUser.PortraitId = portrait.MediaId;
                storedUser.Portrait = null;
                return UpdateUser(storedUser);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "update")]
        public User DeletePortraitFromUser(User user)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var storedUser = _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get(user.UserId) ?? user;
                var portraitId = storedUser.PortraitId;

                storedUser.PortraitId = null;
                storedUser.Portrait = null;
                var result = UpdateUser(storedUser);

                if (portraitId.HasValue)
                {
                    _dataRepositoryFactory.GetRepository<IMediaRepository>().Delete(portraitId.Value);
                }
                return result;
            });
        }

        #endregion

        #region Import and export

        /// <summary>
        /// One row of a user import: the user (found by external id), its credential (found by the
        /// credential's external id) and the access profiles named in AccessProfileList (separated
        /// by '|', "\|" for a '|' in a name). An existing user is changed only with ForceUpdate;
        /// RemoveUser removes it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "create")]
        public ImportResults<ImportUserDTO> ImportUser(ImportUserDTO importUser)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                if (String.IsNullOrWhiteSpace(importUser.ExternalId))
                {
                    return new ImportResults<ImportUserDTO>(importUser, ImportStatus.MissingExternalId);
                }

                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                var existingUser = repository.GetUserByExternalId(importUser.ExternalId);

                if (importUser.RemoveUser)
                {
                    if (existingUser == null)
                    {
                        return new ImportResults<ImportUserDTO>(importUser, ImportStatus.Skipped);
                    }
                    RemoveUser(existingUser.UserId);
                    return new ImportResults<ImportUserDTO>(importUser, ImportStatus.Updated);
                }

                if (existingUser != null && !importUser.ForceUpdate)
                {
                    return new ImportResults<ImportUserDTO>(importUser, ImportStatus.Skipped);
                }

                var user = existingUser ?? new User();
                user.ExternalId = importUser.ExternalId;
                user.FirstName = importUser.FirstName;
                user.LastName = importUser.LastName;
                user.MiddleName = importUser.MiddleName;
                user.UserName = importUser.UserName;
                user.Email = importUser.Email;
                user.KeyPadCode = importUser.PinCode;
                user.ExtendedOpening = importUser.ExtendedOpening;
                user.Notes = importUser.Notes;
                user.ShareWithChildrenOrgs = importUser.ShareWithChildrenOrgs;
                user.OrganizationGuid = importUser.OrganizationGuid != Guid.Empty
                    ? importUser.OrganizationGuid
                    : (existingUser?.OrganizationGuid ?? _organizationManager.GetMasterOrganization().OrganizationGuid);

                var savedUser = UpdateUser(user);

                if (!String.IsNullOrWhiteSpace(importUser.CredentialExternalId) || !String.IsNullOrWhiteSpace(importUser.CredentialName))
                {
                    ImportCredential(importUser, savedUser);
                }

                return new ImportResults<ImportUserDTO>(importUser, existingUser == null ? ImportStatus.Imported : ImportStatus.Updated);
            });
        }

        /// <summary>
        /// One row per credential of each readable user (a user without credentials gives one row
        /// of its own), in the columns of the import.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<ExportUserDTO> GetUsersForExport()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var users = _removableDataRepositoryFactory.GetRepository<IUserRepository>().GetEntitiesFiltered(GetReadableOrganizationGuids().ToArray());
                var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var exportUsers = new List<ExportUserDTO>();

                foreach (var user in users)
                {
                    var credentials = credentialRepository.GetUserCredentials(user.UserId).Where(x => !x.DeleteFlag).ToList();
                    if (credentials.Count == 0)
                    {
                        exportUsers.Add(CreateExportUser(user));
                        continue;
                    }

                    foreach (var credential in credentials)
                    {
                        var exportUser = CreateExportUser(user);
                        exportUser.CredentialId = credential.CredentialId;
                        exportUser.CredentialName = credential.Name;
                        exportUser.CredentialExternalId = credential.ExternalId;
                        exportUser.CredentialActivationDateTime = credential.ActivationDate;
                        exportUser.CredentialExpirationDateTime = credential.ExpirationDate;
                        exportUser.EnableMobileCredential = credential.EnableMobileCredential;
                        exportUser.CredentialPrintedNumber = credential.StampedId;
                        exportUser.CredentialStatus = credential.CredentialStatus;
                        exportUser.BlockListCredential = credential.Blacklist;
                        exportUser.AccessProfileList = String.Join("|", credentialRepository.GetAssignedAccessProfiles(credential.CredentialId)
                            .Select(x => x.Name.Replace("|", "\\|")));
                        exportUsers.Add(exportUser);
                    }
                }
                return exportUsers;
            });
        }

        /// <summary>
        /// A user of the directory, found by its external id (the directory's id for it): added when
        /// new, else its names, e-mail and blocked state are brought up to date.
        /// </summary>
        public ImportResults<User> ActiveDirectoryImportUser(User user)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserRepository>();
                var existingUser = repository.GetUserByExternalId(user.ExternalId);

                if (existingUser == null)
                {
                    if (user.OrganizationGuid == Guid.Empty)
                    {
                        user.OrganizationGuid = _organizationManager.GetMasterOrganization().OrganizationGuid;
                    }
                    return new ImportResults<User>(UpdateUser(user), ImportStatus.Imported);
                }

                if (existingUser.UserName == user.UserName
                    && existingUser.FirstName == user.FirstName
                    && existingUser.MiddleName == user.MiddleName
                    && existingUser.LastName == user.LastName
                    && existingUser.Email == user.Email
                    && existingUser.Blocked == user.Blocked)
                {
                    return new ImportResults<User>(existingUser, ImportStatus.Skipped);
                }

                existingUser.UserName = user.UserName;
                existingUser.FirstName = user.FirstName;
                existingUser.MiddleName = user.MiddleName;
                existingUser.LastName = user.LastName;
                existingUser.Email = user.Email;
                existingUser.Blocked = user.Blocked;
                return new ImportResults<User>(UpdateUser(existingUser), ImportStatus.Updated);
            });
        }

        #endregion

        #region Private methods

        private List<Guid> GetReadableOrganizationGuids()
        {
            IEnumerable<Claim> claims = ClaimsPrincipal.Current?.Claims ?? Enumerable.Empty<Claim>();
            Claim orgClaim = claims.Where(x => x.Type == UsersReadClaim).FirstOrDefault();
            return ClaimHelper.GetOrganizationGuids(orgClaim);
        }

        private void SetOrganizationNames(IEnumerable<User> users)
        {
            Dictionary<Guid, string> orgNames = _organizationManager.GetOrgNameCache();
            foreach (var user in users)
            {
                if (orgNames.TryGetValue(user.OrganizationGuid, out var name))
                    user.OrganizationName = name;
            }
        }

        private List<TResult> QueryUsersUsingFilters<TResult>(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup, Func<IQueryable<User>, List<TResult>> select)
        {
            var orgGuids = GetReadableOrganizationGuids();
            var where = UserPropertyHelper.ParseFilter<User>(filterGroup);
            using (var context = new CommonModelContext())
            {
                var query = context.Users
                    .AsExpandable()
                    .Where(x => x.DeleteFlag == false && (x.ShareWithChildrenOrgs || orgGuids.Contains(x.OrganizationGuid)))
                    .Where(where);
                return select(query);
            }
        }

        private void RemoveUserCredentials(int userId)
        {
            var credentialService = new CredentialManager();
            var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            foreach (var credential in credentialRepository.GetUserCredentials(userId).Where(x => !x.DeleteFlag))
            {
                credentialService.RemoveCredential(credential.CredentialId);
            }
        }

        private void ImportCredential(ImportUserDTO importUser, User user)
        {
            var credentialManager = new CredentialManager();
            var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            Credential credential = null;
            if (!String.IsNullOrWhiteSpace(importUser.CredentialExternalId))
            {
                credential = credentialRepository.GetCredentialByExternalId(importUser.CredentialExternalId);
            }
            if (credential != null && credential.UserId != user.UserId)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"User Import - credential {importUser.CredentialExternalId} belongs to another user; it is left as it is."));
                return;
            }

            credential = credential ?? new Credential { UserId = user.UserId };
            credential.ExternalId = importUser.CredentialExternalId;
            credential.Name = String.IsNullOrWhiteSpace(importUser.CredentialName) ? credential.Name ?? user.UserName : importUser.CredentialName;
            credential.ActivationDate = importUser.CredentialActivationDateTime;
            credential.ExpirationDate = importUser.CredentialExpirationDateTime;
            credential.EnableMobileCredential = importUser.EnableMobileCredential;
            credential.StampedId = importUser.CredentialPrintedNumber;
            credential.CredentialStatus = importUser.CredentialStatus;
            credential.Blacklist = importUser.BlockListCredential;
            var savedCredential = credentialManager.UpdateCredential(credential);

            if (String.IsNullOrWhiteSpace(importUser.AccessProfileList))
            {
                return;
            }

            var assigned = credentialManager.GetAssignedAccessProfiles(savedCredential.CredentialId).ToList();
            var names = importUser.AccessProfileList.Replace("\\|", "&ESCAPEDPIPE;").Split('|')
                .Select(x => x.Replace("&ESCAPEDPIPE;", "|"))
                .ToList();
            var accessProfiles = new AccessProfileManager().GetAccessProfiles().ToList();

            if (importUser.ReplaceAccessProfiles)
            {
                foreach (var accessProfile in assigned.Where(x => !names.Contains(x.Name)))
                {
                    credentialManager.RemoveAccessProfile(savedCredential.CredentialId, accessProfile.AccessProfileId);
                }
            }

            foreach (var name in names)
            {
                var accessProfile = accessProfiles.FirstOrDefault(x => x.Name == name);
                if (accessProfile == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"User Import - access profile {name} not found."));
                }
                else if (!assigned.Any(x => x.AccessProfileId == accessProfile.AccessProfileId))
                {
                    credentialManager.AssignAccessProfile(savedCredential.CredentialId, accessProfile.AccessProfileId);
                }
            }
        }

        private static ExportUserDTO CreateExportUser(User user)
        {
            return new ExportUserDTO
            {
                ExternalId = user.ExternalId,
                UserId = user.UserId,
                FirstName = user.FirstName,
                LastName = user.LastName,
                MiddleName = user.MiddleName,
                UserName = user.UserName,
                Email = user.Email,
                PinCode = user.KeyPadCode,
                ExtendedOpening = user.ExtendedOpening,
                Notes = user.Notes,
                OrganizationGuid = user.OrganizationGuid,
                ShareWithChildrenOrgs = user.ShareWithChildrenOrgs
            };
        }

        #endregion
    }
}
