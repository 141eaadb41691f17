/*
 * Keeps a local reactive cache of OperatorMPD records, keyed by OperatorMPDId, in step with a
 * remote service. Each operation gets a client from the service factory, calls the service through
 * WithClient, and then applies the result to the cache while holding a static lock. A full list
 * load first fetches all operators so that each record's OperatorUserGuid can be resolved to a
 * display name. It then replaces the whole cache contents in one batch. The async variants run the
 * synchronous methods on the thread pool.
 */
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Splat;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Reactive;
using Sytaro.Core.UI;
namespace Sytaro.LandeLin.Providers
{
    public class OperatorMPDProvider : BaseProvider, IOperatorMPDProvider
    {
        private readonly DynamicData.IObservableCache<OperatorMPD, int> _allObjects;
        IServiceFactory _serviceFactory;
        /// <summary>
        /// Keyed by OperatorMPDId, so AddOrUpdate with an id already present replaces that entry
        /// instead of adding a second one.
        /// </summary>
        private readonly SourceCache<OperatorMPD, int> _sourceCache = new SourceCache<OperatorMPD, int>(d => d.OperatorMPDId);
        /// <summary>
        /// The lock is static, so cache writes are serialized across every instance of the
        /// provider, not only within one.
        /// </summary>
        private static readonly object _locker = new object();

        public OperatorMPDProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            // When no factory is passed, the one registered with Splat's Locator is used.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        /// <summary>
        /// A read-only view of the source cache, so subscribers see every add, update, removal and
        /// reload made by the methods below.
        /// </summary>
        public IObservableCache<OperatorMPD, int> AllObjects => _sourceCache.AsObservableCache();

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                // Blocks the pool thread until the list load finishes; the returned list is
                // discarded because the reload already refilled the cache.
                this.GetOperatorMPDListAsync().Wait();

                return Unit.Default;
            });
        }

        public OperatorMPD GetOperatorMPD(OperatorMPD mpd)
        {
            OperatorMPD _operatorMPD = new OperatorMPD();
            this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
            {
                // The placeholder is overwritten by the service result, which may be null; a null
                // result skips the cache update and is returned as null.
                _operatorMPD = client.GetOperatorMPD(mpd.OperatorMPDId);
                // IsNew is cleared because the record came from the service rather than being
                // created locally.
                if (_operatorMPD != null) _operatorMPD.IsNew = false;
            });

            if (_operatorMPD != null)
            {
                lock (_locker)
                {
                    // The user name is resolved before the record enters the cache, so subscribers
                    // never see the record without it.
                    _operatorMPD = updateOperatorUserName(_operatorMPD);
                    _sourceCache.AddOrUpdate(_operatorMPD);
                }
            }
             return _operatorMPD;
        }
        private OperatorMPD updateOperatorUserName(OperatorMPD operatorMPD)
        {
            this.WithClient(_serviceFactory.CreateClient<IOperatorService>(), (IOperatorService client) =>
            {
                if (operatorMPD.OperatorUserGuid != null)
                {
                    // Blocks on the async lookup with Result, because the WithClient callback is
                    // synchronous.
                    var _OperatorUserName = client.GetOperatorUserNameAsync(operatorMPD.OperatorUserGuid).Result;
                    operatorMPD.OperatorUserName = _OperatorUserName;
                }
                else
                {
                    // A record with no user guid gets the fixed label "Unknown", the same label
                    // the list load uses when no operator matches.
                    operatorMPD.OperatorUserName = "Unknown";
                }
            });
            return operatorMPD;
        }

        public Task<OperatorMPD> GetOperatorMPDAsync(OperatorMPD mpd)
        {
            return Task.Run(() => GetOperatorMPD(mpd));
        }

        public OperatorMPD ResetOperatorMPDCodes(OperatorMPD mpd)
        {
            OperatorMPD _operatorMPD = new OperatorMPD();
            this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
            {
                _operatorMPD = client.ResetOperatorMPDCodes(mpd.OperatorMPDId);
                if (_operatorMPD != null) _operatorMPD.IsNew = false;
            });

            if (_operatorMPD != null)
            {
                lock (_locker)
                {
                    _sourceCache.AddOrUpdate(_operatorMPD);
                }
            }
            return _operatorMPD;
        }

        public Task<OperatorMPD> ResetOperatorMPDCodesAsync(OperatorMPD mpd)
        {
            return Task.Run(() => ResetOperatorMPDCodes(mpd));
        }

        public OperatorMPDConnectionInfo GetOperatorMPDConnectionInfo(int operatorMPDId)
        {
            OperatorMPDConnectionInfo _operatorMPDConnectionInfo = new OperatorMPDConnectionInfo();
            this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
            {
                _operatorMPDConnectionInfo = client.GetOperatorMPDConnectionInfo(operatorMPDId);
            });
            return _operatorMPDConnectionInfo;
        }

        public Task<OperatorMPDConnectionInfo> GetOperatorMPDConnectionInfoAsync(int operatorMPDId)
        {
            return Task.Run(() => GetOperatorMPDConnectionInfo(operatorMPDId));
        }

        public void DeleteOperatorMPD(int operatorMPDId)
        {
            this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
            {
                client.DeleteOperatorMPD(operatorMPDId);
            });
            lock (_locker)
            {
                // The local entry is removed only after the service call has returned.
                _sourceCache.RemoveKey(operatorMPDId);
            }
        }

        public void DeleteOperatorMPDs(IEnumerable<int> operatorMPDIds)
        {
            this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
            {
                client.DeleteOperatorMPDs(operatorMPDIds);
            });
            lock (_locker)
            {
                // Removes every given id from the cache, matching the batch delete on the service.
                _sourceCache.RemoveKeys(operatorMPDIds);
            }
        }

        public Task<IEnumerable<OperatorMPD>> GetOperatorMPDListAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<SimpleGuidKeyValuePair> _operators = null;
                IEnumerable<OperatorMPD> _operatorMPDList = new List<OperatorMPD>();
                this.WithClient(_serviceFactory.CreateClient<IOperatorService>(), (IOperatorService client) =>
                {
                    // The operators are fetched first, because the loop below needs them to
                    // resolve names.
                    _operators = client.GetOperatorsAsSimpleGuidKeyValuePair();
                });

                this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
                {
                    _operatorMPDList = client.GetAllOperatorMPDs();
                    foreach (var mpd in _operatorMPDList)
                    {
                        // This is a linear search of the operator list for each record, so 50
                        // records and 20 operators cost up to 1,000 key comparisons.
                        var _operator = _operators.Where(o => o.Key.Equals(mpd.OperatorUserGuid)).FirstOrDefault();
                        if (_operator != null)
                        {
                            mpd.OperatorUserName = _operator.Value;
                        }
                        else {
                            mpd.OperatorUserName = "Unknown";
                        }
                    }
                });
                
                lock (_locker)
                {
                    // Clear and AddOrUpdate run inside one Edit, so subscribers receive a single
                    // change set. Records that are no longer returned by the service drop out of
                    // the cache, and the rest are re-added.
                    _sourceCache.Edit(sc =>
                    {
                        sc.Clear();
                        sc.AddOrUpdate(_operatorMPDList);
                    });
                }
                return _operatorMPDList;
            });
            
        }

        public Task<GenericSaveEventArgs> SaveOperatorMPDAsync(OperatorMPD operatorMPD)
        {
            return Task.Run(() =>
            {
                // isNew must be taken before the update, because an id of 0 marks an unsaved
                // record and the service returns the record with its assigned id.
                var isNew = operatorMPD.OperatorMPDId == 0;
                GenericSaveEventArgs _savemsg = null;


                this.WithClient(_serviceFactory.CreateClient<IOperatorMPDService>(), (IOperatorMPDService client) =>
                {
                    // The service result replaces the argument, so the later steps work on the
                    // saved record.
                    operatorMPD = client.UpdateOperatorMPD(operatorMPD);
                });
                if (operatorMPD != null) operatorMPD = updateOperatorUserName(operatorMPD);
                if (operatorMPD != null)
                {
                    _savemsg = new GenericSaveEventArgs(operatorMPD, isNew);

                    lock (_locker)
                    {
                        _sourceCache.AddOrUpdate(operatorMPD);
                    }
                }



                if (_savemsg == null)
                {
                    // A failed or empty save still returns event args, carrying a null record and
                    // isNew false, instead of returning null.
                    _savemsg = new GenericSaveEventArgs(null, false);
                }

                return _savemsg;
            });
        }

    }
}
