using Google.Protobuf;
using Google.Protobuf.Collections;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using LandeVex;
using ZalvoLio.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Models.Card;
using CredentialStatus = Sytaro.Core.Enums.CredentialStatus;
using DoorZoneUnion = Models.Card.DoorZoneUnion;
using User = Sytaro.Business.Entities.User;

namespace Sytaro.Business.Managers
{
	[Export(typeof(ICardService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
	[KnownType(typeof(ByteString))]
	public class CardManager : ManagerBase, ICardService, ILoggable
	{
		#region Import 
		[Import]
		IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

		[Import]
		IDataRepositoryFactory _dataRepositoryFactory;

		[Import]
		ITimeScheduleService _timeScheduleService;

		[Import]
		ICredentialService _credentialService;

		[Import]
		UserManager _userManager;

		[Import("SytaroConfigurationLoader.DBKey")]
		public string DBKey;

		[Import]
		private Lazy<ISytaroCloudService> _lazySytaroCloudService { get; set; }

		#endregion Import
		#region Properties

		private Guid _systemId;

		private ByteString _systemIdBytes;

		[Import("SytaroConfigurationLoader.SystemId")]
		public Guid SystemId
		{
			get { return _systemId; }
			set
			{
				_systemId = value;
				_systemIdBytes = GuidHelper.GetUuidByteStringFromGuid(_systemId);
			}
		}

		[Import("SytaroConfigurationLoader.CardEncryptionKey")]
		public string CardEncryptionKey { private get; set; }

		[Import("SytaroConfigurationLoader.CardBuilder_ConcurrentTasks")]
		public int CardBuilderConcurrentTasks { private get; set; }

		public bool IsCacheBuilding
		{
			get
			{
				// The build flag expires an hour (3600 s) after the last start, so a build that
				// hung or threw leaves IsCacheBuilding true for at most that long.
				var buildTimeout = LastCacheBuildStartUnixTime + 3600;
				if (_isCacheBuilding && DateTimeOffset.Now.ToUnixTimeSeconds() > buildTimeout)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, $"Credential cache timeout reached. LastCacheBuildStartUnixTime : {LastCacheBuildStartUnixTime} | buildTimeout {buildTimeout}"));
					// The read clears the flag as a side effect, so a build still running after an
					// hour is reported as not building.
					return _isCacheBuilding = false;
				}

				return _isCacheBuilding;
			}
			private set { _isCacheBuilding = value; }
		}

		public long LastCacheBuildStartUnixTime { get; private set; }

		public long LastCacheBuildEndUnixTime { get; private set; }


		// Cache for storing computed credential configuration hashes
		private static readonly ConcurrentDictionary<int, string> _credentialPropertyHashCache = new ConcurrentDictionary<int, string>();

		// Signature of the time schedule intervals the cached hashes were computed against
		private static string _timeScheduleSignature;

		// Cache for hash collision detection - stores hashes and their corresponding credential IDs
		private static readonly ConcurrentDictionary<string, List<int>> _hashCollisionDetectionCache = new ConcurrentDictionary<string, List<int>>();

		// Performance metrics
		private static long _hashCacheHits = 0;
		private static long _hashCacheMisses = 0;
		private static long _hashCollisionDetections = 0;
		private static readonly object _metricsLock = new object();


		// Enable/disable hash-based change detection optimization
		public bool CredentialBuildPropertyHashEnabled { private get; set; } = true;

		// Enable/disable detailed performance metrics logging
		public bool CredentialBuildDetailedMetricsEnabled { private get; set; } = true;

		#endregion Properties

		#region globals
		bool _isCacheBuilding = false;
		#endregion

		public CardManager()
		{
			Console.WriteLine("CardManager()");
		}

		public CardManager(IRemovableDataRepositoryFactory repositoryFactory, IDataRepositoryFactory dataRepositoryFactory, ITimeScheduleService timeScheduleService, ICredentialService credentialService, UserManager userManager)
		{
			Console.WriteLine("CardManager(....)");
			_removableDataRepositoryFactory = repositoryFactory;
			_dataRepositoryFactory = dataRepositoryFactory;
			_timeScheduleService = timeScheduleService;
			_credentialService = credentialService;
			_userManager = userManager;
		}

		/// <summary>
		/// Computes a hash representation of the credential's configuration-relevant properties.
		/// This hash can be used to detect actual configuration changes vs. timestamp-only updates.
		/// </summary>
		private string ComputeCredentialConfigurationHash(Credential credential, User user, IEnumerable<IPrivilegeItem> privileges)
		{
			// A missing credential or user gives an empty hash. Every such credential shares the
			// same cached value, which shows up as a collision in the detection cache.
			if (credential == null || user == null)
				return string.Empty;

			using (var md5 = MD5.Create())
			{
				var sb = new StringBuilder();

				// Credential properties that affect card configuration
				sb.Append(credential.ModifiedDateTime.Ticks);
				sb.Append(credential.CredentialStatus.ToString());
				sb.Append(credential.Blacklist.ToString());
				sb.Append(credential.ActivationDate.Ticks);
				sb.Append(credential.ExpirationDate.Ticks);
				sb.Append(credential.DeleteFlag.ToString());
				sb.Append(credential.RevalidationDate.Ticks);
				sb.Append(credential.CardLastWrittenDate.Ticks);
				sb.Append(credential.EnableMobileCredential.ToString());
				sb.Append(credential.MPDId);

				// User properties that affect card configuration
				sb.Append(user.ModifiedDateTime.Ticks);
				sb.Append(user.KeyPadCode ?? "");
				sb.Append(user.ExtendedOpening.ToString());
				sb.Append(user.Blocked.ToString());

				// Privilege configuration hash (sorted for consistency)
				if (privileges != null)
				{
					// Privileges are sorted before hashing so that database return order does not
					// change the hash. Adding or removing a field here invalidates every cached
					// hash once.
					var sortedPrivileges = privileges
						.OrderBy(p => p.ItemId)
						.ThenBy(p => p.ItemType.ToString())
						.ThenBy(p => p.TimeScheduleId);

					foreach (var privilege in sortedPrivileges)
					{
						sb.Append(privilege.ItemId);
						sb.Append(privilege.ItemType.ToString());
						sb.Append(privilege.TimeScheduleId);
						sb.Append(privilege.FirstPersonIn.ToString());
						sb.Append(privilege.PassThrough.ToString());
						sb.Append(privilege.Toggle.ToString());
						sb.Append(privilege.Lockdown.ToString());
					}
				}

				// Generate MD5 hash of the complete configuration
				byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
				return SerializationHelper.ByteArrayToHexString(hashBytes);
			}
		}


		/// <summary>
		/// Determines if a credential configuration has actually changed by comparing
		/// the computed hash with the cached hash value. Also detects potential hash collisions.
		/// </summary>
		/// <returns>True if configuration has changed and card needs rebuilding</returns>
		private bool HasCredentialChanged(int credentialId, Credential credential, User user, IEnumerable<IPrivilegeItem> privileges)
		{
			if (!CredentialBuildPropertyHashEnabled)
				return true; // If disabled, always treat as changed (fallback to original behavior)

			var currentHash = ComputeCredentialConfigurationHash(credential, user, privileges);

			// Check if we have a cached hash for this credential
			if (_credentialPropertyHashCache.TryGetValue(credentialId, out var cachedHash))
			{
				if (cachedHash == currentHash)
				{
					// Cache hit - no change detected
					lock (_metricsLock) { _hashCacheHits++; }
					return false;
				}
			}

			// Cache miss or configuration changed - update cache
			_credentialPropertyHashCache[credentialId] = currentHash;
			lock (_metricsLock) { _hashCacheMisses++; }

			// Hash collision detection - check if this hash exists for other credentials
			var credentialsWithSameHash = _hashCollisionDetectionCache.GetOrAdd(currentHash, _ => new List<int>());
			// Each List is locked individually because ConcurrentDictionary protects only the
			// dictionary itself, not the values it holds.
			lock (credentialsWithSameHash)
			{
				if (!credentialsWithSameHash.Contains(credentialId))
				{
					credentialsWithSameHash.Add(credentialId);

					// Log potential hash collision if more than one credential has this hash
					if (credentialsWithSameHash.Count > 1)
					{
						lock (_metricsLock) { _hashCollisionDetections++; }
						this.Log(new LogEntry(LoggingEventType.Warning,
							$"Hash collision detected for hash {currentHash}. CredentialIds: {string.Join(", ", credentialsWithSameHash)}. " +
							"This may indicate identical credential configurations or a hash collision."));
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Builds a signature of all time schedules and their intervals
		/// </summary>
		private static string ComputeTimeScheduleSignature(Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			var sb = new StringBuilder();
			foreach (var ts in timeScheduleCache.OrderBy(k => k.Key))
			{
				sb.Append(ts.Key).Append(':');
				foreach (var ti in ts.Value.TimeIntervals)
				{
					sb.Append(ti.StartTimeMinutes).Append(',').Append(ti.Duration).Append(',')
						.Append(ti.Sunday).Append(ti.Monday).Append(ti.Tuesday).Append(ti.Wednesday)
						.Append(ti.Thursday).Append(ti.Friday).Append(ti.Saturday).Append(ti.Holiday).Append(';');
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets hash cache performance metrics
		/// </summary>
		private (long hits, long misses, long collisions, double hitRate) GetHashCacheMetrics()
		{
			lock (_metricsLock)
			{
				var totalLookups = _hashCacheHits + _hashCacheMisses;
				var hitRate = totalLookups > 0 ? (double)_hashCacheHits / totalLookups : 0.0;
				return (_hashCacheHits, _hashCacheMisses, _hashCollisionDetections, hitRate);
			}
		}

		/// <summary>
		/// Clears the credential property hash cache. Useful for testing or if cache needs to be rebuilt.
		/// </summary>
		public void ClearHashCache()
		{
			_credentialPropertyHashCache.Clear();
			_hashCollisionDetectionCache.Clear();
			lock (_metricsLock)
			{
				_hashCacheHits = 0;
				_hashCacheMisses = 0;
				_hashCollisionDetections = 0;
			}
			this.Log(new LogEntry(LoggingEventType.Warning, "Hash cache cleared - performance will be reduced until cache rebuilds"));
		}

		/// <summary>
		/// Resets performance metrics without clearing the cache
		/// </summary>
		public void ResetHashCacheMetrics()
		{
			lock (_metricsLock)
			{
				_hashCacheHits = 0;
				_hashCacheMisses = 0;
				_hashCollisionDetections = 0;
			}
			this.Log(new LogEntry(LoggingEventType.Information, "Hash cache metrics reset"));
		}


		private class CredentialRequirements
		{
			public Credential Credential { get; set; }
			public User User { get; set; }
			public IEnumerable<AccessPrivilege> CardPrivileges { get; set; }
		}

		private class BatchCredentialData
		{
			public Dictionary<int, CardManager.CredentialRequirements> CredentialRequirements { get; set; } = new Dictionary<int, CardManager.CredentialRequirements>();
			public Dictionary<int, List<IPrivilegeItem>> CredentialPrivileges { get; set; } = new Dictionary<int, List<IPrivilegeItem>>();
			public Dictionary<int, User> Users { get; set; } = new Dictionary<int, User>();
		}

		/// <summary>
		/// Batch loads all data needed for processing multiple credentials in as few queries as possible.
		/// </summary>
		private BatchCredentialData BatchLoadCredentialData(List<Credential> credentials, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			var result = new BatchCredentialData();
			var batchStopwatch = Stopwatch.StartNew();

			try
			{
				var credentialIds = credentials.Select(c => c.CredentialId).ToList();
				var userIds = credentials.Select(c => c.UserId).Distinct().ToList();

				this.Log(new LogEntry(LoggingEventType.Information, $"Batch loading data for {credentialIds.Count} credentials, {userIds.Count} users"));

				// Batch load users
				var userStopwatch = Stopwatch.StartNew();
				var users = BatchLoadUsers(userIds);
				foreach (var user in users)
				{
					result.Users[user.UserId] = user;
				}
				userStopwatch.Stop();

				this.Log(new LogEntry(LoggingEventType.Debug,
					$"Batch loaded {users.Count} users in {userStopwatch.ElapsedMilliseconds}ms"));

				// Batch load all credential privileges
				var privilegeStopwatch = Stopwatch.StartNew();
				var allCredentialPrivileges = BatchLoadAllCredentialPrivileges(credentialIds);

				foreach (var kvp in allCredentialPrivileges)
				{
					result.CredentialPrivileges[kvp.Key] = kvp.Value;
				}
				privilegeStopwatch.Stop();

				this.Log(new LogEntry(LoggingEventType.Debug,
					$"Batch loaded privileges for {allCredentialPrivileges.Count} credentials in {privilegeStopwatch.ElapsedMilliseconds}ms"));


				// Convert batched data to card-ready format for all credentials
				var conversionStopwatch = Stopwatch.StartNew();

				// Track missing data for batch fallback decisions
				var missingUserCredentials = new List<int>();
				var missingCredentialIds = new List<int>();

				foreach (var credential in credentials)
				{
					try
					{
						if (result.Users.TryGetValue(credential.UserId, out var user))
						{
							result.CredentialPrivileges.TryGetValue(credential.CredentialId, out var allPrivileges);
							allPrivileges = allPrivileges ?? new List<IPrivilegeItem>();

							var cardPrivileges = ConvertPrivilegesToCardPrivileges(allPrivileges, timeScheduleCache, user);

							var requirements = new CredentialRequirements
							{
								Credential = credential,
								User = user,
								CardPrivileges = cardPrivileges
							};
							result.CredentialRequirements[credential.CredentialId] = requirements;
						}
						else
						{
							// Track missing users for batch fallback
							missingUserCredentials.Add(credential.UserId);
							missingCredentialIds.Add(credential.CredentialId);
							this.Log(new LogEntry(LoggingEventType.Warning,
								$"User {credential.UserId} not found for credential {credential.CredentialId} in batch data"));
						}
					}
					catch (Exception ex)
					{
						this.Log(new LogEntry(LoggingEventType.Error,
							$"Error processing credential {credential.CredentialId} in batch", ex));
					}
				}

				// If we have missing users, suggest batch fallback approach
				if (missingUserCredentials.Any())
				{
					var uniqueMissingUsers = missingUserCredentials.Distinct().ToList();
					this.Log(new LogEntry(LoggingEventType.Warning,
						$"Batch loading failed for {missingCredentialIds.Count} credentials due to {uniqueMissingUsers.Count} missing users. " +
						$"Sample missing user IDs: {string.Join(", ", uniqueMissingUsers.Take(10))}. " +
						"These credentials will fall back to individual queries."));
				}

				this.Log(new LogEntry(LoggingEventType.Debug,
					$"Batch data stats - Users: {result.Users.Count}, " +
					$"Privileges: {result.CredentialPrivileges.Count}, " +
					$"Requirements: {result.CredentialRequirements.Count}"));

				conversionStopwatch.Stop();

				this.Log(new LogEntry(LoggingEventType.Information,
					$"Batch Query Optimization: Built {result.CredentialRequirements.Count} credential requirements in {conversionStopwatch.ElapsedMilliseconds}ms using batch queries"));
			}
			catch (Exception ex)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Error in batch credential data loading", ex));
			}

			batchStopwatch.Stop();

			this.Log(new LogEntry(LoggingEventType.Information,
				$"Batch credential data loading completed in {batchStopwatch.ElapsedMilliseconds}ms"));

			return result;
		}

		/// <summary>
		/// Batch loads the requested users in a single query.
		/// </summary>
		private List<User> BatchLoadUsers(List<int> userIds)
		{
			try
			{
				using (var context = new CommonModelContext())
				{
					// Load all requested users in a single query
					var users = context.Users
						.Include("Organization")
						.Where(u => userIds.Contains(u.UserId))
						.ToList();

					// Handle organization logic
					var masterOrg = context.Organizations.Where(o => o.IsMaster == true).FirstOrDefault();
					foreach (var user in users)
					{
						if (user.Organization != null)
						{
							user.OrganizationName = user.Organization.Name;
						}
						else if (masterOrg != null)
						{
							user.OrganizationName = masterOrg.Name;
							user.OrganizationGuid = masterOrg.OrganizationGuid;
						}
					}

					this.Log(new LogEntry(LoggingEventType.Debug, $"Batch loaded {users.Count} users out of {userIds.Count} requested"));

					return users;
				}
			}
			catch (Exception ex)
			{
				this.Log(new LogEntry(LoggingEventType.Error, $"Error batch loading users for {userIds.Count} user IDs: {ex.Message}", ex));
				return new List<User>();
			}
		}


		/// <summary>
		/// Batch loads ALL privilege types for multiple credentials using batching limits.
		/// Respects the 1000-record limit to avoid database timeouts with large credential lists.
		/// </summary>
		private Dictionary<int, List<IPrivilegeItem>> BatchLoadAllCredentialPrivileges(List<int> credentialIds)
		{
			var privilegesByCredential = new Dictionary<int, List<IPrivilegeItem>>();
			var batchStopwatch = Stopwatch.StartNew();

			try
			{
				// Initialize empty privilege lists for all credentials
				foreach (var credentialId in credentialIds)
				{
					privilegesByCredential[credentialId] = new List<IPrivilegeItem>();
				}

				var repository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

				// Process credentials in chunks of at most 1000
				var credentialChunks = credentialIds
					.Select((id, index) => new { id, index })
					.GroupBy(x => x.index / 1000)
					.Select(g => g.Select(x => x.id).ToList())
					.ToList();

				this.Log(new LogEntry(LoggingEventType.Debug,
					$"Processing {credentialIds.Count} credentials in {credentialChunks.Count} chunks of {1000}"));

				foreach (var chunk in credentialChunks)
				{
					try
					{
						// Batch load CredentialDoorPrivileges
						var credentialDoorPrivileges = repository.GetAllCredentialDoorPrivilegesBatch(chunk);
						foreach (var kvp in credentialDoorPrivileges)
						{
							// Each access indexes by kvp.Key. A key that was not in the chunk's id
							// list throws KeyNotFoundException, which aborts the rest of that
							// chunk.
							privilegesByCredential[kvp.Key].AddRange(kvp.Value.Cast<IPrivilegeItem>());
						}

						// Batch load CredentialDoorGroupPrivileges
						var credentialDoorGroupPrivileges = repository.GetAllCredentialDoorGroupPrivilegesBatch(chunk);
						foreach (var kvp in credentialDoorGroupPrivileges)
						{
							privilegesByCredential[kvp.Key].AddRange(kvp.Value.Cast<IPrivilegeItem>());
						}

						// Batch load AccessProfileDoorPrivileges
						try
						{
							var accessProfileDoorPrivileges = repository.GetAllAccessProfileDoorPrivilegesBatch(chunk);
							foreach (var kvp in accessProfileDoorPrivileges)
							{
								privilegesByCredential[kvp.Key].AddRange(kvp.Value.Cast<IPrivilegeItem>());
							}
						}
						catch (Exception ex)
						{
							this.Log(new LogEntry(LoggingEventType.Error,
								$"Error loading access profile door privileges for chunk: {ex.Message}", ex));
						}

						// Batch load AccessProfileDoorGroupPrivileges
						try
						{
							var accessProfileDoorGroupPrivileges = repository.GetAllAccessProfileDoorGroupPrivilegesBatch(chunk);
							foreach (var kvp in accessProfileDoorGroupPrivileges)
							{
								privilegesByCredential[kvp.Key].AddRange(kvp.Value.Cast<IPrivilegeItem>());
							}
						}
						catch (Exception ex)
						{
							this.Log(new LogEntry(LoggingEventType.Error,
								$"Error loading access profile door group privileges for chunk: {ex.Message}", ex));
						}
					}
					catch (Exception ex)
					{
						this.Log(new LogEntry(LoggingEventType.Error,
							$"Error processing credential chunk with {chunk.Count} credentials: {ex.Message}", ex));
					}
				}

				batchStopwatch.Stop();
				this.Log(new LogEntry(LoggingEventType.Information,
					$"Batch Privilege Loading: Loaded {privilegesByCredential.Values.Sum(v => v.Count)} total privileges for {credentialIds.Count} credentials in {batchStopwatch.ElapsedMilliseconds}ms"));
			}
			catch (Exception ex)
			{
				this.Log(new LogEntry(LoggingEventType.Error,
					$"BatchLoadAllCredentialPrivileges: Error loading privileges for {credentialIds.Count} credentials - {ex.Message}", ex));

				// Return empty dictionary on error
				var errorResult = new Dictionary<int, List<IPrivilegeItem>>();
				foreach (var credentialId in credentialIds)
				{
					errorResult[credentialId] = new List<IPrivilegeItem>();
				}
				return errorResult;
			}

			return privilegesByCredential;
		}



		/// <summary>
		/// Converts privilege items to card AccessPrivilege format using shared time schedule cache.
		/// </summary>
		private IEnumerable<AccessPrivilege> ConvertPrivilegesToCardPrivileges(
			IEnumerable<IPrivilegeItem> privileges,
			Dictionary<int, TimeSchedule> timeScheduleCache, User user)
		{
			return privileges
				.Where(p => p.TimeScheduleId != 0)
				.Select(privilege =>
				{
					var accessPrivilege = new AccessPrivilege
					{
						DoorOrZone = new DoorZoneUnion
						{
							Type = privilege.ItemType == PrivilegeItemType.Door
								? DoorZoneUnion.Types.DZType.Door
								: DoorZoneUnion.Types.DZType.Zone,
							Number = (uint)privilege.ItemId
						},
						Attributes = new Attributes
						{
							LockDownEnable = privilege.Lockdown,
							LockDownCancel = privilege.Lockdown,
							FirstIn = privilege.FirstPersonIn,
							Normal = true,
							PassThrough = privilege.PassThrough,
							Toggle = privilege.Toggle,
							Extended = user.ExtendedOpening
						}
					};

					// Convert time schedule using cached data
					if (timeScheduleCache.TryGetValue(privilege.TimeScheduleId, out var timeSchedule))
					{
						var accessIntervals = timeSchedule.TimeIntervals.Select(ti => new AccessInterval
						{
							StartTime = (uint)ti.StartTimeMinutes,
							Duration = (uint)ti.Duration,
							Sunday = ti.Sunday,
							Monday = ti.Monday,
							Tuesday = ti.Tuesday,
							Wednesday = ti.Wednesday,
							Thursday = ti.Thursday,
							Friday = ti.Friday,
							Saturday = ti.Saturday,
							Holiday = ti.Holiday
						});

						accessPrivilege.AccessIntervals.Add(accessIntervals);
						return accessPrivilege;
					}

					return null;
				})
				.Where(p => p != null);
		}


		/// <summary>
		/// Builds a time schedule cache to avoid repeated DB queries for the same time schedule IDs
		/// </summary>
		public Dictionary<int, TimeSchedule> BuildTimeScheduleCache()
		{
			var allTimeSchedules = _timeScheduleService.GetTimeSchedulesWithIntervals();
			return allTimeSchedules.ToDictionary(ts => ts.TimeScheduleId, ts => ts);
		}

		/// <summary>
		/// Gets the count of active credentials that would be built
		/// </summary>
		public int GetActiveCredentialCount()
		{
			// Use the repository directly - no need for service layer
			var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
			// A credential can count twice, once for its standard crypto id and once for a valid
			// mobile credential, matching the two card updates it can produce.
			var credentials = credentialRepository.GetAllCredentialsForControllerProcessing();
			if (credentials == null)
				return 0;

			int count = 0;
			foreach (var credential in credentials)
			{
				// Count normal credentials
				if (credential.CryptoCredentialId != null)
				{
					count++;
				}
				// Count mobile credentials
				if (credential.IsValidMobileCredential())
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Builds all active card updates using the original sequential approach
		/// Use this version to maintain exact compatibility with existing behavior
		/// </summary>
		/// <returns>A list of all active credentials represented as CardUpdates</returns>
		public IList<CardUpdates> BuildAllActiveCardUpdates_PreviousVersion()
		{
			var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
			var cardUpdatesList = new List<CardUpdates>();
			var credentials = credentialRepository.GetAllCredentialsForControllerProcessing();
			var timeScheduleCache = BuildTimeScheduleCache();
			foreach (var credential in credentials)
			{
				try
				{
					// Standard credential card updates

					if (credential.CryptoCredentialId != null)
						cardUpdatesList.Add(BuildCardUpdates(credential.CredentialId, timeScheduleCache));

					// Mobile credential card updates
					if (credential.IsValidMobileCredential())
					{
						var updates = BuildMobileCredCardUpdatesForController(credential.CredentialId);
						if (updates != null)
						{
							cardUpdatesList.Add(updates);
						}
						else
						{
							this.Log(new LogEntry(LoggingEventType.Error, $"Build Mobile Credential failed for {credential.CredentialId}"));
						}
					}
				}
				catch (Exception ex)
				{
					this.Log($"Error building credential for controller: {ex.Message} ");
				}
			}

			return cardUpdatesList;
		}

		/// <summary>
		/// Builds all active card updates, processing the credentials concurrently
		/// </summary>
		/// <returns>A list of all active credentials represented as CardUpdates</returns>
		public IList<CardUpdates> BuildAllActiveCardUpdates()
		{
			// If the build throws, IsCacheBuilding is never reset here and only clears through the
			// one-hour timeout in its getter.
			IsCacheBuilding = true;
			this.LastCacheBuildStartUnixTime = DateTimeOffset.Now.ToUnixTimeSeconds();
			this.Log($"BuildAllActiveCardUpdates started ({LastCacheBuildStartUnixTime})");
			var credentialRepository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
			var cardUpdatesList = new List<CardUpdates>();
			var credentials = credentialRepository.GetAllCredentialsForControllerProcessing().ToList();
			this.Log(new LogEntry(LoggingEventType.Information, $"Processing {credentials.Count} credentials with {CardBuilderConcurrentTasks} concurrent tasks"));


			var timeScheduleCache = BuildTimeScheduleCache();
			cardUpdatesList = TryBuildCardUpdate(credentials, timeScheduleCache);

			LastCacheBuildEndUnixTime = DateTimeOffset.Now.ToUnixTimeSeconds();
			IsCacheBuilding = false;

			// Log detailed performance metrics
			if (CredentialBuildDetailedMetricsEnabled)
			{
				var cacheMetrics = GetHashCacheMetrics();
				var (hits, misses, collisions, hitRate) = cacheMetrics;

				this.Log(new LogEntry(LoggingEventType.Information,

					$"Credential Cache Performance - Total: {credentials.Count}, Built: {cardUpdatesList.Count}, " +
					$"Hash Cache Hit Rate: {hitRate:P2} ({hits} hits, {misses} misses), " +
					$"Collisions: {collisions}, Total Time: {LastCacheBuildEndUnixTime - LastCacheBuildStartUnixTime} seconds"));
			}
			else
			{
				this.Log($"Credential Cache finished building. Total time {LastCacheBuildEndUnixTime - LastCacheBuildStartUnixTime} seconds (Start: {LastCacheBuildStartUnixTime} End: {LastCacheBuildEndUnixTime})");
			}
			return cardUpdatesList;
		}

		private List<CardUpdates> TryBuildCardUpdate(List<Credential> credentials, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			int credentialsBuilt = 0;
			int credentialsSkipped = 0;


			// Cached hashes do not cover schedule intervals, so drop them when any schedule changes
			var scheduleSignature = ComputeTimeScheduleSignature(timeScheduleCache);
			if (_timeScheduleSignature != scheduleSignature)
			{
				_credentialPropertyHashCache.Clear();
				_timeScheduleSignature = scheduleSignature;
			}

			// PERFORMANCE OPTIMIZATION: Batch load all credential data upfront using shared timeScheduleCache
			var batchData = BatchLoadCredentialData(credentials, timeScheduleCache);

			// At most CardBuilderConcurrentTasks credentials run at once. Each task returns its
			// own list, and the lists are flattened, so output order is not guaranteed to follow
			// the input.
			return AsyncHelper.ProcessAndYield(
				credentials,
				CardBuilderConcurrentTasks,
				(credential, ct) => Task.Run(() =>
				{
					var cardUpdatesList = new List<CardUpdates>();
					try
					{
						if (credential.CryptoCredentialId != null)
						{
							// Use batched data instead of individual queries
							batchData.CredentialRequirements.TryGetValue(credential.CredentialId, out var requirements);
							batchData.CredentialPrivileges.TryGetValue(credential.CredentialId, out var batchedPrivileges);
							var privileges = batchedPrivileges != null? batchedPrivileges.ToList():null;

							// If batching didn't work (requirements is null), fall back to individual query for compatibility
							if (requirements == null)
							{
								this.Log(new LogEntry(LoggingEventType.Warning,
									$"Batch load failed for credential {credential.CredentialId}, falling back to individual query"));

								try
								{
									requirements = GetCredentialRequirements(credential.CredentialId, timeScheduleCache);
								}
								catch (Exception fallbackEx)
								{
									this.Log(new LogEntry(LoggingEventType.Error,
										$"Individual fallback query also failed for credential {credential.CredentialId}: {fallbackEx.Message}"));
									return cardUpdatesList; // Skip this credential
								}
							}

							// Handle batched privilege data - could be empty or null
							if (privileges == null)
							{
								// Only valid credentials need their privileges
								bool shouldCheckPrivileges = !credential.Blacklist &&
																			!credential.DeleteFlag &&
																			credential.CredentialStatus == CredentialStatus.Active;

								if (shouldCheckPrivileges)
								{
									this.Log(new LogEntry(LoggingEventType.Warning,
										$"Batch privilege load failed for credential {credential.CredentialId}, falling back to individual query"));

									try
									{
										privileges = _credentialService.GetAllPrivileges(credential.CredentialId).ToList();
									}
									catch (Exception fallbackEx)
									{
										this.Log(new LogEntry(LoggingEventType.Error,
											$"Individual privilege fallback query also failed for credential {credential.CredentialId}: {fallbackEx.Message}"));
										privileges = new List<IPrivilegeItem>(); // Empty list as last resort
									}
								}
								else
								{
									privileges = new List<IPrivilegeItem>(); // Invalid credential - valid empty list
								}
							}

							// Hash-based change detection optimization - using batched data
							var hasChanges = HasCredentialChanged(credential.CredentialId, requirements.Credential, requirements.User, privileges);

							if (hasChanges)
							{
								// Even after the hash check passes, the card is rebuilt with fresh
								// per-credential queries; the batched requirements are used only
								// for change detection.
								var cardUpdates = BuildCardUpdates(credential.CredentialId, timeScheduleCache);
								if (cardUpdates != null)
								{
									cardUpdatesList.Add(cardUpdates);
									Interlocked.Increment(ref credentialsBuilt);
								}
								else
								{
									_credentialPropertyHashCache.TryRemove(credential.CredentialId, out _);
								}
							}
							else
							{
								Interlocked.Increment(ref credentialsSkipped);
							}
						}

						if (credential.IsValidMobileCredential())
						{
							var updates = BuildMobileCredCardUpdatesForController(credential.CredentialId);
							if (updates != null)
							{
								cardUpdatesList.Add(updates);
								// This increment is not interlocked, unlike the others, so counts
								// from concurrent tasks may be lost.
								credentialsBuilt++;
							}
							else
							{
								this.Log(new LogEntry(LoggingEventType.Error, $"Build Mobile Credential failed for {credential.CredentialId}"));
							}
							this.Log($"Added credential: Name - {credential.Name}, CredentialId - {credential.CredentialId} ");
						}
					}
					catch (Exception ex)
					{
						this.Log($"Error building credential for controller: {ex.Message} ");
						_credentialPropertyHashCache.TryRemove(credential.CredentialId, out _);
					}
					return cardUpdatesList;
				}), default(System.Threading.CancellationToken)).SelectMany(x => x).ToList();
		}

		/// <summary>
		/// Builds a mobile credential cardUpdate for given credential id.
		/// </summary>
		public CardUpdates BuildMobileCredCardUpdatesForController(int credentialId)
		{
			var updates = _lazySytaroCloudService.Value.GetMobileCredentialCardUpdatesForCredentialId(credentialId);
			if (updates != null)
			{
				// Mark the crypto id as a mobile credential
				CryptoIdHelper.SetCryptoCredentialIdAsMobile(updates.CryptoIdCredentialId);
				updates.CryptoIdCredentialIdString = SerializationHelper.ToHexString(updates.CryptoIdCredentialId);

				return updates;
			}
			return null;
		}

		/// <summary>
		/// Builds card updates for given credential id.
		/// </summary>
		public CardUpdates BuildCardUpdates(int credentialId)
		{
			var timeScheduleCache = BuildTimeScheduleCache();
			return BuildCardUpdates(credentialId, timeScheduleCache);
		}

		/// <summary>
		/// Builds card updates for given credential id using a shared time schedule cache.
		/// This overload reduces database queries by reusing a pre-built cache across multiple credential builds.
		/// </summary>
		/// <param name="credentialId">The credential ID to build card updates for</param>
		/// <param name="timeScheduleCache">Pre-built cache of time schedules to avoid repeated DB queries</param>
		public CardUpdates BuildCardUpdates(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			return BuildCardUpdates(credentialId, timeScheduleCache, null);
		}

		/// <summary>
		/// Builds all card updates (standard and mobile) for a credential ID.
		/// Mobile credential builds will not return a cardUpdate if servers are unreachable.
		/// </summary>
		/// <param name="credentialId">The standard credential ID to build card updates for</param>
		/// <param name="timeScheduleCache">Pre-built cache of time schedules</param>
		/// <returns>List of card updates</returns>
		public IList<CardUpdates> BuildAllCardUpdatesForCredentialId(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			List<CardUpdates> cardUpdatesList = new List<CardUpdates>();

			// Standard credential card updates
			var standardUpdates = BuildCardUpdates(credentialId, timeScheduleCache);
			if (standardUpdates != null)
			{
				cardUpdatesList.Add(standardUpdates);
			}

			// Mobile credential card updates
			var mobileUpdates = BuildMobileCredCardUpdatesForController(credentialId);
			if (mobileUpdates != null)
			{
				cardUpdatesList.Add(mobileUpdates);
			}

			return cardUpdatesList;
		}

		/// <summary>
		/// Builds card updates for given credential id using override crypto id and revalidation date (used for mobile credentials).
		/// </summary>
		public CardUpdates BuildCardUpdates(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache, byte[] overrideCryptoCredentialId = null, DateTime? overrideRevalidationDate = null)
		{

			var stopwatch = new System.Diagnostics.Stopwatch();
			stopwatch.Start();

			bool isCryptoCredentialValid = true;

			// Warn when no time schedule cache was supplied
			if (timeScheduleCache == null)
			{
				this.Log("Time Schedule cache is EMPTY!");
			}

			// Get all the privileges we will need for the cardUpdate to build.
			CredentialRequirements requirements = GetCredentialRequirements(credentialId, timeScheduleCache);
			Credential credential = requirements.Credential;
			User user = requirements.User;

			bool credentialValid = !credential.DeleteFlag && credential.CredentialStatus == CredentialStatus.Active && !credential.Blacklist;

			// Card and app must have matching card privileges and revalidation date for cards to update properly.
			IEnumerable<AccessPrivilege> cardPrivileges = new List<AccessPrivilege>();
			// Invalid credentials (deleted, blacklisted or not Issued) are written with an empty
			// privilege list and forced HasChanges, so the card is rewritten to strip access.
			if (credentialValid)
			{
				cardPrivileges = requirements.CardPrivileges;
			}
			else
			{
				credential.HasChanges = true;
			}

			///
			/// Credential Card file protobuf conversion
			///

			var cryptoCredentialId = overrideCryptoCredentialId ?? credential.CryptoCredentialId;
			// With no crypto id, a placeholder id is made from four 0xFF bytes followed by the
			// four bytes of CredentialId with their order reversed. The card is still built but
			// marked IsValid = false.
			if (cryptoCredentialId == null)
			{
				List<byte> ids = new List<byte>();
				ids.Add(255);
				ids.Add(255);
				ids.Add(255);
				ids.Add(255);
				// BitConverter output is reversed, which on a little-endian machine gives
				// big-endian order: CredentialId 258 becomes 00 00 01 02.
				ids.AddRange(BitConverter.GetBytes(credential.CredentialId).Reverse());
				isCryptoCredentialValid = false; // We want to flag credentials that are generating invalid crypto ids
				this.Log(new LogEntry(LoggingEventType.Error, $"Unable to assign crypto id. System may have exceeded mobile credential allotment. Invalid id created. {credential.Name} (CredentialId: {credential.CredentialId} | ExternalId: {credential.ExternalId} )"));
				cryptoCredentialId = ids.ToArray();
			}

			// The card key is derived per crypto id, so the override id (mobile) or the
			// placeholder id changes the key the files are encrypted with.
			var derivedKey = CardCryptography.GetDerivedKey(CardEncryptionKey, cryptoCredentialId);
			var encryptCard = true;
			// Positions not covered by the keypad code stay 1, so a missing or empty code yields
			// the PIN 1,1,1,1 and a code of "12" yields 1,2,1,1. Only the first four characters
			// are used.
			var pin = new byte[] { 1, 1, 1, 1 };
			var userPin = user.KeyPadCode ?? "";
			var pinLength = Math.Min(pin.Length, userPin.Length);
			try
			{
				for (var i = 0; i < pinLength; i++)
				{
					// Each keypad character becomes one byte with its digit value; a non-digit
					// throws partway through, leaving the digits already copied and 1 in the
					// remaining positions, and the build continues.
					pin[i] = (byte)Convert.ToInt32(userPin[i].ToString());
				}
			}
			catch (Exception exception)
			{
				this.Log($"Invalid pin while building a credential: {exception.Message} ");
			}

			var cardUser = new Models.Card.User
			{
				FormatVersion = 1,
				SystemId = _systemIdBytes,
				EncodedId = ByteString.CopyFrom(credential.GetEncodedId()),
				OidBitCount = 0,
				Oid = ByteString.CopyFrom(new byte[16]),
				ActivationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(credential.ActivationDate) },
				ExpirationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(credential.ExpirationDate) },
				Pin = ByteString.CopyFrom(pin)
			};

			bool usePreciseActivationTime = Entities.App.Configuration.EnablePreciseCredentialActivation;
			if (usePreciseActivationTime)
			{
				cardUser.ActivationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(credential.ActivationDate) };
			}
			else
			{
				// Legacy mode adds the local zone's base UTC offset in seconds, ignoring daylight
				// saving. For example, UTC-5 subtracts 18000 seconds. A negative total wraps when
				// cast to uint.
				var legacyActivationDateUtc = (uint)(DateHelper.GetSecondsFromEpochUint32(credential.ActivationDate) + TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds);
				cardUser.ActivationDate = new Models.Shared.DateTime() { UnixDateTime = legacyActivationDateUtc };
			}

			DateTime revalidationDate = overrideRevalidationDate ?? user.GetRevalidationDate();

			var repository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
			bool emergencyResponder = repository.CheckForEmergencyResponderAccessProfile(credentialId);
			if (emergencyResponder)
			{
				// Emergency responder cards get a revalidation date at the far end of the unsigned
				// 32-bit Unix seconds range, the largest date UnixDateTime can hold here.
				revalidationDate = new DateTime(2106, 2, 7);
			}

			var cardPrivilege = new Privileges();
			// The date is relabelled as UTC without conversion, so a local value is written as
			// though it were already UTC.
			var cardRevalidatedDateTimeUTC = DateTime.SpecifyKind(revalidationDate, DateTimeKind.Utc);
			cardPrivilege.RevalidationDate = new Models.Shared.DateTime { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(cardRevalidatedDateTimeUTC) };
			cardPrivilege.AccessPrivileges.Add(cardPrivileges);

			// Both encrypted and plain-text copies of each file are built. The CRCs are taken over
			// the encrypted bytes only.
			var encryptedUserFile = ProtoBufCaster.CreateUserFile(cardUser, encryptCard ? derivedKey : null);
			var encryptedPrivilegeFile = ProtoBufCaster.CreatePrivilegeFile(cardPrivilege, encryptCard ? derivedKey : null);

			var userFile = ProtoBufCaster.CreateUserFile(cardUser, null);
			var privilegeFile = ProtoBufCaster.CreatePrivilegeFile(cardPrivilege, null);



			var cardUpdates = new CardUpdates(encryptCard);
			cardUpdates.CredentialId = credential.CredentialId;
			cardUpdates.UserFile = encryptedUserFile;
			cardUpdates.UserFileCRC = CRC.GetCrcBytes(CRC.CalculateCrc16(encryptedUserFile));
			cardUpdates.UserFilePlainText = userFile;
			cardUpdates.PrivilegeFile = encryptedPrivilegeFile;
			cardUpdates.PrivilegeFileCRC = CRC.GetCrcBytes(CRC.CalculateCrc16(encryptedPrivilegeFile));
			cardUpdates.PrivilegeFilePlainText = privilegeFile;
			cardUpdates.HasChanges = credential.HasChanges;
			cardUpdates.LastModified = credential.ModifiedDateTime;
			cardUpdates.IsValid = isCryptoCredentialValid;
			cardUpdates.RevalidationDate = revalidationDate;
			cardUpdates.CryptoIdCredentialId = cryptoCredentialId;
			cardUpdates.CryptoIdCredentialIdString = SerializationHelper.ToHexString(cryptoCredentialId);
			// Stop stopwatch and log elapsed time
			stopwatch.Stop();

			if (overrideCryptoCredentialId != null)
			{
				this.Log(new LogEntry(LoggingEventType.Trace, $"  CardUpdate Built for Mobile Credential {(cryptoCredentialId == null ? "UNKNOWN" : BitConverter.ToString(cryptoCredentialId))}. Time to build {stopwatch.ElapsedMilliseconds} milliseconds. "));
			}

			return cardUpdates;
		}


		/// <summary>
		/// The card of the credential, with the time schedules as they are now.
		/// </summary>
		public byte[] BuildCard(int credentialId)
		{
			return BuildCard(credentialId, BuildTimeScheduleCache());
		}

		/// <summary>
		/// Creates a byte array of a card for a given credential Id. This method is used to create cards for the card designer and test card cmd-line.
		/// Important Note: Currently the card update process uses BuildCardUpdates() To create card bytes for the controller.
		/// All changes to BuildCard() or its pipeline need to be duplicated to BuildCardUpdates()
		/// </summary>
		/// <param name="credentialId">Id of the credential</param>
		/// <param name="timeScheduleCache">The time schedule cache used to convert the privileges.</param>
		/// <returns>byte array of a credential card</returns>
		public byte[] BuildCard(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			var requirements = GetCredentialRequirements(credentialId, timeScheduleCache);
			Credential credential = requirements.Credential;
			User user = requirements.User;

			var cardPrivileges = requirements.CardPrivileges;

			var cardFile = new Card();

			var pin = new byte[4];
			// Unlike BuildCardUpdates, a missing code here becomes "1111", an empty code gives all
			// zero bytes, and a non-digit throws out of the method.
			string keyPadCode = user.KeyPadCode ?? "1111";
			var pinLength = Math.Min(pin.Length, keyPadCode.Length);
			for (var i = 0; i < pinLength; i++)
			{
				pin[i] = (byte)Convert.ToInt32(keyPadCode[i].ToString());
			}

			// The encoded id is the 8-byte big-endian CredentialId, not credential.GetEncodedId().
			// This card is unencrypted and uses unadjusted activation time, no emergency responder
			// date and no crypto id.
			var encodedId = BitConverter.GetBytes((long)credential.CredentialId);
			if (BitConverter.IsLittleEndian)
			{
				encodedId = encodedId.Reverse().ToArray();
			}

			cardFile.User = new Models.Card.User
			{
				FormatVersion = 1,
				SystemId = _systemIdBytes,
				EncodedId = ByteString.CopyFrom(encodedId),
				OidBitCount = 0,
				Oid = ByteString.CopyFrom(new byte[16]),
				ActivationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(credential.ActivationDate) },
				ExpirationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(credential.ExpirationDate) },
				Pin = ByteString.CopyFrom(pin),
			};

			DateTime revalidationDate = user.GetRevalidationDate();
			cardFile.Privileges = new Privileges
			{
				RevalidationDate = new Models.Shared.DateTime() { UnixDateTime = DateHelper.GetSecondsFromEpochUint32(revalidationDate) }
			};
			cardFile.Privileges.AccessPrivileges.Add(cardPrivileges);

			return cardFile.ToByteArray();
		}

		/// <summary>
		/// Gets all of a credential's requirements (user and card privileges) for building a card
		/// </summary>
		/// <param name="credentialId">The credential id.</param>
		/// <param name="timeScheduleCache">The time schedule cache so we don't have to call to DB for every  new timeSchedule.</param>
		private CredentialRequirements GetCredentialRequirements(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache)
		{
			Credential credential = _credentialService.GetCredential(credentialId);
			if (credential == null)
			{
				// A missing credential throws rather than returning null. Callers in the build
				// loop catch the exception and skip the credential.
				throw new Exception("A Credential could not be found with the id: " + credentialId);
			}

			// Only valid credentials get privileges
			IEnumerable<IPrivilegeItem> missingPrivileges = new List<IPrivilegeItem>();

			if (!credential.Blacklist && !credential.DeleteFlag && credential.CredentialStatus == CredentialStatus.Active)
			{
				missingPrivileges = _credentialService.GetAllPrivileges(credentialId);
			}

			// Get the user
			User user = _userManager.GetUser(credential.UserId);

			// Convert the privileges and their time schedules

			IEnumerable<AccessPrivilege> missingCardPrivileges = missingPrivileges.Where(p => p.TimeScheduleId != 0).Select(privilege =>
			{

				var accessPrivilege = new AccessPrivilege()
				{
					DoorOrZone = new Models.Card.DoorZoneUnion()
					{
						Type = privilege.ItemType == Core.Enums.PrivilegeItemType.Door ? Models.Card.DoorZoneUnion.Types.DZType.Door : Models.Card.DoorZoneUnion.Types.DZType.Zone,
						Number = (uint)privilege.ItemId
					},
					Attributes = new Models.Card.Attributes()
					{
						LockDownEnable = privilege.Lockdown,
						LockDownCancel = privilege.Lockdown,
						FirstIn = privilege.FirstPersonIn,
						Normal = true,
						PassThrough = privilege.PassThrough,
						Toggle = privilege.Toggle,
						Extended = user.ExtendedOpening
					}
				};

				TimeSchedule timeSchedule = null;
				// A null cache throws here when there are privileges to convert; BuildCardUpdates
				// only logs that case before calling in.
				var timeScheduleFound = timeScheduleCache.TryGetValue(privilege.TimeScheduleId, out timeSchedule);
				if (timeScheduleFound)
				{
					var accessIntervals = timeSchedule.TimeIntervals.Select(ti =>
					{
						return new AccessInterval()
						{
							StartTime = (uint)ti.StartTimeMinutes,
							Duration = (uint)ti.Duration,
							Sunday = ti.Sunday,
							Monday = ti.Monday,
							Tuesday = ti.Tuesday,
							Wednesday = ti.Wednesday,
							Thursday = ti.Thursday,
							Friday = ti.Friday,
							Saturday = ti.Saturday,
							Holiday = ti.Holiday
						};
					});
					accessPrivilege.AccessIntervals.Add(accessIntervals);
				}
				else
				{
					//Dont include bad privs
					return null;
				}
				return accessPrivilege;
			}).Where(p => p != null);

			return new CredentialRequirements
			{
				Credential = credential,
				User = user,
				CardPrivileges = missingCardPrivileges
			};
		}



		/// <summary>
		/// Sets the has changes property of the credential with a given crypto Id.
		/// </summary>
		/// <param name="cryptoCredentialId">The credential's crypto id.</param>
		/// <param name="hasChanges">Whether the credential has changes.</param>
		/// <returns>The updated credential if one is found by the crypto id.</returns>
		public Credential SetCredentialCardHasChanges(byte[] cryptoCredentialId, bool hasChanges, bool useSilentUpdate, DateTime? newRevalidationDate = null)
		{
			Credential cred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredentialId);
			if (cred == null)
			{
				this.Log(new LogEntry(LoggingEventType.Error, $"  Card information was returned for a crypto id that does not exist in the system."));
				return null;
			}
			// The credential is fetched again by id after the crypto id lookup, and that second
			// copy is the one updated.
			var credential = _credentialService.GetCredential(cred.CredentialId);
			if (credential != null)
			{
				// CardLastWrittenDate is stamped only when the card reports no pending changes.
				// Because that field is part of the change hash, the next build rebuilds the card
				// once.
				if (!hasChanges)
				{
					credential.CardLastWrittenDate = DateTime.UtcNow;
				}
				var repository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
				credential.HasChanges = hasChanges;
				if (newRevalidationDate.HasValue)
				{
					credential.RevalidationDate = newRevalidationDate.Value;
				}
				if (useSilentUpdate)
					credential = repository.SilentUpdate(credential);
				else
					credential = repository.Update(credential);
			}
			else
			{
				this.Log(new LogEntry(LoggingEventType.Error, $"Card information was returned for a crypto id that does not exist in the system."));
			}

			return credential;
		}



	}
}
