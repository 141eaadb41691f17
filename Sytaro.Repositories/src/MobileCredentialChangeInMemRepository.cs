/*
 * Keeps pending mobile credential changes in process memory rather than in a database, behind the
 * IMobileCredentialChangeRepository contract. All instances share one static dictionary keyed by
 * change id, and every method takes the same static lock, so reads return list copies made inside
 * the lock rather than live views. Add assigns ids from a rising counter and folds a repeated
 * USER_UPDATED change for a user into the one already pending. Callers read entries with
 * GetChanges and Get and remove them with the Delete methods.
 */
using Sytaro.Business.Entities;
using Sytaro.Repositories.Interfaces;
using Sytaro.Data.Contexts;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    [Export(typeof(IMobileCredentialChangeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MobileCredentialChangeInMemRepository : IMobileCredentialChangeRepository
    {
        /// <summary>
        /// Holds every pending change by MobileCredentialChangeId; being static, it outlives any
        /// single instance and is lost when the process ends.
        /// </summary>
        public static Dictionary<int, MobileCredentialChange> _mobileCredentialChanges = new Dictionary<int, MobileCredentialChange>();

        private static object _lock = new object();
        /// <summary>
        /// Next id handed out by Add. It starts at 1 and only grows, so ids are not reused after
        /// deletes, and DeleteAllChanges does not reset it.
        /// </summary>
        private static int _nextId = 1;

        #region IMobileCredentialChangeRepository

        public IEnumerable<MobileCredentialChange> GetChanges()
        {
            lock (_lock)
            {
                // Sorting by id gives the order in which Add accepted the changes, because Add
                // hands out ids in increasing order.
                var sortedChanges = _mobileCredentialChanges.Values.OrderBy(x => x.MobileCredentialChangeId);
                return sortedChanges.ToList();
            }
        }

        public IEnumerable<MobileCredentialChange> GetChanges(
            MobileCredentialChangeType changeType, int userId = 0)
        {
            lock (_lock)
            {
                var changes = _mobileCredentialChanges.Values
                    .Where(e => e.ChangeType == changeType);

                changes = changes.Where(x => x.ChangeType == changeType);

                // A userId of 0 means no user filter; a change with a null UserId never matches a
                // nonzero userId.
                if (userId != 0)
                    changes = changes.Where(x => x.UserId == userId);

                var sortedChanges = changes.OrderBy(x => x.MobileCredentialChangeId);
                return sortedChanges.ToList();
            }
        }

        public void DeleteAllChanges()
        {
            lock (_lock)
            {
                _mobileCredentialChanges.Clear();
            }
        }

        public void DeleteChange(MobileCredentialChange mcc)
        {
            lock (_lock)
            {
                // Removing an id that is not present does nothing and does not throw.
                _mobileCredentialChanges.Remove(mcc.MobileCredentialChangeId);
            }
        }

        public void DeleteChanges(IEnumerable<MobileCredentialChange> mccs)
        {
            lock (_lock)
            {
                // The whole batch is removed under one lock, so no reader sees it half removed.
                foreach (var mcc in mccs)
                {
                    _mobileCredentialChanges.Remove(mcc.MobileCredentialChangeId);
                }
            }
        }

        #endregion

        #region IDataRepository<MobileCredentialChange>

        /// <summary>
        /// A USER_UPDATED change for a user who already has one pending is not added. The existing
        /// entry is returned instead, so compare the returned id with your own. For example, if user
        /// 7 already has change 3 pending, a second USER_UPDATED for user 7 returns change 3. Other
        /// change types, or a null UserId, are always added with a new id.
        /// </summary>
        public MobileCredentialChange Add(MobileCredentialChange entity)
        {
            lock (_lock)
            {
                if (entity.ChangeType == MobileCredentialChangeType.USER_UPDATED && entity.UserId.HasValue)
                {
                    var existing = _mobileCredentialChanges.Values.FirstOrDefault(x =>
                        x.ChangeType == MobileCredentialChangeType.USER_UPDATED && x.UserId == entity.UserId);
                    if (existing != null)
                        return existing;
                }

                // Overwrites any id the caller set. For example, with _nextId at 5, the entity
                // gets id 5 and the counter moves to 6.
                entity.MobileCredentialChangeId = _nextId++;
                _mobileCredentialChanges.Add(entity.MobileCredentialChangeId, entity);
                return entity;
            }
        }

        public void Delete(MobileCredentialChange entity)
        {
            lock (_lock)
            {
                _mobileCredentialChanges.Remove(entity.MobileCredentialChangeId);
            }
        }

        public void Delete(int id)
        {
            lock (_lock)
            {
                _mobileCredentialChanges.Remove(id);
            }
        }

        public MobileCredentialChange Update(MobileCredentialChange entity)
        {
            lock (_lock)
            {
                // The indexer replaces the entry with this id, or inserts it if absent; unlike
                // Add, it assigns no new id and does no USER_UPDATED merge.
                _mobileCredentialChanges[entity.MobileCredentialChangeId] = entity;
                return entity;
            }
        }

        public IEnumerable<MobileCredentialChange> Get()
        {
            lock (_lock)
            {
                return _mobileCredentialChanges.Values.ToList();
            }
        }

        public IQueryable<MobileCredentialChange> GetAsQueryable(DbContext entityContext)
        {
            lock (_lock)
            {
                // entityContext is not used; the queryable runs over a copied list, so later
                // changes to the dictionary do not show in it.
                return _mobileCredentialChanges.Values.ToList().AsQueryable();
            }
        }

        public Task<IEnumerable<MobileCredentialChange>> GetAsync()
        {
            lock (_lock)
            {
                // Completes synchronously: the copy is made under the lock and wrapped in an
                // already finished task.
                return Task.FromResult(_mobileCredentialChanges.Values.ToList().AsEnumerable());
            }
        }

        public MobileCredentialChange Get(int id)
        {
            lock (_lock)
            {
                // Returns null instead of throwing when the id is unknown.
                if (_mobileCredentialChanges.ContainsKey(id))
                {
                    return _mobileCredentialChanges[id];
                }
                return null;
            }
        }
        #endregion
    }
}
