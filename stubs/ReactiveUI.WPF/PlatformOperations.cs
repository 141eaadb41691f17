// Stand-in for ReactiveUI.WPF's IPlatformOperations: WPF has no device orientation, so there is no view contract
// to derive from it.
namespace ReactiveUI
{
    /// <summary>
    /// Platform operations for WPF.
    /// </summary>
    public class PlatformOperations : IPlatformOperations
    {
        public string GetOrientation() => null;
    }
}
