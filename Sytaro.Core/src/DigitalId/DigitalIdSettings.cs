using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Core.DigitalId
{
    /// <summary>
    /// The look of the digital ID: header, background colour and the fields it shows, in order.
    /// </summary>
    public class DigitalIdSettings : NotificationObject, IDigitalIdSettings
    {
        private bool _digitalIdEnabled;
        private string _backgroundColorHex;
        private DigitalIdHeaderType _digitalIdHeaderType;
        private string _headerName;
        private int _headerLogoMediaId;
        private ObservableCollection<DigitalIdMetaFieldReference> _digitalIdMetaFieldReferences = new ObservableCollection<DigitalIdMetaFieldReference>();

        public bool DigitalIdEnabled { get => _digitalIdEnabled; set { _digitalIdEnabled = value; OnPropertyChanged(nameof(DigitalIdEnabled)); } }

        public string BackgroundColorHex { get => _backgroundColorHex; set { _backgroundColorHex = value; OnPropertyChanged(nameof(BackgroundColorHex)); } }

        public DigitalIdHeaderType DigitalIdHeaderType { get => _digitalIdHeaderType; set { _digitalIdHeaderType = value; OnPropertyChanged(nameof(DigitalIdHeaderType)); } }

        public string HeaderName { get => _headerName; set { _headerName = value; OnPropertyChanged(nameof(HeaderName)); } }

        public int HeaderLogoMediaId { get => _headerLogoMediaId; set { _headerLogoMediaId = value; OnPropertyChanged(nameof(HeaderLogoMediaId)); } }

        /// <summary>
        /// Setting the list again (even to itself) tells bound views to redraw it.
        /// </summary>
        public ObservableCollection<DigitalIdMetaFieldReference> DigitalIdMetaFieldReferences
        {
            get => _digitalIdMetaFieldReferences;
            set { _digitalIdMetaFieldReferences = value ?? new ObservableCollection<DigitalIdMetaFieldReference>(); OnPropertyChanged(nameof(DigitalIdMetaFieldReferences)); }
        }

        ICollection<DigitalIdMetaFieldReference> IDigitalIdSettings.DigitalIdMetaFieldReferences
        {
            get => DigitalIdMetaFieldReferences;
            set => DigitalIdMetaFieldReferences = value == null ? null : new ObservableCollection<DigitalIdMetaFieldReference>(value);
        }
    }
}
