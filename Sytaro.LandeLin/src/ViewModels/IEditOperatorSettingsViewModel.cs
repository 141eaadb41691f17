/*
 * Defines a routable, loggable operator settings screen that exposes only a title.
 */
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
	public interface IEditOperatorSettingsViewModel : IRoutableViewModel, IEnableLogger
	{
        string Title { get; }
    }
}
