namespace Sytaro.Core.UI
{
    /// <summary>
    /// Outcome of a save reported through <see cref="GenericSaveEventArgs"/>.
    /// </summary>
    public enum GenericSaveStatus
    {
        SAVE,
        SAVE_SUCCESS,
        PRIVILEGE,
        PRIVILEGE_UPDATE_FAILURE,
    }
}
