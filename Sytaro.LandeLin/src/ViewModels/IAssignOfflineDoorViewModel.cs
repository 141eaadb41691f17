/*
 * Exposes, read-only, an offline door id, the Door it is assigned to, a controller id and a list
 * of offline door entries with organizations.
 */
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IAssignOfflineDoorViewModel
    {
        int OfflineDoorId { get; }
        Door AssignedDoor { get; }
        int ControllerId { get; }
        DynamicData.Binding.ObservableCollectionExtended<SimpleKeyValueWithOrganization> OfflineDoors { get; }
    }
}
