/*
 * Frames a message as one type byte, a two-byte bundle length written by UInt16Type, and the
 * bundle bytes. Deserialize reverses this. It treats the length header as a maximum and trims it
 * to what is actually present.
 */
using Google.Protobuf;
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.ModelConverters.Exceptions;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class MessageUnionSerializer : BaseProtobufSerializer<MessageUnion>
    {
        public override byte[] Serialize(MessageUnion messageUnion)
        {
            List<byte> bytes = new List<byte>();

            //MessageUnion Type
            byte messageTypeByte = UInt8Type.GetByte((ushort)messageUnion.Type);
            bytes.Add(messageTypeByte);

            //MessageUnion Buffer Length
            ushort bufferLength = (ushort)(messageUnion.Bundle == null ? 0 : messageUnion.Bundle.Length);
            byte[] bufferLengthBytes = UInt16Type.GetBytes(bufferLength);

            bytes.AddRange(bufferLengthBytes);
            if (messageUnion.Bundle != null)
            {
                bytes.AddRange(messageUnion.Bundle);
            }

            return bytes.ToArray();
        }

        public override MessageUnion Deserialize(byte[] bytes)
        {
            MessageUnion messageUnion = new MessageUnion();
            int index = 0;

            // Message Type
            messageUnion.Type = (MessageUnion.Types.MessageType)UInt8Type.GetValue(bytes[index]);
            index++;

            // Bundle Length
            var bufferLength = (int)UInt16Type.GetValue(bytes.Skip(index).Take(2).ToArray());
            index += 2;

            // make sure length is correct
            bufferLength = Math.Min(bufferLength, bytes.Length - index);

            // Bundle
            messageUnion.Bundle = ByteString.CopyFrom(bytes.Skip(index).Take(bufferLength).ToArray());

            return messageUnion;
        }

    }
}
