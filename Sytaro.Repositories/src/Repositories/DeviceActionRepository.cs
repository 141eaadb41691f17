/*
 * Stores and reads DeviceAction rows through Entity Framework for a MEF-exported repository. The
 * protected overrides give the inherited base class the per-entity queries it builds its add, get
 * and update operations on. The public methods add lookups by notification and paged reads. Each
 * public query comes in two forms: one runs on a caller-supplied CommonModelContext, and the other
 * opens its own context, calls the first, and disposes the context once the results are
 * materialized into a list.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;


namespace Sytaro.Repositories.Repositories
{
  /// <summary>
  /// The Shared creation policy makes MEF hand out one instance per container, so the class holds
  /// no per-call state and every method works on either its own context or a passed-in one.
  /// </summary>
  [Export(typeof(IDeviceActionRepository)),
  PartCreationPolicy(CreationPolicy.Shared)]
  public class DeviceActionRepository : DataRepositoryEventBase<DeviceAction, CommonModelContext>,
  IDeviceActionRepository
  {
    #region Implementation of DataRepositoryEventBase<DeviceAction,CommonModelContext>

    protected override DeviceAction AddEntity( CommonModelContext entityContext, DeviceAction entity )
    {
      return entityContext.DeviceActions.Add( entity );
    }

    protected override IEnumerable<DeviceAction> GetEntities( CommonModelContext entityContext )
    {
      // Returns a deferred query rather than a list, so it must be enumerated while the given
      // context is still open.
      return entityContext.DeviceActions.Select( e => e );
    }

    protected override async System.Threading.Tasks.Task<IEnumerable<DeviceAction>> GetEntitiesAsync( CommonModelContext entityContext )
    {
      return await entityContext.DeviceActions.Select( e => e ).ToListAsync();
    }

    protected override DeviceAction GetEntity( CommonModelContext entityContext, int id )
    {
      return entityContext.DeviceActions.Where( e => e.DeviceActionId == id ).FirstOrDefault();
    }

    protected override DeviceAction UpdateEntity( CommonModelContext entityContext, DeviceAction entity )
    {
      // Returns the row already stored under the entity's id, or null when none exists; values of
      // the passed entity are not copied onto it here.
      var entityToUpdate = entityContext.DeviceActions.Where( e => e.DeviceActionId == entity.DeviceActionId );
      return entityToUpdate.FirstOrDefault();
    }

    #endregion

    #region Miscellaneous

    public IEnumerable<DeviceAction> GetByNotificationId( CommonModelContext entityContext, int notificationId )
    {
      // ToList runs the query at once, so the result stays usable after the caller disposes the
      // context; an unknown notification id gives an empty list.
      return entityContext.DeviceActions.Where( e => e.NotificationId == notificationId ).ToList();
    }

    public IEnumerable<DeviceAction> GetByNotificationId( int notificationId )
    {
      using (var entityContext = new CommonModelContext())
      {
        return this.GetByNotificationId(entityContext,notificationId);
      }
    }
    
    /// <summary>
    /// Ordering by id before Skip is required because Entity Framework rejects Skip on an unordered
    /// query; with startIndex 20 and maxReturnedRecords 10, rows 21 to 30 by id come back.
    /// </summary>
    public IEnumerable<DeviceAction> GetMaxCount( CommonModelContext entityContext, int maxReturnedRecords, int startIndex = 0 )
    {
      return 
        entityContext.DeviceActions.OrderBy(x=>x.DeviceActionId).Skip( startIndex ).Take( maxReturnedRecords ).ToList();
    }

    public IEnumerable<DeviceAction> GetMaxCount( int maxCount, int startIndex = 0 )
    {
      // The called overload loads the rows with ToList before this using block disposes the
      // context, so the returned list is complete.
      using (var entityContext = new CommonModelContext())
      {
        return this.GetMaxCount(entityContext,maxCount,startIndex);
      }
    
    }
    public IEnumerable<DeviceAction> GetByNotificationId( CommonModelContext entityContext, int maxReturnedRecords, int notificationId, int startIndex = 0 )
    {
      // Same paging as GetMaxCount, but filtered to one notification first, so startIndex counts
      // only that notification's rows.
      return 
        entityContext.DeviceActions.Where(x=>x.NotificationId == notificationId).OrderBy(x=>x.DeviceActionId).Skip( startIndex ).Take( maxReturnedRecords ).ToList();
    }

    public IEnumerable<DeviceAction> GetByNotificationId( int maxCount, int notificationId, int startIndex = 0)
    {
      using (var entityContext = new CommonModelContext())
      {
        return GetByNotificationId(entityContext,maxCount,notificationId,startIndex);
      }
    }
    #endregion

    #region IDataRepository

    //Explicit interface implementation mapping interfaces to internal base class implementations.
    DeviceAction Core.Contracts.IDataRepository<DeviceAction>.Add( DeviceAction entity )
    {
      return base.Add( entity );
    }

    void Core.Contracts.IDataRepository<DeviceAction>.Delete( DeviceAction entity )
    {
      base.Delete( entity );
    }

    void Core.Contracts.IDataRepository<DeviceAction>.Delete( int id )
    {
      base.Delete( id );
    }

    DeviceAction Core.Contracts.IDataRepository<DeviceAction>.Update( DeviceAction entity )
    {
      return base.Update( entity );
    }

    #endregion
  }
}
