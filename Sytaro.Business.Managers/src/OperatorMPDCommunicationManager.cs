/*
 * Bridges a door's raw bytes to the operator side. It parses the bytes as a protobuf
 * AcsMpdCommandPackage, passes the package to the imported command handler, and returns the
 * serialized response framed by MessageHelper.PackMessage. A null input goes to the handler's
 * invalid-command path instead.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using System.ServiceModel;
using Google.Protobuf;
using Models.AcsMpd;
using Sytaro.Communication.Common.Server;
using System.ComponentModel.Composition;
using Sytaro.Communication.Common;

namespace Sytaro.Business.Managers
{
    [Export(typeof(IOperatorMPDCommunicationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    public class OperatorMPDCommunicationManager : ManagerBase, IOperatorMPDCommunicationService
    {
        public OperatorMPDCommunicationManager()
        {
        }

        /// <summary>
        /// Creates the manager with the given command handler.
        /// </summary>
        /// <param name="commandHandler"></param>
        public OperatorMPDCommunicationManager(ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> commandHandler)
        {
            _commandHandler = commandHandler;
        }

        /// <summary>
        /// Set either by [Import] or by the constructor; the getter is protected, so outside code
        /// can only replace the handler.
        /// </summary>
        [Import]
        public ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> _commandHandler { protected get; set; }

        /// <summary>
        /// This method will receive the receive byte array from the Door and return the response byte array from the Operator
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public byte[] SendBytes(byte[] bytes)
        {
            // Null input gives a null request; bytes that are not a valid package make ParseFrom
            // throw before any handler is called.
            AcsMpdCommandPackage request = bytes != null ? AcsMpdCommandPackage.Parser.ParseFrom(bytes) : null;

            AcsMpdResponsePackage response = null;
            // Stays empty when the handler returns null, so the caller gets zero bytes rather than
            // null.
            var responseBytes = new byte[0];

            if (request != null)
            {
                response = _commandHandler.HandleCommand(request);
            }
            else
            {
                response = _commandHandler.handleInvalidCommand();
            }

            if (response != null)
            {
                responseBytes = response.ToByteArray();
                // Framing is applied to the already serialized protobuf bytes, so the order of
                // these two steps matters.
                responseBytes = MessageHelper.PackMessage(responseBytes);
            }
            return responseBytes;
        }
    }
}
