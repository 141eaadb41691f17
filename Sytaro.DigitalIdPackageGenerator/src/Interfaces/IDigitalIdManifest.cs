namespace Sytaro.DigitalIdPackageGenerator.Interfaces
{
    /// <summary>
    /// What every manifest version has: the version number of its layout.
    /// </summary>
    public interface IDigitalIdManifest
    {
        int Version { get; }
    }
}
