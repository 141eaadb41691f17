namespace Sytaro.LandeLin.Extensions.Dialogs
{
    /// <summary>
    /// The kind of a custom dialog, which decides its buttons.
    /// </summary>
    public enum CustomDialogType
    {
        Save,
    }
}
