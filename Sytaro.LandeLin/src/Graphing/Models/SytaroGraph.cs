/*
 * Names the QuikGraph bidirectional graph of DataVertex and DataEdge as one type.
 */
using QuikGraph;

namespace Sytaro.LandeLin.Graphing.Models
{
    public class SytaroGraph : BidirectionalGraph<DataVertex, DataEdge> { }
}
