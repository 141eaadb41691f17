/*
 * Digital ID configuration held on an entity: an enabled flag, a flag for settings on the model,
 * and field references kept both as a collection and as json.
 */
using Sytaro.Core.DigitalId;
using System.Collections.Generic;

namespace Sytaro.Core.Contracts
{
    public interface IDigitalIdMetaFieldReferences
    {
        bool DigitalIdSettingsOnModel { get; set; }
        bool DigitalIdEnabled { get; set; }
        ICollection<DigitalIdMetaFieldReference> DigitalIdMetaFieldReferences { get; set; }
        string DigitalIdMetaFieldReferencesJson { get; set; }
    }
}
