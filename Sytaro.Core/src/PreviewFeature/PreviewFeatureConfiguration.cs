using System.ComponentModel.Composition;

namespace Sytaro.Core.PreviewFeature
{
    /// <summary>
    /// The server's preview feature configuration: no preview feature is switched on.
    /// </summary>
    [Export(typeof(IPreviewFeatureConfiguration))]
    public class PreviewFeatureConfiguration : IPreviewFeatureConfiguration
    {
    }
}
