using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Logging;
using Sytaro.Communication.MibeVik;
using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Mobile credentials through the Sytaro cloud: the cloud settings (the token is stored
    /// encrypted with the database key), the users whose credentials are mobile, the crypto
    /// credential ids the cloud reserves for this system, and the sync that sends the cloud this
    /// system, its cloud doors and its mobile users with their card data.
    /// </summary>
    [Export(typeof(ISytaroCloudService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class SytaroCloudManager : ManagerBase, ISytaroCloudService, ISytaroCloudConfigGetter
    {
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private ISytaroCloudApiServiceFactory _apiServiceFactory;
        [Import] private Lazy<ICardService> _cardService;
        [Import] private Lazy<IAcsTransportDataService> _transportDataService;

        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey { private get; set; }

        private readonly object _syncLock = new object();
        private CancellationTokenSource _syncCancellation;
        private UpdateStateInfo _updateStateInfo = new UpdateStateInfo { UpdateState = UpdateState.NONE };
        private ISytaroCloudApiService _apiService;

        public ISytaroCloudEventManager EventManager => SytaroCloudEventManager.Instance;

        /// <summary>
        /// The cloud settings as stored now (ISytaroCloudConfigGetter).
        /// </summary>
        public ISytaroCloudConfiguration Configuration => new SytaroCloudConfiguration(ReadSettings());

        private ISytaroCloudApiService ApiService => _apiService ?? (_apiService = _apiServiceFactory.GetApiService(this));

        #region Settings and status

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public MobileCredentialSettings GetMobileCredentialSettings()
        {
            return ExecuteFaultHandledOperation(() => ReadSettings());
        }

        /// <summary>
        /// Saves the settings (the token encrypted) and hands the old and new ones to the cloud API.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "update")]
        public MobileCredentialSettings UpdateMobileCredentialSettings(MobileCredentialSettings settings)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IMobileCredentialSettingsRepository>();
                var oldSettings = ReadSettings();

                settings.McTokenEnc = string.IsNullOrEmpty(settings.McToken) ? null : Cryptography.Encrypt(Encoding.UTF8.GetBytes(settings.McToken), DBKey);
                if (oldSettings != null)
                {
                    settings.MobileCredentialSettingsId = oldSettings.MobileCredentialSettingsId;
                    settings.InstanceToken = settings.InstanceToken ?? oldSettings.InstanceToken;
                }

                var saved = settings.MobileCredentialSettingsId == 0 ? repository.Add(settings) : repository.Update(settings);
                saved.McToken = settings.McToken;
                saved.InstanceToken = settings.InstanceToken;

                ApiService.UpdateSettingsAsync(new SytaroCloudConfiguration(oldSettings), new SytaroCloudConfiguration(saved)).Wait();
                if (!saved.IsEnabled)
                {
                    AddChange(MobileCredentialChangeType.PMCS_DISABLED, null);
                }
                return saved;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public MobileCredentialStatus GetMobileCredentialStatus()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var status = _dataRepositoryFactory.GetRepository<IMobileCredentialStatusRepository>().GetMobileCredentialStatus()
                    ?? new MobileCredentialStatus();
                status.UsedCredentials = _dataRepositoryFactory.GetRepository<IMobileCredentialReservationRepository>().Get().Count(x => x.CredentialId != null);
                status.UpdateStateInfo = _updateStateInfo;
                return status;
            });
        }

        #endregion

        #region Mobile credential users

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<MobileCredentialUserDTO> GetAllMobileCredentialUsers()
        {
            return ExecuteFaultHandledOperation(() => BuildMobileCredentialUsers(x => true));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "users", Operation = "read")]
        public IEnumerable<MobileCredentialUserDTO> GetMobileCredentialUsersUsingFilters(AdvancedFilterGroup<MobileCredentialUserSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var where = GenericPropertyHelper.ParseFilter<MobileCredentialUserDTO, MobileCredentialUserSearchableProperties>(filterGroup).Compile();
                return BuildMobileCredentialUsers(where);
            });
        }

        /// <summary>
        /// Turns the mobile credential of each of the user's credentials on or off as given; the
        /// change is sent to the cloud with the next sync.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public MobileCredentialUserDTO SaveMobileCredentialUserDto(MobileCredentialUserDTO mcu)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                foreach (var mobileCredential in mcu.Credentials ?? new List<MobileCredentialDTO>())
                {
                    var credential = credentialRepository.Get(mobileCredential.CredentialId);
                    if (credential == null || credential.UserId != mcu.UserId || credential.EnableMobileCredential == mobileCredential.EnableMobileCredential)
                        continue;

                    credential.EnableMobileCredential = mobileCredential.EnableMobileCredential;
                    credential.User = null;
                    credentialRepository.Update(credential);
                    if (!credential.EnableMobileCredential)
                    {
                        _dataRepositoryFactory.GetRepository<IMobileCredentialReservationRepository>().UnreserveCredential(credential.CredentialId);
                    }
                }

                AddChange(MobileCredentialChangeType.USER_UPDATED, mcu.UserId);
                return BuildMobileCredentialUsers(x => x.UserId == mcu.UserId).FirstOrDefault();
            });
        }

        #endregion

        #region Sync

        /// <summary>
        /// Starts a sync in the background (one at a time): the system's settings, the credential
        /// ids the cloud reserves for it, the cloud doors and the mobile users with their cards.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "update")]
        public void RebuildAndSync()
        {
            ExecuteFaultHandledOperation(() =>
            {
                CancellationToken token;
                lock (_syncLock)
                {
                    if (_syncCancellation != null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, "A mobile credential sync is already running."));
                        return;
                    }
                    _syncCancellation = new CancellationTokenSource();
                    token = _syncCancellation.Token;
                }

                Task.Run(() => SyncAsync(token)).ContinueWith(task =>
                {
                    lock (_syncLock)
                    {
                        _syncCancellation.Dispose();
                        _syncCancellation = null;
                    }
                    if (task.IsFaulted)
                        this.Log(new LogEntry(LoggingEventType.Error, "Mobile credential sync failed", task.Exception));
                });
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "update")]
        public void CancelSync()
        {
            ExecuteFaultHandledOperation(() =>
            {
                lock (_syncLock)
                {
                    _syncCancellation?.Cancel();
                }
            });
        }

        /// <summary>
        /// The card data of a mobile credential: its card built with the crypto credential id the
        /// cloud reserved for it (one is reserved now when it has none); null when none is left.
        /// </summary>
        public CardUpdates GetMobileCredentialCardUpdatesForCredentialId(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var reservation = _dataRepositoryFactory.GetRepository<IMobileCredentialReservationRepository>().ReserveCredential(credentialId);
                if (reservation == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"No mobile credential id is left for credential {credentialId}."));
                    return null;
                }

                var cryptoCredentialId = BitConverter.GetBytes(reservation.CryptoCredentialId).Reverse().ToArray();
                var updates = _cardService.Value.BuildCardUpdates(credentialId, _cardService.Value.BuildTimeScheduleCache(), cryptoCredentialId);
                if (updates != null)
                    updates.IsMobileCredential = true;
                return updates;
            });
        }

        private async Task SyncAsync(CancellationToken token)
        {
            var settings = ReadSettings();
            if (settings == null || !settings.IsEnabled)
            {
                this.Log(new LogEntry(LoggingEventType.Information, "Mobile credentials are not enabled; nothing to sync."));
                return;
            }

            SetUpdateState(UpdateState.UPDATING, 0);
            try
            {
                await ApiService.ConfigureAsync(new AcsViewModelWrite
                {
                    Name = settings.AcsName,
                    IntegratorId = settings.IntegratorId,
                    ForceOnline = settings.ForceOnline,
                    McRevalidationIntervalHours = settings.McRevalidationIntervalHours
                });
                token.ThrowIfCancellationRequested();
                SetUpdateState(UpdateState.UPDATING, 20);

                var reservations = await ApiService.GetCredentialIdsAsync();
                var reservationRepository = _dataRepositoryFactory.GetRepository<IMobileCredentialReservationRepository>();
                reservationRepository.SetCredentialIds(reservations?.CredentialIds?.ToList() ?? new List<byte[]>());
                reservationRepository.RemoveDuplicateCredentialReservations();
                UpdateAvailableCredentials(reservations?.Total ?? 0);
                EventManager.RaiseMobileCredentialReservationsChangedEvent();
                token.ThrowIfCancellationRequested();
                SetUpdateState(UpdateState.UPDATING, 40);

                var doors = await _transportDataService.Value.GetTransportDoorVmsAsync();
                await ApiService.SetDoorsAsync(doors);
                token.ThrowIfCancellationRequested();
                SetUpdateState(UpdateState.UPDATING, 60);

                var users = BuildAcsUsers(token);
                var badCredentials = await ApiService.SetUsersAsync(users);
                foreach (var bad in badCredentials ?? new List<BadCredentialViewModel>())
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"The cloud refused credential {bad.CredentialName} of {bad.EmailAddress}: {bad.BadCredentialIdReason}"));
                }

                _dataRepositoryFactory.GetRepository<IMobileCredentialChangeRepository>().DeleteAllChanges();
                var statusRepository = _dataRepositoryFactory.GetRepository<IMobileCredentialStatusRepository>();
                var status = statusRepository.GetMobileCredentialStatus();
                if (status != null)
                {
                    status.LastSuccessfulSyncDateTime = DateTime.UtcNow;
                    statusRepository.Update(status);
                }
                SetUpdateState(UpdateState.NONE, 100);
            }
            catch (OperationCanceledException)
            {
                this.Log(new LogEntry(LoggingEventType.Information, "Mobile credential sync cancelled."));
                SetUpdateState(UpdateState.CANCELED, 0);
            }
            catch (Exception)
            {
                SetUpdateState(UpdateState.ERROR, 0);
                throw;
            }
        }

        /// <summary>
        /// One cloud user per e-mail address with the valid mobile credentials of the users that
        /// have it, each with its card data.
        /// </summary>
        private List<AcsUserViewModel> BuildAcsUsers(CancellationToken token)
        {
            var timeScheduleCache = _cardService.Value.BuildTimeScheduleCache();
            var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            var acsUsers = new List<AcsUserViewModel>();

            foreach (var user in _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get().Where(x => !string.IsNullOrWhiteSpace(x.Email)))
            {
                token.ThrowIfCancellationRequested();
                var credentials = credentialRepository.GetUserCredentials(user.UserId).Where(x => x.IsValidMobileCredential()).ToList();
                if (credentials.Count == 0)
                    continue;

                var acsCredentials = new List<AcsUserCredentialViewModel>();
                foreach (var credential in credentials)
                {
                    var updates = GetMobileCredentialCardUpdatesForCredentialId(credential.CredentialId);
                    if (updates == null)
                        continue;

                    acsCredentials.Add(new AcsUserCredentialViewModel
                    {
                        CredentialId = updates.CryptoIdCredentialId,
                        Name = credential.Name,
                        Activation = credential.ActivationDate,
                        Deactivation = credential.ExpirationDate,
                        DoorIds = new int[0],
                        DoorGroupIds = new int[0],
                        Cred = new AcsUserCredentialDataViewModel
                        {
                            User = updates.UserFile,
                            Privs = updates.PrivilegeFile,
                            RawPrivs = updates.PrivilegeFilePlainText
                        },
                        SubCreds = new AcsUserCredentialDataViewModel[0]
                    });
                }

                var existing = acsUsers.FirstOrDefault(x => string.Equals(x.EmailAddress, user.Email, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    existing.Credentials.AddRange(acsCredentials);
                    continue;
                }

                acsUsers.Add(new AcsUserViewModel
                {
                    Name = $"{user.FirstName} {user.LastName}".Trim(),
                    EmailAddress = user.Email,
                    Pin = user.KeyPadCode,
                    Credentials = acsCredentials
                });
            }
            return acsUsers;
        }

        #endregion

        #region Private methods

        private MobileCredentialSettings ReadSettings()
        {
            var settings = _dataRepositoryFactory.GetRepository<IMobileCredentialSettingsRepository>().GetMobileCredentialSettings();
            if (settings?.McTokenEnc != null && settings.McTokenEnc.Length > 0)
            {
                settings.McToken = Encoding.UTF8.GetString(Cryptography.Decrypt(settings.McTokenEnc, DBKey));
            }
            return settings;
        }

        private List<MobileCredentialUserDTO> BuildMobileCredentialUsers(Func<MobileCredentialUserDTO, bool> where)
        {
            var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get()
                .Select(user => new MobileCredentialUserDTO
                {
                    UserId = user.UserId,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    UserName = user.UserName,
                    Email = user.Email,
                    Blocked = user.Blocked,
                    OrganizationGuid = user.OrganizationGuid,
                    ShareWithChildrenOrgs = user.ShareWithChildrenOrgs,
                    Credentials = credentialRepository.GetUserCredentials(user.UserId)
                        .Where(x => !x.DeleteFlag)
                        .Select(x => new MobileCredentialDTO
                        {
                            CredentialId = x.CredentialId,
                            UserId = x.UserId,
                            Name = x.Name,
                            Blacklist = x.Blacklist,
                            EnableMobileCredential = x.EnableMobileCredential,
                            ExpirationDate = x.ExpirationDate,
                            ActivationDate = x.ActivationDate,
                            CreatedDate = x.CreatedDateTime,
                            ModifiedDate = x.ModifiedDateTime
                        })
                        .ToList()
                })
                .Where(x => x.Credentials.Count > 0)
                .Where(where)
                .ToList();
        }

        private void AddChange(MobileCredentialChangeType changeType, int? userId)
        {
            _dataRepositoryFactory.GetRepository<IMobileCredentialChangeRepository>().Add(new MobileCredentialChange
            {
                ChangeType = changeType,
                UserId = userId
            });
        }

        private void UpdateAvailableCredentials(int total)
        {
            var statusRepository = _dataRepositoryFactory.GetRepository<IMobileCredentialStatusRepository>();
            var status = statusRepository.GetMobileCredentialStatus();
            if (status != null)
            {
                status.AvailableCredentials = total;
                statusRepository.Update(status);
            }
        }

        private void SetUpdateState(UpdateState state, int percentage)
        {
            _updateStateInfo = new UpdateStateInfo { UpdateState = state, Percentage = percentage };
        }

        #endregion
    }
}
