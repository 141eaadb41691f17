/*
 * Stores and reads NotificationEvent rows with soft deletion, for a MEF-exported shared
 * repository. Rows carry a DeleteFlag: the general list queries skip flagged rows, a separate
 * query yields only flagged ones, and lookup by id sees both. The public methods add reads by send
 * state, notification, time range and page, each in a form that uses a caller's CommonModelContext
 * and a form that opens, materializes and disposes its own. The explicit interface members route
 * contract calls to the inherited add, update, remove and delete operations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;


namespace Sytaro.Repositories.Repositories
{
  [Export(typeof(INotificationEventRepository)),
  PartCreationPolicy(CreationPolicy.Shared)]
  public class NotificationEventRepository : RemovableDataRepositoryEventBase<NotificationEvent, CommonModelContext>, INotificationEventRepository
  {
    #region Implementation of RemovableDataRepositoryEventBase<NotificationEvent,CommonModelContext>

    protected override NotificationEvent AddEntity( CommonModelContext entityContext, NotificationEvent entity )
    {
      return entityContext.NotificationEvents.Add( entity );
    }

    protected override IEnumerable<NotificationEvent> GetEntities( CommonModelContext entityContext )
    {
      // Deferred query of rows not marked deleted; it must be enumerated while the context is
      // open.
      return entityContext.NotificationEvents.Where( e => e.DeleteFlag == false);
    }

    protected override IEnumerable<NotificationEvent> GetRemovedEntities( CommonModelContext entityContext )
    {
      // Only rows marked deleted, the complement of GetEntities.
      return entityContext.NotificationEvents.Where( e => e.DeleteFlag == true );
    }

    protected override async System.Threading.Tasks.Task<IEnumerable<NotificationEvent>> GetEntitiesAsync( CommonModelContext entityContext )
    {
      return await entityContext.NotificationEvents.Where( e => e.DeleteFlag == false ).ToListAsync();
    }

    protected override NotificationEvent GetEntity( CommonModelContext entityContext, int id )
    {
      // No DeleteFlag filter here, so a removed event is still found by its id; null when no row
      // matches.
      return entityContext.NotificationEvents.Where( e => e.NotificationEventId == id ).FirstOrDefault();
    }

    protected override NotificationEvent UpdateEntity( CommonModelContext entityContext, NotificationEvent entity )
    {
      // Returns the stored event with the same id, or null; values from the passed entity are not
      // applied here.
      var entityToUpdate = entityContext.NotificationEvents.Where( e => e.NotificationEventId == entity.NotificationEventId );
      return entityToUpdate.FirstOrDefault();
    }

    #endregion

    #region Miscellaneous

    public IEnumerable<NotificationEvent> GetAllPendingNotificationEvents()
    {
      using (var entityContext = new CommonModelContext())
      {
        // Loaded with ToList before the context is disposed; removed events are skipped even if
        // still PENDING.
        return 
          entityContext.NotificationEvents.Where( e => e.DeleteFlag == false && e.SendState == SendState.PENDING ).ToList();
      }
    }

    public IEnumerable<NotificationEvent> GetByNotificationId(CommonModelContext entityContext, DateTime startTime, DateTime endTime, int notificationId)
    {
      // Both bounds are inclusive, so an event generated exactly at endTime is included; removed
      // events are not filtered out.
      return entityContext.NotificationEvents
        .Where( e => e.NotificationId == notificationId && e.GenerationDateTime >= startTime && e.GenerationDateTime <= endTime ).ToList();
    }

    public IEnumerable<NotificationEvent> GetByNotificationId(DateTime startTime, DateTime endTime, int notificationId)
    {
      using (var entityContext = new CommonModelContext())
      {
        return this.GetByNotificationId(entityContext,startTime,endTime,notificationId);
      }
    }

    public IEnumerable<NotificationEvent> GetLatest( CommonModelContext entityContext, DateTime startTime, DateTime endTime )
    {
      // Filters on LastModified rather than GenerationDateTime, so a change to an older event
      // brings it into the range; both bounds are inclusive and removed events are included.
      return entityContext.NotificationEvents.Where( e => e.LastModified >= startTime && e.LastModified <= endTime ) .ToList();      
    }
    public IEnumerable<NotificationEvent> GetLatest( DateTime startTime, DateTime endTime )
    {
      using (var entityContext = new CommonModelContext())
      {
        return this.GetLatest(entityContext,startTime,endTime);
      }
    }

    public IEnumerable<NotificationEvent> GetMaxCount( CommonModelContext entityContext, int maxReturnedRecords, int startIndex = 0 )
    {
      // Newest first by GenerationDateTime; with startIndex 0 and maxReturnedRecords 5 the five
      // most recently generated events come back, removed ones included.
      return 
        entityContext.NotificationEvents.OrderByDescending(x=>x.GenerationDateTime).Skip( startIndex ).Take( maxReturnedRecords ).ToList();
    }

    public IEnumerable<NotificationEvent> GetMaxCount( int maxCount, int startIndex = 0 )
    {
      using (var entityContext = new CommonModelContext())
      {
        return this.GetMaxCount(entityContext,maxCount,startIndex);
      }
    
    }
    public IEnumerable<NotificationEvent> GetByNotificationId( CommonModelContext entityContext, int maxReturnedRecords, int notificationId, int startIndex = 0 )
    {
      // Same newest-first paging limited to one notification; startIndex 10 and maxReturnedRecords
      // 10 give that notification's 11th to 20th newest events.
      return 
        entityContext.NotificationEvents.Where(x=>x.NotificationId == notificationId).OrderByDescending(x=>x.GenerationDateTime).Skip( startIndex ).Take( maxReturnedRecords ).ToList();
    }

    public IEnumerable<NotificationEvent> GetByNotificationId( int maxCount, int notificationId, int startIndex = 0)
    {
      using (var entityContext = new CommonModelContext())
      {
        return GetByNotificationId(entityContext,maxCount,notificationId,startIndex);
      }
    }

    public IEnumerable<NotificationEvent> GetAllGeneratedDesc ()
    {
      using (var entityContext = new CommonModelContext())
      {
        // Loads every event, removed ones included, newest first, with no paging.
        return 
        entityContext.NotificationEvents.OrderByDescending(x=>x.GenerationDateTime).ToList();
      }
    }

    public IEnumerable<NotificationEvent> GetByNotificationId( int notificationId )
    {
      using (var entityContext = new CommonModelContext())
      {
        return 
        entityContext.NotificationEvents.Where(x=>x.NotificationId == notificationId).OrderByDescending(x=>x.GenerationDateTime).ToList();
      }
    }


    #endregion

    #region IDataRepository

    //Explicit interface implementation mapping interfaces to internal base class implementations.
    NotificationEvent Core.Contracts.IRemovableDataEventRepository<NotificationEvent>.SilentUpdate( NotificationEvent entity )
    {
      return base.SilentUpdate( entity );
    }

    NotificationEvent Core.Contracts.IRemovableDataRepository<NotificationEvent>.Add( NotificationEvent entity )
    {
      return base.Add( entity );
    }

    void Core.Contracts.IRemovableDataRepository<NotificationEvent>.Remove( NotificationEvent entity )
    {
      // Explicit members cannot be called by simple name, so this unqualified call reaches the
      // inherited Remove rather than recursing into itself.
      Remove( entity );
    }

    void Core.Contracts.IRemovableDataRepository<NotificationEvent>.Remove( int id )
    {
      Remove( id );
    }

    void Core.Contracts.IRemovableDataRepository<NotificationEvent>.RemoveMany( IEnumerable<int> ids )
    {
      RemoveMany( ids );
    }

    void Core.Contracts.IRemovableDataRepository<NotificationEvent>.Delete( NotificationEvent entity )
    {
      base.Delete( entity );
    }

    void Core.Contracts.IRemovableDataRepository<NotificationEvent>.Delete( int id )
    {
      base.Delete( id );
    }

    NotificationEvent Core.Contracts.IRemovableDataRepository<NotificationEvent>.Update( NotificationEvent entity )
    {
      return base.Update( entity );
    }

    #endregion
  }
}
