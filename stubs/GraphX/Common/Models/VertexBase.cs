// Stand-in for GraphX's VertexBase: the base of graph vertices.
namespace GraphX.Common.Models
{
    /// <summary>
    /// A graph vertex; its label is its ToString(). GroupId tags vertices of one kind.
    /// </summary>
    public abstract class VertexBase
    {
        public int GroupId { get; set; }
    }
}
