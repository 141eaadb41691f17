using System.Collections.Generic;
using ReactiveUI;

namespace Sytaro.Client.Entities.DTO
{
    /// <summary>
    /// The doors read from an import file with the file's extra columns.
    /// </summary>
    public class ImportDoorDTOContext : ReactiveObject
    {
        private IEnumerable<ImportDoorDTO> _importDoors;
        private string[] _dynamicHeaders;

        public IEnumerable<ImportDoorDTO> ImportDoors { get => _importDoors; set => this.RaiseAndSetIfChanged(ref _importDoors, value); }

        /// <summary>
        /// The columns of the file that are no door field: custom field names.
        /// </summary>
        public string[] DynamicHeaders { get => _dynamicHeaders; set => this.RaiseAndSetIfChanged(ref _dynamicHeaders, value); }
    }
}
