/*
 * Read-only cloud connection settings: whether the connection is enabled, the host, identifiers
 * and tokens, a name, an integrator id, online forcing, and a revalidation interval in hours.
 */
using System;

namespace Sytaro.Communication.MibeVik
{
    public interface ISytaroCloudConfiguration
    {
        bool IsEnabled { get; }
        string Host { get; }
        string McAcsId { get; }
        string McToken { get; }
        string AcsName { get; }
        Guid? IntegratorId { get; }
        bool ForceOnline { get; }
        int McRevalidationIntervalHours { get; }
        string InstanceToken { get; }
    }
}
