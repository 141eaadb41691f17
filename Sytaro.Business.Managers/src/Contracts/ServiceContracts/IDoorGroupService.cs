using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IDoorGroupService
    {
        [OperationContract]
        DoorGroup GetDoorGroup(int doorGroupId);

        [OperationContract]
        DoorGroup[] GetDoorGroups(bool includeLocks);

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorGroupsAsKeyValuePair();

        [OperationContract]
        DoorGroup UpdateDoorGroup(DoorGroup door);

        [OperationContract]
        void RemoveDoorGroup(int doorGroupId, bool fullDelete);

        [OperationContract]
        void AssignDoorToDoorGroup(int doorGroupId, int doorId);

        [OperationContract]
        void RemoveDoorFromDoorGroup(int doorGroupId, int doorId);

        [OperationContract]
        ImportResults<ImportDoorGroupDTO> ImportDoorGroup(ImportDoorGroupDTO importDoorGroup);

        [OperationContract]
        IEnumerable<ExportDoorGroupDTO> GetDoorGroupsForExport();

        /// <summary>
        /// Server side only: the door groups of the given organisations whose name contains
        /// anySearch, paged, each turned into a T.
        /// </summary>
        IList<T> GetAllDoorGroupsSearchTransform<T>(Func<DoorGroup, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1);
    }
}
