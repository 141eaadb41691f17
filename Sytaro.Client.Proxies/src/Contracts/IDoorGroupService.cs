using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IDoorGroupService : IServiceContract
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
    }
}
