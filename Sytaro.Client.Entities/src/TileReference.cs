using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Where a dashboard tile stands, kept per user.
    /// </summary>
    [DataContract]
    public class TileReference : ReactiveObject
    {
        private string _tileCodeName;
        private int _sortOrder;

        [DataMember]
        public string TileCodeName { get => _tileCodeName; set => this.RaiseAndSetIfChanged(ref _tileCodeName, value); }

        [DataMember]
        public int SortOrder { get => _sortOrder; set => this.RaiseAndSetIfChanged(ref _sortOrder, value); }

        public TileReference()
        {
        }

        public TileReference(string tileCodeName, int sortOrder)
        {
            TileCodeName = tileCodeName;
            SortOrder = sortOrder;
        }
    }
}
