/*
 * Keeps an observable local cache of operators, keyed by OperatorUserId, matched to a remote
 * operator service, and passes password, role and claim calls through to that service. Every call
 * builds a fresh IOperatorService client from the factory and does its work inside WithClient.
 * Results are captured in locals from the lambda, so they stay null, or become default event args,
 * when the lambda does not assign them. Fetches, saves, registrations and deletes also write to
 * the source cache, so subscribers to All see each change. Async methods wrap the synchronous work
 * in Task.Run.
 */
using DynamicData;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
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
    public class OperatorProvider : BaseProvider, IOperatorProvider {
        /// <summary>
        /// A read-only view of _source: consumers observe it through All, while only this class
        /// changes the source.
        /// </summary>
        private readonly IObservableCache<Operator, int> _all;
        /// <summary>
        /// Groups the view and the source so that Dispose releases both together.
        /// </summary>
        private readonly IDisposable _cleanup;
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Because the cache is keyed by OperatorUserId, AddOrUpdate with an id that is already
        /// present replaces that entry instead of adding a second one.
        /// </summary>
        private readonly ISourceCache<Operator, int> _source = new SourceCache<Operator, int>(d => d.OperatorUserId);
        private static readonly object _locker = new object();

        public OperatorProvider(IServiceFactory serviceFactory = null) : base() {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            // The view has to be created from _source before both are placed into the composite
            // disposable.
            _all = _source.AsObservableCache();
            _cleanup = new CompositeDisposable(_all, _source);
        }

        public IObservableCache<Operator, int> All => _all;

        /// <summary>
        /// Unit.Default only signals that the fetch has finished; the data itself arrives through
        /// All.
        /// </summary>
        public async Task<Unit> RefreshAsync() {
            return await Task.Run(() => {
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Only adds or updates entries. For example, if the cache holds ids 1 and 2 and the server
        /// returns 2 and 3, the cache ends with 1, 2 and 3. An operator deleted elsewhere stays
        /// cached until ClearCache or Remove.
        /// </summary>
        private void GetAndMaintainCache() {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                List<Operator> list = client.GetOperators();
                _source.AddOrUpdate(list);
            });
        }

        public void ClearCache() {
            _source.Clear();
        }

        public void Dispose() {
            _cleanup.Dispose();
        }

        /// <summary>
        /// The server delete runs first; if DeleteOperator throws, the following line does not run
        /// and the cached entry stays.
        /// </summary>
        public void Remove(int id) {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                client.DeleteOperator(id);
                _source.Remove(id);
            });
        }

        /// <summary>
        /// Each id is deleted on the server one at a time, and the cache removal runs only after
        /// every delete has returned. ids is enumerated twice, once in the loop and once for the
        /// cache.
        /// </summary>
        public void RemoveMany(IEnumerable<int> ids) {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                foreach (int id in ids) { client.DeleteOperator(id); }
                _source.Remove(ids);
            });
        }

        /// <summary>
        /// Returns event args holding the saved operator and whether it was new. If the service
        /// returns null, the cache is left untouched and parameterless event args are returned, so
        /// the task never yields null.
        /// </summary>
        public Task<GenericSaveEventArgs> SaveOperatorAsync(Operator o) {
            return Task.Run(() => {
                GenericSaveEventArgs eventArgs = null;

                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                    // Read from the input before the update call: an id of 0 marks a new operator.
                    // The cache key comes from the returned operator, not from o.
                    bool isNew = o.OperatorUserId == 0;
                    Operator savedOperator = client.UpdateOperator(o);
                    if (savedOperator != null) {
                        eventArgs = new GenericSaveEventArgs(savedOperator, isNew);
                        _source.AddOrUpdate(savedOperator);
                    }
                });

                // Replaces a null result with parameterless args, so callers get an object in both
                // cases.
                if (eventArgs == null) {
                    eventArgs = new GenericSaveEventArgs();
                }

                return eventArgs;
            });
        }

        public Task<GenericSaveEventArgs> RegisterAsync(Operator newOperator, string password) {
            return Task.Run(() => Register(newOperator, password));
        }

        /// <summary>
        /// A registration is always reported as new (true). The password goes only to the service
        /// and is not kept here; only the returned operator is cached.
        /// </summary>
        public GenericSaveEventArgs Register(Operator newOperator, string password) {
            GenericSaveEventArgs eventArgs = null;

            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                Operator savedOperator = client.RegisterOperator(newOperator, password);
                if (savedOperator != null) {
                    eventArgs = new GenericSaveEventArgs(savedOperator, true);
                    _source.AddOrUpdate(savedOperator);
                }
            });

            if (eventArgs == null) {
                eventArgs = new GenericSaveEventArgs();
            }

            return eventArgs;
        }

        /// <summary>
        /// Does not touch the cache. The task yields the service's GenericResult, or null if the
        /// lambda never assigned it.
        /// </summary>
        public Task<GenericResult> ChangePasswordAsync(int operatorId, string oldPassword, string newPassword) {
            return Task.Run(() => {
                GenericResult result = null;

                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                    result = client.ChangePassword(operatorId, oldPassword, newPassword);
                });

                return result;
            });
        }

        /// <summary>
        /// Unlike ChangePasswordAsync, no old password is sent; the service call takes only the
        /// operator id and the new password.
        /// </summary>
        public Task<GenericResult> AdminChangePasswordAsync(int operatorId, string newPassword) {
            return Task.Run(() => {
                GenericResult result = null;

                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => {
                    result = client.AdminChangePassword(operatorId, newPassword);
                });

                return result;
            });
        }

        #region Security... Role Management for Operators
        /// <summary>
        /// Role lookups and edits in this region pass straight through to the service and do not
        /// change the operator cache.
        /// </summary>
        public Task<IList<SimpleKeyValuePair>> GetAllRolesAsync() {
            return Task.Run(() => {
                IList<SimpleKeyValuePair> result = null;
                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.GetAllRoles(); });

                return result;
            });
        }

        public Task<IList<string>> GetOperatorRolesAsync(int operatorUserId) {
            return Task.Run(() => {
                IList<string> result = null;
                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.GetOperatorsOperatorRoles(operatorUserId); });

                return result;
            });
        }

        public Task<GenericResult> AddRoleAsync(int operatorUserId, string selectedRole) {
            return Task.Run(() => {
                GenericResult result = null;
                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.AddRole(operatorUserId, selectedRole); });

                return result;
            });
        }

        public Task<GenericResult> RemoveRoleAsync(int operatorUserId, string selectedRole) {
            return Task.Run(() => {
                GenericResult result = null;
                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.RemoveRole(operatorUserId, selectedRole); });

                return result;
            });
        }

        public Task<GenericResult> RemoveRolesAsync(int operatorUserId, string[] roles) {
            return Task.Run(() => {
                GenericResult result = null;
                WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { result = client.RemoveRoles(operatorUserId, roles); });

                return result;
            });
        }

        /// <summary>
        /// Runs synchronously on the calling thread and returns null if the lambda does not assign
        /// a result.
        /// </summary>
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
        /// Returns nothing, so the outcome of the save cannot be seen from this method.
        /// </summary>
        public void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId) {
            WithClient(_serviceFactory.CreateClient<IOperatorService>(), (client) => { client.SaveRoleClaims(moduleRoleClaims, operatorRoleId); });
        }
        #endregion
    }
}
