namespace Sytaro.Communication.CloudServerProxy
{
    public class CloudServerProxyConfig : ICloudServerProxyConfig
    {
        public string InstallationId { get; set; }
        public string NamingConvention { get; set; }
        public bool IsDynamic { get; set; }
        public int[] Preferred { get; set; }
    }
}
