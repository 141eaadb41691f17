using Google.Protobuf;
using NetMQ;
using NetMQ.Sockets;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Sytaro.Communication.Server
{
    /// <summary>
    /// The device listeners' transport: a NetMQ ResponseSocket bound to tcp://*:port. Each request is
    /// one frame holding a command package; it is parsed and handed to the command handler, and the
    /// reply is one frame holding the handler's response package. Devices connect with a NetMQ
    /// RequestSocket, as the server itself does towards a controller.
    /// </summary>
    public abstract class CommandSocketManager<TCommand, TResponse> : ILoggable
        where TCommand : IMessage<TCommand>, new()
        where TResponse : IMessage
    {
        private static readonly TimeSpan StopCheckInterval = TimeSpan.FromMilliseconds(250);

        private readonly ICommandHandler<TCommand, TResponse> _handler;
        private readonly MessageParser<TCommand> _parser = new MessageParser<TCommand>(() => new TCommand());
        private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim(true);
        private volatile bool _stopping;

        protected CommandSocketManager(ICommandHandler<TCommand, TResponse> handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Listens on the port and answers requests on the calling thread until Stop is called.
        /// Throws when the port cannot be bound.
        /// </summary>
        public void Start(int port)
        {
            _stopping = false;
            _stopped.Reset();
            try
            {
                using (var socket = new ResponseSocket())
                {
                    socket.Options.Linger = TimeSpan.Zero;
                    socket.Bind("tcp://*:" + port);
                    this.Log(new LogEntry(LoggingEventType.Information, $"{GetType().Name} listening on port {port}", null));
                    var frames = new List<byte[]>();
                    while (!_stopping)
                    {
                        if (!socket.TryReceiveMultipartBytes(StopCheckInterval, ref frames))
                            continue;
                        socket.SendFrame(Answer(frames[0]));
                    }
                }
            }
            finally
            {
                _stopped.Set();
            }
        }

        public void Stop()
        {
            _stopping = true;
            _stopped.Wait(TimeSpan.FromSeconds(5));
        }

        private byte[] Answer(byte[] request)
        {
            TResponse response;
            try
            {
                response = _handler.HandleCommand(_parser.ParseFrom(request));
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"{GetType().Name} could not handle a request", e));
                response = _handler.handleInvalidCommand();
            }
            return Pack(response.ToByteArray());
        }

        /// <summary>
        /// The bytes of the reply frame for a response package.
        /// </summary>
        protected virtual byte[] Pack(byte[] response)
        {
            return response;
        }
    }
}
