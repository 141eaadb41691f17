using ReactiveUI;

namespace Sytaro.LandeLin.Extensions.ReactiveUI.Custom
{
    /// <summary>
    /// Shows the view of the router's current view model in the shell.
    /// </summary>
    public class CustomRoutedViewHost : RoutedViewHost
    {
    }
}
