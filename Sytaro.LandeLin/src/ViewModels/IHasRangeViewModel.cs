/*
 * Declares a settable integer range, a minimum and a maximum, with an item interval inside it.
 */
using System.Reactive;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IHasRangeViewModel
    {
        int Minimum { get; set; }

        int Maximum { get; set; }

        int ItemInterval { get; set; }
    }
}
