// Stand-in for GraphX's SugiyamaLayoutParameters: the gaps of the layered layout.
using GraphX.Common.Interfaces;

namespace GraphX.Logic.Algorithms.LayoutAlgorithms
{
    /// <summary>
    /// HorizontalGap separates the layers, VerticalGap the vertices of one layer.
    /// </summary>
    public class SugiyamaLayoutParameters : ILayoutParameters
    {
        public double HorizontalGap { get; set; } = 10;

        public double VerticalGap { get; set; } = 10;
    }
}
