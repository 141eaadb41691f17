/*
 * Exports, through MEF, a factory that builds one cloud API service on the first GetApiService
 * call, logs a configuration entry at that moment, and keeps the service in a static field shared
 * by every factory object.
 */
using Sytaro.Communication.Logging;
using System.ComponentModel.Composition;

namespace Sytaro.Communication.MibeVik
{
    [Export(typeof(ISytaroCloudApiServiceFactory))]
    public class SytaroCloudApiServiceFactory : ISytaroCloudApiServiceFactory, ILoggable
    {
        static ISytaroCloudApiService instance;

        public SytaroCloudApiServiceFactory()
        {

        }

        public ISytaroCloudApiService GetApiService(ISytaroCloudConfigGetter configGetter)
        {
            // Later calls ignore their configGetter and return the service built from the first
            // one.
            if (instance == null)
            {
                instance = new SytaroCloudApiService(configGetter);
                var type = "Sytaro";
                this.Log(new LogEntry(LoggingEventType.Configuration, $"\n    Mobile Credential Integration Configured\n        type: {type}"));
            }
            return instance;
        }
    }
}
