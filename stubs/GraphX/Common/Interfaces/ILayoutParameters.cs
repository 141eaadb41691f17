// Stand-in for GraphX's ILayoutParameters: the settings of a layout algorithm.
namespace GraphX.Common.Interfaces
{
    /// <summary>
    /// Settings of a layout algorithm.
    /// </summary>
    public interface ILayoutParameters
    {
    }
}
