/*
 * Stores and reads NotificationDoor rows, the links between a notification and a door, for a
 * MEF-exported shared repository. The protected overrides supply the inherited base class with its
 * per-entity queries. Two public methods each open and dispose their own CommonModelContext, one
 * to list a notification's doors and one to test whether a given link exists.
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
  [Export(typeof(INotificationDoorRepository)),
  PartCreationPolicy(CreationPolicy.Shared)]
  public class NotificationDoorRepository : DataRepositoryEventBase<NotificationDoor, CommonModelContext>,
  INotificationDoorRepository
  {
    #region Implementation of DataRepositoryEventBase<NotificationDoor,CommonModelContext>

    protected override NotificationDoor AddEntity( CommonModelContext entityContext, NotificationDoor entity )
    {
      return entityContext.NotificationDoors.Add( entity );
    }

    protected override IEnumerable<NotificationDoor> GetEntities( CommonModelContext entityContext )
    {
      // Deferred query; the caller must enumerate it before the context is disposed.
      return entityContext.NotificationDoors.Select( e => e );
    }

    protected override async System.Threading.Tasks.Task<IEnumerable<NotificationDoor>> GetEntitiesAsync( CommonModelContext entityContext )
    {
      return await entityContext.NotificationDoors.Select( e => e ).ToListAsync();
    }

    protected override NotificationDoor GetEntity( CommonModelContext entityContext, int id )
    {
      // Matches on NotificationDoorId and gives null when no row has that id.
      return entityContext.NotificationDoors.Where( e => e.NotificationDoorId == id ).FirstOrDefault();
    }

    protected override NotificationDoor UpdateEntity( CommonModelContext entityContext, NotificationDoor entity )
    {
      // Returns the stored link with the same id, or null; nothing from the passed entity is
      // applied here.
      var entityToUpdate = entityContext.NotificationDoors.Where( e => e.NotificationDoorId == entity.NotificationDoorId );
      return entityToUpdate.FirstOrDefault();
    }

    #endregion

    #region Miscellaneous

    public IEnumerable<NotificationDoor> GetNotificationDoors( int notificationId )
    {
      using (var entityContext = new CommonModelContext())
      {
        // Include loads Notification and Door eagerly so both are usable after the context is
        // disposed; links whose door has DeleteFlag set are left out, and the door filter needs
        // the Door navigation to be present.
        return 
          entityContext.NotificationDoors.Include( r => r.Notification ).Include( r => r.Door ).Where( r => r.NotificationId == notificationId && r.Door.DeleteFlag == false ).ToList();
      }
    }

    public bool CheckIfDoorExists(int notificaitonId, int doorId)
    {
      var foundSoFar = false;      

      List<NotificationDoor> inDoor;
      using (var entityContext = new CommonModelContext())
      {
        // Every matching link is loaded, and any one of them makes the result true; no match
        // leaves foundSoFar false.
        inDoor = entityContext.NotificationDoors.Where( r => r.DoorId == doorId && r.NotificationId == notificaitonId ).ToList();
        if(inDoor.FirstOrDefault() != null)
          foundSoFar = true;
      }

      return foundSoFar;
    }

    #endregion

    #region IDataRepository

    //Explicit interface implementation mapping interfaces to internal base class implementations.
    NotificationDoor Core.Contracts.IDataRepository<NotificationDoor>.Add( NotificationDoor entity )
    {
      return base.Add( entity );
    }

    void Core.Contracts.IDataRepository<NotificationDoor>.Delete( NotificationDoor entity )
    {
      base.Delete( entity );
    }

    void Core.Contracts.IDataRepository<NotificationDoor>.Delete( int id )
    {
      base.Delete( id );
    }

    NotificationDoor Core.Contracts.IDataRepository<NotificationDoor>.Update( NotificationDoor entity )
    {
      return base.Update( entity );
    }

    #endregion
  }
}
