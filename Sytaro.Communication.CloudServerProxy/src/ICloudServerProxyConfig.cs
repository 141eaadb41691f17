namespace Sytaro.Communication.CloudServerProxy
{
    /// <summary>
    /// Where the server meets mobile programming devices through the cloud proxy: its installation
    /// id, the proxy address pattern ({0} is the proxy number) and the proxy numbers to use.
    /// </summary>
    public interface ICloudServerProxyConfig
    {
        string InstallationId { get; }
        string NamingConvention { get; }
        bool IsDynamic { get; }
        int[] Preferred { get; }
    }
}
