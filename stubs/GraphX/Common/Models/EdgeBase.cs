// Stand-in for GraphX's EdgeBase<TVertex>: a weighted directed edge usable in QuikGraph graphs.
using QuikGraph;

namespace GraphX.Common.Models
{
    /// <summary>
    /// A directed edge from Source to Target.
    /// </summary>
    public abstract class EdgeBase<TVertex> : IEdge<TVertex>
    {
        protected EdgeBase(TVertex source, TVertex target, double weight = 1)
        {
            Source = source;
            Target = target;
            Weight = weight;
        }

        public TVertex Source { get; set; }

        public TVertex Target { get; set; }

        public double Weight { get; set; }
    }
}
