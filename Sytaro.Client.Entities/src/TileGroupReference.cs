using System.Collections.Generic;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A group of dashboard tiles.
    /// </summary>
    public class TileGroupReference : ReactiveObject
    {
        private int _tileGroupReferenceId;
        private string _codeName;
        private List<TileReference> _tileReferences;

        public int TileGroupReferenceId { get => _tileGroupReferenceId; set => this.RaiseAndSetIfChanged(ref _tileGroupReferenceId, value); }

        public string CodeName { get => _codeName; set => this.RaiseAndSetIfChanged(ref _codeName, value); }

        public List<TileReference> TileReferences { get => _tileReferences; set => this.RaiseAndSetIfChanged(ref _tileReferences, value); }

        public TileGroupReference(string codeName)
        {
            CodeName = codeName;
        }
    }
}
