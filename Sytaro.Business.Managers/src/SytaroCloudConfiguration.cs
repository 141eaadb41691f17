using System;
using Sytaro.Business.Entities;
using Sytaro.Communication.MibeVik;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The cloud settings as the cloud API reads them: the stored mobile credential settings with
    /// the token in plain text.
    /// </summary>
    public class SytaroCloudConfiguration : ISytaroCloudConfiguration
    {
        public SytaroCloudConfiguration(MobileCredentialSettings settings)
        {
            IsEnabled = settings?.IsEnabled ?? false;
            Host = settings?.Host;
            McAcsId = settings?.McAcsId;
            McToken = settings?.McToken;
            AcsName = settings?.AcsName;
            IntegratorId = settings?.IntegratorId;
            ForceOnline = settings?.ForceOnline ?? false;
            McRevalidationIntervalHours = settings?.McRevalidationIntervalHours ?? 48;
            InstanceToken = settings?.InstanceToken;
        }

        public bool IsEnabled { get; }
        public string Host { get; }
        public string McAcsId { get; }
        public string McToken { get; }
        public string AcsName { get; }
        public Guid? IntegratorId { get; }
        public bool ForceOnline { get; }
        public int McRevalidationIntervalHours { get; }
        public string InstanceToken { get; }
    }
}
