/*
 * Wraps remote credential, privilege, door-access and card service calls and keeps a local, keyed
 * cache of credential summaries for the UI. Each synchronous method creates a service client from
 * the factory and passes a callback to WithClient. The callback stores the call's result in a
 * local variable, which the method then returns. Most async variants just run the synchronous
 * method on the thread pool with Task.Run. The cache is loaded by RefreshAsync, exposed read-only
 * through All, and re-pushed by SetFilterResults and ClearFilterResults so subscribers see changed
 * flags. Saved advanced filters are kept as one list under a single Akavache UserAccount key and
 * replaced by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using DynamicData;
using DynamicData.Alias;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;

using Splat;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Instances own the source cache and its observable view, so they should be disposed when no
    /// longer needed.
    /// </summary>
    public class CredentialProvider : BaseProvider, ICredentialProvider, IDynamicDataProvider<CredentialDTO>, IDisposable
    {
        /// <summary>
        /// Set once in the constructor and used to create a fresh client for every remote call.
        /// </summary>
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Keyed by CredentialId, so AddOrUpdate with an id already present replaces that entry
        /// instead of adding a second one.
        /// </summary>
        private readonly ISourceCache<CredentialDTO, int> _source;
        /// <summary>
        /// Read-only view of _source that consumers subscribe to through All; writes go only
        /// through _source.
        /// </summary>
        private readonly IObservableCache<CredentialDTO, int> _all;
        /// <summary>
        /// Bundles _all and _source so Dispose releases both together.
        /// </summary>
        private readonly IDisposable _cleanup;

        /// <summary>
        /// A null factory falls back to Splat's Locator, so an IServiceFactory must already be
        /// registered when the constructor is called without one.
        /// </summary>
        public CredentialProvider(IServiceFactory serviceFactory = null)
            : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            // The key selector means two DTOs with CredentialId 7 collapse into one entry, and the
            // later one wins.
            _source = new SourceCache<CredentialDTO, int>(c => c.CredentialId);
            _all = _source.AsObservableCache();
            _cleanup = new CompositeDisposable(_all, _source);
        }

        /// <summary>
        /// The blocking service call runs on the thread pool, and any exception from GetCredential
        /// faults the returned task instead of being thrown here.
        /// </summary>
        public Task<Credential> GetCredentialAsync(int credentialId)
        {
            return Task.Run(() => GetCredential(credentialId));
        }

        public Credential GetCredential(int credentialId)
        {
            // Stays null unless the callback assigns it, so callers must handle a null result.
            Credential credential = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                credential = client.GetCredential(credentialId);
            });

            return credential;
        }

        /// <summary>
        /// Unlike GetCredential, the graph lookup has no public synchronous counterpart and runs
        /// its client call inline in the task.
        /// </summary>
        public Task<Credential> GetCredentialGraphAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                Credential credential = null;

                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    credential = client.GetCredentialGraph(credentialId);
                });

                return credential;
            });

        }

        public Task<Credential> GetCredentialByCryptoCredentialIdAsync(byte[] cryptoCredentialId)
        {
            return Task.Run(() => GetCredentialByCryptoCredentialId(cryptoCredentialId));
        }

        /// <summary>
        /// The byte array is handed to the service unchanged; no local matching or conversion is
        /// done.
        /// </summary>
        public Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId)
        {
            Credential credential = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                credential = client.GetCredentialByCryptoCredentialId(cryptoCredentialId);
            });

            return credential;
        }

        public Task<Credential> GetCredentialByCryptoExternallyPrintedNumberAsync(byte[] cryptoExternallyPrintedNumber)
        {
            return Task.Run(() => GetCredentialByCryptoExternallyPrintedNumber(cryptoExternallyPrintedNumber));
        }

        public Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber)
        {
            Credential credential = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                credential = client.GetCredentialByCryptoExternallyPrintedNumber(cryptoExternallyPrintedNumber);
            });

            return credential;
        }

        public Task<IEnumerable<CredentialDTO>> GetCredentialListAsync(int userId)
        {
            return Task.Run(() => GetCredentialList(userId));
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the callback does not assign the list.
        /// </summary>
        public IEnumerable<CredentialDTO> GetCredentialList(int userId)
        {
            IEnumerable<CredentialDTO> credentials = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                credentials = client.GetUserCredentials(userId);
            });

            return credentials;
        }

        public Task<GenericSaveEventArgs> SaveCredentialAsync(Credential credential)
        {
            return Task.Run(() =>
            {
                return SaveCredential(credential);
            });
        }

        /// <summary>
        /// Creation and update both go through UpdateCredential; the new-or-existing flag comes
        /// only from the argument's id.
        /// </summary>
        public GenericSaveEventArgs SaveCredential(Credential credential)
        {
            GenericSaveEventArgs credentialEventArgs = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                // The flag is read from the caller's object before the service call. For example,
                // an input with CredentialId 0 yields true whatever id the returned credential
                // carries.
                bool isNewCredential = credential.CredentialId == 0;
                if (credential.CredentialId > 0 && isNewCredential)
                {
                    this.Log().Warn($"Credential has valid ID {credential.CredentialId} but isNew is true. This may indicate data corruption.");
                }
                
                var updatedCredential = client.UpdateCredential(credential);
                if (updatedCredential != null)
                {
                    credentialEventArgs = new GenericSaveEventArgs(updatedCredential, isNewCredential);
                }
            });

            // When the service returns null, callers get event args with a null entity and false,
            // never a null reference.
            if (credentialEventArgs == null)
            {
                credentialEventArgs = new GenericSaveEventArgs(null, false);
            }

            return credentialEventArgs;
        }

        /// <summary>
        /// Unlike the lookup methods, a null result here is turned into an
        /// InvalidOperationException instead of being returned.
        /// </summary>
        public Credential AssignCryptoCredentialId(int credentialId, byte[] cryptoCredentialId, byte[] cryptoExternallyPrintedNumber)
        {
            Credential assignedCredential = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                assignedCredential = client.AssignCryptoCredentialId(credentialId, cryptoCredentialId, cryptoExternallyPrintedNumber);
            });

            if (assignedCredential == null)
            {
                throw new InvalidOperationException("Failed to assign CryptoCredentialId. Ensure the server is running a build that exposes AssignCryptoCredentialId.");
            }

            return assignedCredential;
        }

        /// <summary>
        /// Only the server is changed; the entry stays in _source and All until RefreshAsync
        /// reloads the cache.
        /// </summary>
        public void RemoveCredential(int credentialId)
        {
            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                client.RemoveCredential(credentialId);
            });
        }

        public Task<IEnumerable<AccessProfile>> GetAssignedAccessProfilesAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                return GetAssignedAccessProfiles(credentialId);
            });
        }

        public IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId)
        {
            IEnumerable<AccessProfile> accessProfiles = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                accessProfiles = client.GetAssignedAccessProfiles(credentialId);
            });

            return accessProfiles;
        }

        public void AssignAccessProfileToCredential(int credentialId, int accessProfileId)
        {
            // Non-positive ids return silently without creating a client. For example,
            // credentialId 0 makes the call a no-op.
            if (credentialId <= 0 || accessProfileId <= 0)
                return;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                client.AssignAccessProfile(credentialId, accessProfileId);
            });
        }

        public Task RemoveAccessProfileFromCredentialAsync(int credentialId, int accessProfileId)
        {
            return Task.Run(() => RemoveAccessProfileFromCredential(credentialId, accessProfileId));
        }

        public void RemoveAccessProfileFromCredential(int credentialId, int accessProfileId)
        {
            // Same guard as AssignAccessProfileToCredential: any id of zero or less skips the
            // service call.
            if (credentialId <= 0 || accessProfileId <= 0)
                return;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                client.RemoveAccessProfile(credentialId, accessProfileId);
            });
        }

        /// <summary>
        /// Follows the same pattern as SaveCredential, with the new flag taken from PrivilegeId ==
        /// 0 before saving. There is no synchronous counterpart.
        /// </summary>
        public Task<GenericSaveEventArgs> SavePrivilegeAsync(IPrivilegeItem addedPrivilage)
        {
            return Task.Run(() =>
            {
                GenericSaveEventArgs privilegeEventArgs = null;

                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    bool isNewPrivilege = addedPrivilage.PrivilegeId == 0;
                    var updatedPrivilege = client.SavePrivilege(addedPrivilage);
                    if (updatedPrivilege != null)
                    {
                        privilegeEventArgs = new GenericSaveEventArgs(updatedPrivilege, isNewPrivilege);
                    }
                });

                if (privilegeEventArgs == null)
                {
                    privilegeEventArgs = new GenericSaveEventArgs(null, false);
                }

                return privilegeEventArgs;
            });
        }

        /// <summary>
        /// Returns only the privileges the service reports as direct. GetAllPrivileges calls a
        /// separate service method.
        /// </summary>
        public Task<IEnumerable<IPrivilegeItem>> GetDirectPrivilegesAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                IEnumerable<IPrivilegeItem> privileges = null;

                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    privileges = client.GetDirectPrivileges(credentialId);
                });

                return privileges;
            });
        }
        
        public IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId)
        {
            IEnumerable<DoorAccessAuditDTO> doorAccess = null;
            
            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                doorAccess = client.GetAllDoorAccessForUser(userId);
            });

            return doorAccess;
        }
        
        public Task<IEnumerable<DoorAccessAuditDTO>> GetAllDoorAccessForUserAsync(int userId)
        {
            return Task.Run(() =>
            {
                return GetAllDoorAccessForUser(userId);
            });
        }

        public Task<IEnumerable<IPrivilegeItem>> GetAllPrivilegesAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                return GetAllPrivileges(credentialId);
            });
        }

        /// <summary>
        /// Fetches the whole privilege list and counts it locally, so the cost grows with the
        /// number of privileges returned.
        /// </summary>
        public async Task<int> GetPrivilegeUsageCountAsync(int credentialId)
        {
            var allPrivileges = await GetAllPrivilegesAsync(credentialId);
            return allPrivileges.Count();
        }

        public IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId)
        {
            IEnumerable<IPrivilegeItem> privileges = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                privileges = client.GetAllPrivileges(credentialId);
            });

            return privileges;
        }
        /// <summary>
        /// Gets all credentials assigned to a door
        /// </summary>
        /// <param name="doorId">The ID of the door to find credentials for</param>
        /// <returns>Collection of CredentialAccessAuditDTO</returns>
        public Task<IEnumerable<CredentialAccessAuditDTO>> GetAllCredentialsForDoorAsync(int doorId)
        {
            // Creates its own client inside the task instead of delegating to a synchronous
            // method; the result is null unless the callback assigns it.
            return Task.Run(() =>
            {
                IEnumerable<CredentialAccessAuditDTO> credentials = null;
                
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    credentials = client.GetAllCredentialsForDoor(doorId);
                });
                
                return credentials;
            });
        }

        public Task<Credential> BlacklistCredentialAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                return BlacklistCredential(credentialId);
            });
        }

        /// <summary>
        /// Returns the credential as the service sends it back; the local cache is not updated.
        /// </summary>
        public Credential BlacklistCredential(int credentialId)
        {
            Credential credential = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                credential = client.BlacklistCredential(credentialId);
            });

            return credential;
        }

        /// <summary>
        /// The public surface is async only; the synchronous worker below is private.
        /// </summary>
        public Task RemoveCredentialDoorGroupPrivilegeFromCredentialAsync(int privilegeId)
        {
            return Task.Run(() =>
            {
                this.RemoveCredentialDoorGroupPrivilegeFromCredential(privilegeId);
            });
        }

            /// <summary>
            /// Takes a privilege id, not a credential id, and passes it directly to
            /// RemoveDoorGroupPrivilege.
            /// </summary>
            private void RemoveCredentialDoorGroupPrivilegeFromCredential(int privilegeId)
            {
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    client.RemoveDoorGroupPrivilege(privilegeId);
                });
            }

        public Task RemoveCredentialDoorPrivilegeFromCredentialAsync(int privilegeId)
        {
            return Task.Run(() =>
            {
                this.RemoveCredentialDoorPrivilegeFromCredential(privilegeId);
            });
        }

            /// <summary>
            /// Same shape as the door-group removal, but it calls RemoveDoorPrivilege on the
            /// service.
            /// </summary>
            private void RemoveCredentialDoorPrivilegeFromCredential(int privilegeId)
            {
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    client.RemoveDoorPrivilege(privilegeId);
                });
            }

        public Task CredentialWrittenToCardAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                this.CredentialWrittenToCard(credentialId);
            });
        }

            /// <summary>
            /// Reports to the service that the credential was written to a card; nothing local
            /// changes.
            /// </summary>
            private void CredentialWrittenToCard(int credentialId)
            {
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    client.CredentialWrittenToCard(credentialId);
                });
            }

        public Task CredentialWipedFromCardAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                this.CredentialWipedFromCard(credentialId);
            });
        }

            /// <summary>
            /// Reports a wipe to the service; like the write report, it returns nothing and touches
            /// no local state.
            /// </summary>
            private void CredentialWipedFromCard(int credentialId)
            {
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    client.CredentialWipedFromCard(credentialId);
                });
            }

        /// <summary>
        /// Uses an ICardService client rather than ICredentialService; the result is null unless
        /// the callback assigns it.
        /// </summary>
        public Task<CardUpdates> BuildCardUpdatesAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                CardUpdates cardUpdates = null;
                WithClient(_serviceFactory.CreateClient<ICardService>(), client =>
                {
                    cardUpdates = client.BuildCardUpdates(credentialId);
                });

                return cardUpdates;
            });
        }

        //--- Obsolete  ---
        [Obsolete]
        public Task<Models.Card.Card> BuildCardAsync(int credentialId)
        {
            // Gets raw bytes from the card service and decodes them with the Card message type's
            // Parser.
            return Task.Run(() =>
            {
                byte[] cardBytes = null;
                WithClient(_serviceFactory.CreateClient<ICardService>(), client =>
                {
                    cardBytes = client.BuildCard(credentialId);
                });

                return Models.Card.Card.Parser.ParseFrom(cardBytes);
            });
        }

        /// <summary>
        /// Runs the clear and the reload on the thread pool. Subscribers see every entry removed
        /// and then the fresh set added, so All is briefly empty between the two steps. Unit is
        /// returned so the method fits reactive pipelines.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                ClearCache();
                GetAndMaintainCredentialCache();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Empties only the local cache; nothing is sent to the server.
        /// </summary>
        public void ClearCache()
        {
            _source.Clear();
        }

        /// <summary>
        /// All credentials from the service are added in one AddOrUpdate call, so subscribers
        /// receive them as a single batch.
        /// </summary>
        private void GetAndMaintainCredentialCache()
        {
            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                var credentials = client.GetAllCredentials();

                _source.AddOrUpdate(credentials);
            });
        }

        /// <summary>
        /// The observable view consumers bind to; it reflects every change made through _source.
        /// </summary>
        public IObservableCache<CredentialDTO, int> All => _all;

        /// <summary>
        /// Disposes both the view and the source cache through the composite.
        /// </summary>
        public void Dispose()
        {
            _cleanup.Dispose();
        }

        #region IDynamicDataProvider Methods

        public IObservable<List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> GetSavedAdvancedCredentialFiltersAsync()
        {
            // Defer postpones the blob-cache read until subscription, so each subscriber reads the
            // stored list at that moment. When the key is absent, GetOrCreateObject stores and
            // returns the empty list from the factory method.
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));
        }

        /// <summary>
        /// Factory for GetOrCreateObject; it supplies an empty list when no saved filters exist
        /// yet.
        /// </summary>
        private List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> GetNewSaveAdvancedCredentialFilterList()
        {
            return new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
        }

        public Task<IEnumerable<CredentialDTO>> GetCredentialsUsingFiltersAsync(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() => GetCredentialsUsingFilters(filterGroup));
        }

        /// <summary>
        /// Filtering runs on the server; the local cache is neither read nor changed.
        /// </summary>
        private IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<CredentialDTO> list = null;

            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                list = client.GetCredentialsUsingFilters(filterGroup);
            });
            return list;
        }

        /// <summary>
        /// Does a read-modify-write of the whole stored list. Any filter with the same
        /// SavedFilterName is removed, and the new one is appended, so the saved filter moves to
        /// the end. For example, [A, B] becomes [B, A'] when A is saved again. The method returns
        /// the list that was written.
        /// </summary>
        public async Task<IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedCredentialFilterAsync(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            BlobCache.UserAccount.GetAllKeys();
            // The stored filters are copied into a fresh local list so Remove and Add act on a
            // mutable copy before it is written back.
            var filterGroupList = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
            filterGroupList.AddRange(await BlobCache.UserAccount
                .GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));

            // Filters are matched by name only, and just the first match is removed.
            var keyFilterGroup = filterGroupList.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);

            if (keyFilterGroup != null)
                filterGroupList.Remove(keyFilterGroup);

            filterGroupList.Add(filterGroup);

            await BlobCache.UserAccount.InsertObject("SavedCredentialAdvancedSearches", filterGroupList);

            return filterGroupList;
        }

        /// <summary>
        /// Same read and name match as saving, but nothing is appended. If the name is absent, the
        /// unchanged list is written back.
        /// </summary>
        public async Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            BlobCache.UserAccount.GetAllKeys();
            var filterGroupList = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
            filterGroupList.AddRange(await BlobCache.UserAccount
                .GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));

            var keyFilterGroup = filterGroupList.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);

            if (keyFilterGroup != null)
                filterGroupList.Remove(keyFilterGroup);

            await BlobCache.UserAccount.InsertObject("SavedCredentialAdvancedSearches", filterGroupList);
        }

        #endregion

        /// <summary>
        /// Sets IncludeInResults on every cached DTO in place, then re-adds the same objects so the
        /// cache emits updates. For example, ids {3, 5} marks credentials 3 and 5 true and all
        /// others false; an empty ids hides every entry.
        /// </summary>
        public void SetFilterResults(IEnumerable<int> ids)
        {
            var updated = new List<CredentialDTO>();

            foreach (var cred in _source.Items)
            {
                if (ids.Contains(cred.CredentialId))
                    cred.IncludeInResults = true;
                else
                    cred.IncludeInResults = false;

                updated.Add(cred);
            }

            // Without this re-add, the in-place flag changes would not reach subscribers of All.
            _source.AddOrUpdate(updated);
        }

        /// <summary>
        /// Resets every cached entry to included and re-pushes them so subscribers refresh.
        /// </summary>
        public void ClearFilterResults()
        {
            var updated = new List<CredentialDTO>();

            foreach (var cred in _source.Items)
            {
                cred.IncludeInResults = true;
                updated.Add(cred);
            }

            _source.AddOrUpdate(updated);
        }

        #region Switch Tech Card Management

        /// <summary>
        /// Passes true to the service. The result is false if the callback never assigns it.
        /// </summary>
        public Task<bool> SetAdminForSwitchTechCredentialAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                bool result = false;

                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    result = client.SetAdminForSwitchTechCredential(credentialId, true);
                });

                return result;
            });
        }

        /// <summary>
        /// Calls the same service method as the admin set, with false. The result is also false if
        /// the callback never assigns it.
        /// </summary>
        public Task<bool> RemoveAdminForSwitchTechCredentialAsync(int credentialId)
        {
            return Task.Run(() =>
            {
                bool result = false;

                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    result = client.SetAdminForSwitchTechCredential(credentialId, false);
                });

                return result;
            });
        }
        #endregion
        /// <summary>
        /// A null or empty input returns an empty dictionary without creating a client. Otherwise
        /// one GetCredential call is made per distinct positive id, and missing credentials are
        /// left out. For example, [4, 4, 0, 9] with 9 missing yields only key 4.
        /// </summary>
        public Task<Dictionary<int, string>> GetCredentialNamesAsync(IEnumerable<int> credentialIds)
        {
            return Task.Run(() =>
            {
                var result = new Dictionary<int, string>();
                if (credentialIds == null || !credentialIds.Any())
                    return result;

                // Using a single client instance for all requested ids is more efficient
                WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
                {
                    var ids = credentialIds.Where(id => id > 0).Distinct().ToList();
                    foreach (var id in ids)
                    {
                        var credential = client.GetCredential(id);
                        if (credential != null)
                        {
                            // A null name is stored as an empty string, so callers can tell a
                            // missing credential (no key) from an unnamed one (empty value).
                            result[id] = credential.Name ?? string.Empty;
                        }
                    }
                });

                return result;
            });
        }

        /// <summary>
        /// Copies credential fields directly into the DTO. Each user-derived field falls back to an
        /// empty string, Guid.Empty or false when User is null, and the organization name also
        /// falls back when Organization is null. The printed-number string is set to empty while
        /// its byte array is copied as is.
        /// </summary>
        public CredentialDTO MapCredentialToDTO(Credential credential) =>
            new CredentialDTO
            {
                CredentialId = credential.CredentialId,
                Name = credential.Name,
                CryptoExternallyPrintedNumberString = "",
                CryptoCredentialId = credential.CryptoCredentialId,
                CryptoExternallyPrintedNumber = credential.CryptoExternallyPrintedNumber,
                CredentialStatus = credential.CredentialStatus,
                Blacklist = credential.Blacklist,
                ExternalId = credential.ExternalId,
                ExpirationDate = credential.ExpirationDate,
                ActivationDate = credential.ActivationDate,
                RevalidationDate = credential.RevalidationDate,
                CreatedDate = credential.CreatedDateTime,
                ModifiedDate = credential.ModifiedDateTime,
                UserFirstName = credential.User != null ? credential.User.FirstName : string.Empty,
                UserLastName = credential.User != null ? credential.User.LastName : string.Empty,
                UserName = credential.User != null ? credential.User.UserName : string.Empty,
                Email = credential.User != null ? credential.User.Email : string.Empty,
                UserId = credential.UserId,
                // Parent User Organization
                ParentUserOrganizationGuid = credential.User != null ? credential.User.OrganizationGuid : Guid.Empty,
                ParentUserOrganizationName = credential.User?.Organization != null ? credential.User.Organization.Name : "",
                ParentUserShareWithChildrenOrgs = credential.User != null ? credential.User.ShareWithChildrenOrgs : false
            };
    }
}
