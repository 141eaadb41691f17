// Stand-in for gong-wpf-dragdrop's IDropTarget: a view model that handles drops.
namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Handles drags over, and drops on, a target.
    /// </summary>
    public interface IDropTarget
    {
        void DragEnter(IDropInfo dropInfo);

        void DragOver(IDropInfo dropInfo);

        void DragLeave(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }
}
