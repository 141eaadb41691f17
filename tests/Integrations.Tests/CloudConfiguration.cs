using Sytaro.Communication.MibeVik;
using System;

namespace Integrations.Tests
{
    /// <summary>
    /// The cloud settings as the server would hand them to the cloud service.
    /// </summary>
    public class CloudConfiguration : ISytaroCloudConfiguration, ISytaroCloudConfigGetter
    {
        public bool IsEnabled { get; set; } = true;
        public string Host { get; set; }
        public string McAcsId { get; set; }
        public string McToken { get; set; }
        public string AcsName { get; set; } = "Test ACS";
        public Guid? IntegratorId { get; set; }
        public bool ForceOnline { get; set; }
        public int McRevalidationIntervalHours { get; set; } = 24;
        public string InstanceToken { get; set; } = "instance-1";
        public ISytaroCloudConfiguration Configuration => this;
    }
}
