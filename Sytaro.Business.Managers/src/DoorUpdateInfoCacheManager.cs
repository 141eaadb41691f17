using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Models.OfflineLock;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using LockUpdateInfo = Models.AcsMpd.LockUpdateInfo;
using MessageUnionPackage = Models.AcsMpd.MessageUnionPackage;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The update each offline lock is given by the mobile programming devices and controllers
    /// (the door's DoorUpdateInfoCache): its lock configuration and block list, each bundle
    /// encrypted with the door's bundle key, as a versioned LockUpdateInfo. A cache is built anew
    /// when it is flagged (ForceUpdate, IncrementVersionNextCache) or asked for; its version goes up
    /// whenever its content changes, so the lock knows it has to take it. The long running task
    /// rebuilds the flagged caches every few seconds.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorUpdateInfoCacheManager : ILoggable
    {
        public static readonly TimeSpan UpdateInterval = TimeSpan.FromSeconds(10);

        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private ICredentialService _credentialService;

        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey { private get; set; }

        [Import("SytaroConfigurationLoader.SystemId")]
        public Guid SystemId { private get; set; }

        private readonly object _buildLock = new object();
        private CancellationTokenSource _longRunningTask;

        #region Callers' operations

        /// <summary>
        /// Starts the background rebuild of the flagged caches (once).
        /// </summary>
        public void StartLongRunningTask()
        {
            lock (_buildLock)
            {
                if (_longRunningTask != null)
                    return;
                _longRunningTask = new CancellationTokenSource();
            }

            var token = _longRunningTask.Token;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        UpdateFlaggedCaches();
                    }
                    catch (Exception e)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, "Error updating the door update caches", e));
                    }

                    try
                    {
                        await Task.Delay(UpdateInterval, token);
                    }
                    catch (TaskCanceledException)
                    {
                    }
                }
            });
        }

        public void StopLongRunningTask()
        {
            lock (_buildLock)
            {
                _longRunningTask?.Cancel();
                _longRunningTask = null;
            }
        }

        /// <summary>
        /// Starts the door's cache over (version 0) and builds it now; a door without a cache gets
        /// one.
        /// </summary>
        public void ResetDoorUpdateInfoCache(int doorId)
        {
            var repository = _removableDataRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>();
            repository.ForceReset(doorId);
            ForceDoorUpdateInfoCacheUpdate(doorId, false);
        }

        /// <summary>
        /// A lock reported the version of the update it has; the cache must be newer than that, or
        /// the lock would not take the next update.
        /// </summary>
        public void EnsureCacheVersionHigherThanLock(int doorId, int lockVersion)
        {
            var cache = _removableDataRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>().GetFullDoorUpdateInfoCache(doorId);
            if (cache == null || cache.LockUpdateInfoVersion <= lockVersion)
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"Door {doorId} has update version {lockVersion}; the cache (version {cache?.LockUpdateInfoVersion ?? 0}) is moved past it."));
                BuildCache(doorId, lockVersion + 1);
            }
        }

        /// <summary>
        /// Every cache gets a new version with its next build.
        /// </summary>
        public void SetIncrementVersionNextCache()
        {
            _removableDataRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>().SetIncrementVersionNextCache();
        }

        /// <summary>
        /// Builds the door's cache now; incrementVersion gives it a new version even when its
        /// content is unchanged.
        /// </summary>
        public void ForceDoorUpdateInfoCacheUpdate(int doorId, bool incrementVersion)
        {
            var cache = _removableDataRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>().GetFullDoorUpdateInfoCache(doorId);
            var version = cache?.LockUpdateInfoVersion ?? 0;
            BuildCache(doorId, incrementVersion ? version + 1 : (int?)null);
        }

        #endregion

        #region Building

        /// <summary>
        /// Rebuilds the caches flagged for an update, and makes the ones offline doors lack.
        /// </summary>
        public void UpdateFlaggedCaches()
        {
            var repository = _removableDataRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>();
            foreach (var cache in repository.GetOfflineDoorCachesWithUpdates().ToList())
            {
                BuildCache(cache.DoorUpdateInfoCacheId, null);
            }

            var doorsWithCache = repository.GetOfflineDoorCaches().Select(x => x.DoorUpdateInfoCacheId).ToList();
            var doors = _removableDataRepositoryFactory.GetRepository<IDoorRepository>().Get()
                .Where(x => x.DoorType == DoorType.Offline && !doorsWithCache.Contains(x.DoorId))
                .ToList();
            foreach (var door in doors)
            {
                BuildCache(door.DoorId, null);
            }
        }

        /// <summary>
        /// Builds the door's update. The version becomes newVersion when given, else goes up by one
        /// when the content changed or the cache is flagged.
        /// </summary>
        private void BuildCache(int doorId, int? newVersion)
        {
            lock (_buildLock)
            {
                using (var context = new CommonModelContext())
                {
                    var door = context.Doors.Include("AssignedDoorGroups").FirstOrDefault(x => x.DoorId == doorId);
                    if (door == null)
                    {
                        return;
                    }

                    var cache = context.DoorUpdateInfoCaches.FirstOrDefault(x => x.DoorUpdateInfoCacheId == doorId);
                    var now = DateTime.UtcNow;
                    if (cache == null)
                    {
                        cache = new DoorUpdateInfoCache
                        {
                            DoorUpdateInfoCacheId = doorId,
                            CreatedDateTime = now,
                            ForceUpdate = true
                        };
                        context.DoorUpdateInfoCaches.Add(cache);
                    }

                    var blacklist = BuildBlacklist(door);
                    var hash = Hash(BuildLockConfig(door, 0).ToByteArray().Concat(blacklist).ToArray());
                    var version = newVersion
                        ?? (hash != cache.LockUpdateInfoHash || cache.IncrementVersionNextCache || cache.ForceUpdate
                            ? cache.LockUpdateInfoVersion + 1
                            : cache.LockUpdateInfoVersion);

                    var content = new LockUpdateInfo
                    {
                        LockId = (uint)door.DoorId,
                        InitialInfo = false,
                        Version = version
                    };
                    content.MessageUnionPackages.Add(Package(MessageUnion.Types.MessageType.LockConfigBundle, BuildLockConfig(door, version).ToByteArray(), door.DoorId));
                    content.MessageUnionPackages.Add(Package(MessageUnion.Types.MessageType.BlacklistBundle, blacklist, door.DoorId));

                    cache.LockUpdateInfo = content.ToByteArray();
                    cache.LockUpdateInfoHash = hash;
                    cache.LockUpdateInfoVersion = version;
                    cache.IncrementVersionNextCache = false;
                    cache.ForceUpdate = false;
                    cache.DeleteFlag = false;
                    cache.CachedDateTime = now;
                    cache.ModifiedDateTime = now;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The door's block list: the crypto ids of the blocked credentials that could open it.
        /// </summary>
        private byte[] BuildBlacklist(Door door)
        {
            var blacklist = new BlacklistBundle { Wipe = true };
            foreach (var credentialId in _credentialService.GetAllActiveBlacklistedCredentialIdsForDoor(door.DoorId))
            {
                var credential = _credentialService.GetCredentialInternal(credentialId);
                if (credential?.CryptoCredentialId == null)
                    continue;
                blacklist.BlacklistedCards.Add(new BlockedCard
                {
                    EncodedId = ByteString.CopyFrom(credential.CryptoCredentialId),
                    Expiration = new Models.Shared.DateTime { UnixDateTime = (uint)Math.Max(0, new DateTimeOffset(credential.ExpirationDate.ToUniversalTime()).ToUnixTimeSeconds()) }
                });
            }
            return new BlacklistBundleSerializer().Serialize(blacklist);
        }

        private LockConfigBundle BuildLockConfig(Door door, int version)
        {
            var lockConfig = new LockConfigBundle
            {
                SystemId = ByteString.CopyFrom(SystemId.ToByteArray()),
                DoorNumber = new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Door, Number = (uint)door.DoorId },
                FirstIn = door.FirstPersonIn.ComputedValue,
                MomentaryUnlockDelay = Seconds(door.UnlockTime.ComputedValue),
                UnlockDelayExtended = Seconds(door.UnlockTimeExtended.ComputedValue),
                DoorHeldOpenDelay = Seconds(door.DoorHeldOpenDetectTime.ComputedValue),
                ExtendedDoorHeldOpen = Seconds(door.DoorHeldOpenDetectTimeExtended.ComputedValue),
                LockBundleVersion = (uint)version,
                BatteryFailureThreshold = (uint)Math.Max(0, App.Configuration.BatteryFailureThreshold),
                BatteryLowPercent = (uint)Math.Max(0, App.Configuration.BatteryLowPercent),
                BatteryCriticalPercent = (uint)Math.Max(0, App.Configuration.BatteryCriticalPercent)
            };
            foreach (var doorGroup in door.AssignedDoorGroups.Where(x => !x.DeleteFlag))
            {
                lockConfig.DoorGroups.Add(new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Zone, Number = (uint)doorGroup.DoorGroupId });
            }
            return lockConfig;
        }

        /// <summary>
        /// A message union of the bundle, encrypted with the door's bundle key (the union's type
        /// stays plain).
        /// </summary>
        private MessageUnionPackage Package(MessageUnion.Types.MessageType type, byte[] bundle, int doorId)
        {
            var key = new DoorKeyManager(DBKey).GetLatestDoorKeyBytes(doorId, DoorKeyType.Bundle);
            var union = new MessageUnion
            {
                Type = type,
                Bundle = ByteString.CopyFrom(key == null ? bundle : Cryptography.Encrypt(bundle, key))
            };
            return new MessageUnionPackage { MessageUnion = ByteString.CopyFrom(new MessageUnionSerializer().Serialize(union)) };
        }

        private static Delay Seconds(int seconds)
        {
            return new Delay { DelayUnits = Delay.Types.Units.Seconds, Delay_ = (uint)Math.Max(0, seconds) };
        }

        private static string Hash(byte[] content)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", "");
            }
        }

        #endregion
    }
}
