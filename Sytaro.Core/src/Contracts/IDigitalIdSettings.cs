/*
 * Appearance settings for a digital ID: background color as hex text, a header shown as text or
 * logo with its name and logo media id, and the field references it uses.
 */
using Sytaro.Core.DigitalId;
using Sytaro.Core.Enums;
using System.Collections.Generic;

namespace Sytaro.Core.Contracts
{
    public interface IDigitalIdSettings
    {
        string BackgroundColorHex { get; set;}
        DigitalIdHeaderType DigitalIdHeaderType { get; set;}
        string HeaderName { get; set;}
        int HeaderLogoMediaId { get; set; }
        ICollection<DigitalIdMetaFieldReference> DigitalIdMetaFieldReferences { get; set; }
    }
}
