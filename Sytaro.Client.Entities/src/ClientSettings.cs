using System.Runtime.Serialization;
using ReactiveUI;
using Splat;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Settings of this client installation: certificate checks and logging.
    /// </summary>
    [DataContract]
    public class ClientSettings : ReactiveObject
    {
        private bool _ignoreCertificateErrors;
        private string _clientLogFilePath;
        private LogLevel _logLevel;
        private int _maxArchiveFiles;

        [DataMember]
        public bool IgnoreCertificateErrors { get => _ignoreCertificateErrors; set => this.RaiseAndSetIfChanged(ref _ignoreCertificateErrors, value); }

        [DataMember]
        public string ClientLogFilePath { get => _clientLogFilePath; set => this.RaiseAndSetIfChanged(ref _clientLogFilePath, value); }

        [DataMember]
        public LogLevel LogLevel { get => _logLevel; set => this.RaiseAndSetIfChanged(ref _logLevel, value); }

        [DataMember]
        public int MaxArchiveFiles { get => _maxArchiveFiles; set => this.RaiseAndSetIfChanged(ref _maxArchiveFiles, value); }
    }
}
