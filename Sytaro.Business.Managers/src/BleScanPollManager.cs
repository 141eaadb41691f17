using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Communication.Logging;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Keeps the BLE scan lists of the connected controllers current: once a minute (a scan runs
    /// 15 seconds, its results are dropped after 60) the controllers get their online door
    /// information again, after which each starts a new BLE scan. Getting the part from the
    /// container starts the polling.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BleScanPollManager : ILoggable, IDisposable
    {
        public static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(60);

        private readonly IControllerCommandManagerProvider _controllerCommandManagerProvider;
        private readonly Timer _timer;
        private int _polling;

        [ImportingConstructor]
        public BleScanPollManager(IControllerCommandManagerProvider controllerCommandManagerProvider)
        {
            _controllerCommandManagerProvider = controllerCommandManagerProvider;
            _timer = new Timer(Poll, null, PollInterval, PollInterval);
        }

        /// <summary>
        /// One round of scan requests; a round still running when the next is due is not doubled.
        /// </summary>
        public void Poll(object state)
        {
            if (Interlocked.Exchange(ref _polling, 1) == 1)
                return;

            try
            {
                var manager = _controllerCommandManagerProvider.GetManager();
                if (manager.GetConnectedControllerGuids().Any())
                {
                    manager.PushOnlineDoorInfoAsync().Wait();
                }
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Error requesting BLE scans from the controllers", e));
            }
            finally
            {
                Interlocked.Exchange(ref _polling, 0);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
