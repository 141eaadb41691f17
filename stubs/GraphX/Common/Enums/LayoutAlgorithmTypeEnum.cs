// Stand-in for GraphX's LayoutAlgorithmTypeEnum: the layout algorithms the client asks for.
namespace GraphX.Common.Enums
{
    public enum LayoutAlgorithmTypeEnum
    {
        Sugiyama,
    }
}
