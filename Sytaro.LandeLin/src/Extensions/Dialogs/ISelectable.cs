namespace Sytaro.LandeLin.Extensions.Dialogs
{
    /// <summary>
    /// An item that can be ticked in a selection list.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
