// Stand-in for gong-wpf-dragdrop's DragDrop class: gives access to the default drop handler.
namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Entry point of the drag-and-drop support.
    /// </summary>
    public static class DragDrop
    {
        public static IDropTarget DefaultDropHandler { get; } = new DefaultDropHandler();
    }
}
