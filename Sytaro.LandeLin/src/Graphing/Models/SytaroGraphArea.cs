/*
 * Binds the GraphX visual graph area to DataVertex, DataEdge and a QuikGraph bidirectional graph.
 */
using GraphX.Controls;
using QuikGraph;

namespace Sytaro.LandeLin.Graphing.Models
{
    public class SytaroGraphArea : GraphArea<DataVertex, DataEdge, BidirectionalGraph<DataVertex, DataEdge>> { }
}
