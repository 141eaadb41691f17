/*
 * Binds the GraphX layout logic core to the same vertex, edge and graph types.
 */
using GraphX.Logic.Models;
using QuikGraph;

namespace Sytaro.LandeLin.Graphing.Models
{
    public class SytaroGraphLogicCore : GXLogicCore<DataVertex, DataEdge, BidirectionalGraph<DataVertex, DataEdge>> { }
}
