// Stand-in for gong-wpf-dragdrop's default drop handler: moves the dropped items from the source collection to
// the insert index of the target collection.
using System.Collections;
using System.Linq;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Accepts a drop when the target collection is a modifiable list, and moves the items there.
    /// </summary>
    public class DefaultDropHandler : IDropTarget
    {
        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragOver(IDropInfo dropInfo)
        {
            dropInfo.Effects = dropInfo.TargetCollection is IList target && !target.IsReadOnly && !target.IsFixedSize
                ? DragDropEffects.Move
                : DragDropEffects.None;
        }

        public void DragLeave(IDropInfo dropInfo)
        {
        }

        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo?.Data is null || !(dropInfo.TargetCollection is IList target) || target.IsReadOnly || target.IsFixedSize)
            {
                return;
            }

            var items = dropInfo.Data is IEnumerable many && !(dropInfo.Data is string)
                ? many.Cast<object>().ToList()
                : new[] { dropInfo.Data }.ToList();
            var insertIndex = dropInfo.InsertIndex < 0 || dropInfo.InsertIndex > target.Count ? target.Count : dropInfo.InsertIndex;

            if (dropInfo.DragInfo?.SourceCollection is IList source && !source.IsReadOnly && !source.IsFixedSize)
            {
                foreach (var item in items)
                {
                    var index = source.IndexOf(item);
                    if (index < 0)
                    {
                        continue;
                    }

                    source.RemoveAt(index);
                    // Removing an item before the insert point of the same list shifts that point.
                    if (ReferenceEquals(source, target) && index < insertIndex)
                    {
                        insertIndex--;
                    }
                }
            }

            foreach (var item in items)
            {
                target.Insert(insertIndex++, item);
            }
        }
    }
}
