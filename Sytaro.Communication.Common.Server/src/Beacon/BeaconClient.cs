/*
 * Advertises a service on the local network with a NetMQ UDP beacon that runs inside a NetMQ
 * actor. Create logs the ports, builds the instance, and hands back the actor whose constructor
 * starts RunActor on its own thread. RunActor configures the beacon on the broadcast port,
 * publishes a service string naming the service port, and then blocks in a poller over the shim
 * and the beacon. The loop ends when the shim delivers NetMQActor.EndShimMessage, after which the
 * beacon is disposed.
 */
using System;
using NetMQ;
using NetMQ.Sockets;
using Sytaro.Communication.Logging;

namespace Sytaro.Communication.Common.Server.Beacon
{
    public class BeaconClient : ILoggable
    {
        public const string RemovedNodeCommand = "RemovedNode";

        private readonly int m_broadcastPort;
        private readonly int m_port;

        private NetMQActor m_actor;

        private PublisherSocket m_publisher;
        private SubscriberSocket m_subscriber;
        private NetMQBeacon m_beacon;
        private NetMQPoller m_poller;
        private PairSocket m_shim;

        private readonly TimeSpan m_deadNodeTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Both ports are assigned before NetMQActor.Create because RunActor reads them on the
        /// actor's thread as soon as it starts.
        /// </summary>
        private BeaconClient(int broadcastPort, int port)
        {
            m_broadcastPort = broadcastPort;
            m_port = port;
            m_actor = NetMQActor.Create(RunActor);
        }


        /// <summary>
        /// Callers get the actor rather than the BeaconClient, so the beacon's lifetime is managed
        /// through the actor and its pipe.
        /// </summary>
        public static NetMQActor Create(int broadcastPort, int port)
        {
            var logger = LoggerManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            logger.Log("Starting Client Beacon on broadcast port " + broadcastPort + " and sharing the service port " + port);

            var client = new BeaconClient(broadcastPort, port);
            return client.m_actor;
        }


        private void RunActor(PairSocket shim)
        {
            m_shim = shim;

            //  Create beacon to broadcast
            using (var beacon = m_beacon = new NetMQBeacon())
            {
                // The handler is attached before the poller runs, so the end-of-actor command
                // reaches OnShimReady.
                m_shim.ReceiveReady += OnShimReady;

                m_beacon.Configure(m_broadcastPort);

                // We advertise our service name, transport and port
                // A peer may also infer our address by examining the received packet

                string serviceName = "prox::ctrlr::" + m_port;
                // For example, port 5555 gives "prox::ctrlr::5555", which is rebroadcast every
                // five seconds.
                m_beacon.Publish(serviceName, TimeSpan.FromSeconds(5));

                // Both sockets are polled on this thread, and that thread owns them.
                m_poller = new NetMQPoller { m_shim, m_beacon };

                // signal shim that beacon is ready
                m_shim.SignalOK();

                // start handling the sockets (this will block until Stop is called)
                m_poller.Run();

                this.Log("Shutdown Beacon");
            }
        }

        /// <summary>
        /// Each frame on the shim is read. Only the end message stops the poller, and any other
        /// command is consumed and ignored.
        /// </summary>
        private void OnShimReady(object sender, NetMQSocketEventArgs e)
        {
            string command = m_shim.ReceiveFrameString();

            if (command == NetMQActor.EndShimMessage)
            {
                m_poller.Stop();
            }
        }

        public void StopBeacon(string message)
        {
            m_poller.Stop();
        }
    }
}
