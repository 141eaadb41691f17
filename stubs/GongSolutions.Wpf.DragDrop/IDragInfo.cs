// Stand-in for gong-wpf-dragdrop's IDragInfo: where a drag started.
using System.Collections;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The source of a drag.
    /// </summary>
    public interface IDragInfo
    {
        IEnumerable SourceCollection { get; }
    }
}
