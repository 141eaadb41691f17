// Stand-in for gong-wpf-dragdrop's IDropInfo: what is dropped, and where.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// A drop in progress: the dragged data, the target collection and the index to insert at.
    /// </summary>
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        IEnumerable TargetCollection { get; }

        int InsertIndex { get; }

        DragDropEffects Effects { get; set; }
    }
}
