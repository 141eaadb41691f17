/*
 * Declares Door operations on top of IRemovableDataRepository<Door>. These read a door's groups,
 * list doors by controller, door type, location, organization or door group, and build key/value
 * projections. They also load doors with their location, keys or extended data, and look a door up
 * by external id. Many members come in pairs where one takes a caller-supplied CommonModelContext,
 * and the async forms are paired the same way. Key/value results use
 * SimpleKeyValueWithOrganization rather than the SimpleKeyValuePair of the door group and calendar
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "Door" data
    /// </summary>
    public interface IDoorRepository : IRemovableDataRepository<Door>
    {
        /// <summary>
        /// Mirrors GetAssignedDoorGroups below, returning the same sequence type wrapped in a Task.
        /// </summary>
        Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(CommonModelContext entityContext, int id);
        Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int id);
        IEnumerable<DoorGroup> GetAssignedDoorGroups(CommonModelContext entityContext, int id);
        IEnumerable<DoorGroup> GetAssignedDoorGroups(int id);
        Door GetDoorWithDoorGroups(CommonModelContext entityContext, int id);
        Door GetDoorWithDoorGroups(int id);
        IEnumerable<Door> GetDoorsWithController(CommonModelContext entityContext, int controllerId);
        IEnumerable<Door> GetDoorsWithController(int controllerId);
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(CommonModelContext entityContext, DoorType doorType);
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(DoorType doorType);
        IEnumerable<Door> GetDoorsByLocation(int locationId);
        IEnumerable<Door> GetDoorsByOrganization(int organizationId);
        Task<IEnumerable<Door>> GetAllAsync();
        Task<IEnumerable<Door>> GetAllAsync(CommonModelContext entityContext);
        IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair();
        /// <summary>
        /// Takes the filter as an Expression&lt;Func&lt;Door, bool&gt;&gt;, an expression tree that
        /// a LINQ provider can inspect and translate, rather than a compiled delegate.
        /// </summary>
        IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair(Expression<Func<Door, bool>> Filter);
        IEnumerable<Door> GetDoorsByDoorGroup(int doorGroupId);
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId);
        /// <summary>
        /// Returns door ids, not Door entities, for a sequence of door group ids.
        /// </summary>
        IEnumerable<int> GetDoorIdsThatBelongToDoorGroups(IEnumerable<int> doorGroupIds);

        /// <summary>
        /// Only System.Linq.Expressions is imported, not System.Linq, so IQueryable is written with
        /// its full namespace; the query stays composable until it is enumerated.
        /// </summary>
        System.Linq.IQueryable<Door> GetIQueryable(CommonModelContext entityContext);
        /// <summary>
        /// organizationGuidFilter is optional and defaults to null in both overloads.
        /// </summary>
        IEnumerable<Door> GetWithLocation(Guid[] organizationGuidFilter = null);
        IEnumerable<Door> GetWithLocation(CommonModelContext entityContext, Guid[] organizationGuidFilter = null);
        IEnumerable<Door> GetAllDoorsWithKeys();
        IEnumerable<Door> GetAllDoorsWithKeys(CommonModelContext entityContext);
        Door GetDoorWithKeys(int doorId);
        Door GetDoorByExternalId(string externalId);
        IEnumerable<Door> GetAllDoorsWithExtended();
        void TouchDoor(int doorId);

        /// <summary>
        /// Returns all doors filtered by organizations
        /// </summary>
        /// <param name="entityContext">Provide the entityContext{CommonModelContext} to use in querying the database.</param>
        /// <param name="organizationGuidFilter">Organizations to filter results for</param>
        /// <returns></returns>
        IEnumerable<Door> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter);

        /// <summary>
        /// Returns all doors filtered by organizations
        /// </summary>
        /// <param name="organizationGuidFilter">Organizations to filter results for</param>
        /// <returns></returns>
        IEnumerable<Door> GetEntitiesFiltered(Guid[] organizationGuidFilter);
    }
}
