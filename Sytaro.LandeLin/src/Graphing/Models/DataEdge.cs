/*
 * Edge type for the graph models that joins two DataVertex ends with a weight, 1 by default, and
 * uses its Text as its string form.
 */
using GraphX.Common.Models;

namespace Sytaro.LandeLin.Graphing.Models
{
    
    public class DataEdge : EdgeBase<DataVertex>
    {
        public DataEdge(DataVertex source, DataVertex target, double weight = 1)
            : base(source, target, weight)
        {
        }

        /// <summary>
        /// Gives an edge with no source or target and weight 1.
        /// </summary>
        public DataEdge()
            : base(null, null, 1)
        {
        }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
