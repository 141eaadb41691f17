// Stand-in for GraphX's algorithm factory: creates the parameters of a layout algorithm.
using System;
using GraphX.Common.Enums;
using GraphX.Common.Interfaces;
using GraphX.Logic.Algorithms.LayoutAlgorithms;

namespace GraphX.Logic.Models
{
    /// <summary>
    /// Creates layout parameters for an algorithm type.
    /// </summary>
    public class LayoutAlgorithmFactory
    {
        public ILayoutParameters CreateLayoutParameters(LayoutAlgorithmTypeEnum algorithmType)
        {
            switch (algorithmType)
            {
                case LayoutAlgorithmTypeEnum.Sugiyama:
                    return new SugiyamaLayoutParameters();
                default:
                    throw new NotSupportedException($"No parameters for the layout {algorithmType}.");
            }
        }
    }
}
