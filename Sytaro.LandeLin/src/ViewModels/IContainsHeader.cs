/*
 * Gives a view model a read-only HeaderViewModel, which several page interfaces add.
 */
namespace Sytaro.LandeLin.ViewModels
{
    public interface IContainsHeader
    {
        HeaderViewModel Header { get; }
    }
}
