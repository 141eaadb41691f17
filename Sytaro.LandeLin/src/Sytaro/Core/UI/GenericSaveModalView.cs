namespace Sytaro.Core.UI
{
    /// <summary>
    /// What a generic save dialog lets the operator pick.
    /// </summary>
    public enum GenericSaveModalView
    {
        SelectCollectionDoors,
        SelectCollectionDoorGroups,
        SelectCollectionUsers,
        SelectCollectionUserGroups
    }
}
