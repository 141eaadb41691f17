namespace Sytaro.Core.PreviewFeature
{
    /// <summary>
    /// Which preview features the server has switched on; the server's parts import it.
    /// </summary>
    public interface IPreviewFeatureConfiguration
    {
    }
}
