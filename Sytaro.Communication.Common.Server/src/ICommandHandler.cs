/*
 * Generic contract mapping a protobuf request to a protobuf response, with a separate
 * invalid-command reply.
 */
using Google.Protobuf;

namespace Sytaro.Communication.Common.Server
{
    public interface ICommandHandler<T, K> where T : IMessage where K : IMessage
    {
        K HandleCommand(T command);

        K handleInvalidCommand();
    }
}
