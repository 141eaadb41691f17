/*
 * Keeps an observable local cache of operator roles, keyed by OperatorRoleId, matched to the
 * operator service, and passes role-claim reads and saves through to that service. Each call
 * builds a fresh IOperatorService client and works inside WithClient. Refresh goes through
 * GetOperatorRoles and skips a null list; saves and deletes update the source cache, so
 * subscribers to All see the change. Async methods wrap the synchronous ones in Task.Run.
 */
using DynamicData;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.UI;

using Splat;

using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers {
    public class OperatorRoleProvider : BaseProvider, IOperatorRoleProvider {
        private readonly IObservableCache<OperatorRole, int> _all;
        private readonly IDisposable _cleanup;
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Because the cache is keyed by OperatorRoleId, saving a role with an id that is already
        /// cached replaces that entry.
        /// </summary>
        private readonly ISourceCache<OperatorRole, int> _source = new SourceCache<OperatorRole, int>(d => d.OperatorRoleId);
        private static readonly object _locker = new object();

        public OperatorRoleProvider(IServiceFactory serviceFactory = null) : base() {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            // All exposes this read-only view, while only this class changes _source.
            _all = _source.AsObservableCache();
            _cleanup = new CompositeDisposable(_all, _source);
        }

        public IObservableCache<OperatorRole, int> All => _all;

        /// <summary>
        /// The service delete comes first; if it throws, the cached role is not removed.
        /// </summary>
        public void Remove(int operatorRoleId) {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                client.DeleteOperatorRole(operatorRoleId);
                _source.Remove(operatorRoleId);
            });
        }

        /// <summary>
        /// Starts with an empty list, so the method returns an empty list rather than null if the
        /// lambda never runs; the client's own result, which may be null, replaces it.
        /// </summary>
        public IEnumerable<OperatorRole> GetOperatorRoles() {
            IEnumerable<OperatorRole> roles = new List<OperatorRole>();

            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                roles = client.GetOperatorRoles();
            });

            return roles;
        }

        public Task<IEnumerable<OperatorRole>> GetOperatorRolesAsync() {
            return Task.Run(() => {
                return GetOperatorRoles();
            });
        }

        public async Task<Unit> RefreshAsync() {
            return await Task.Run(() => {
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Adds or updates entries only, so roles deleted elsewhere stay cached until ClearCache.
        /// The null check protects the cache from a null service result.
        /// </summary>
        private void GetAndMaintainCache() {
            IEnumerable<OperatorRole> list = GetOperatorRoles();
            if (list != null)
                _source.AddOrUpdate(list);
        }

        public void ClearCache() {
            _source.Clear();
        }

        public void Dispose() {
        }

        /// <summary>
        /// An id of 0 on the input marks a new role. A null result from the service leaves the
        /// cache as it is and yields parameterless event args.
        /// </summary>
        public Task<GenericSaveEventArgs> SaveOperatorRoleAsync(OperatorRole operatorRole) {
            return Task.Run(() => {
                GenericSaveEventArgs eventArgs = null;

                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                    bool isNew = operatorRole.OperatorRoleId == 0;
                    OperatorRole savedOperatorRole = client.UpdateOperatorRole(operatorRole);
                    if (savedOperatorRole != null) {
                        eventArgs = new GenericSaveEventArgs(savedOperatorRole, isNew);
                        _source.AddOrUpdate(savedOperatorRole);
                    }
                });

                if (eventArgs == null) {
                    eventArgs = new GenericSaveEventArgs();
                }

                return eventArgs;
            });
        }

        /// <summary>
        /// Claims are fetched from the service each time and are not cached here.
        /// </summary>
        public Task<IEnumerable<Claim>> GetOperatorRoleClaimsForRoleAsync(int roleId) {
            return Task.Run(() => {
                return GetOperatorRoleClaimsForRole(roleId);
            });
        }

        public IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId) {
            IEnumerable<Claim> result = null;
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.GetOperatorRoleClaimsForRole(roleId); });
            return result;
        }

        public List<Guid> GetAllOrganizationGuids() {
            List<Guid> result = null;
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.GetAllOrganizationGuids(); });
            return result;
        }

        /// <summary>
        /// The task completes with Unit.Default after the synchronous save returns.
        /// </summary>
        public Task<Unit> SaveRoleClaimsAsync(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId) {
            return Task.Run(() => {
                SaveRoleClaims(moduleRoleClaims, operatorRoleId);
                return Unit.Default;
            });
        }

        public void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId) {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { client.SaveRoleClaims(moduleRoleClaims, operatorRoleId); });
        }
    }
}
