namespace Sytaro.Core.UI
{
    /// <summary>
    /// What to do with unsaved offline-door changes when leaving the controller's tab.
    /// </summary>
    public enum OfflineDoorUnsavedChangesAction
    {
        Cancel,
        Save,
        Revert,
    }
}
