/*
 * Abstract base for the hand-written byte encoders of protobuf model messages. Subclasses supply
 * Serialize and Deserialize. The IMessage wrappers let callers use any serializer without knowing
 * T. Helpers copy lists and force arrays to a fixed width.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Google.Protobuf;

namespace Sytaro.Communication.Common.ModelConverters
{
    public abstract class BaseProtobufSerializer<T> where T : IMessage
    {
        public abstract byte[] Serialize(T message);

        public abstract T Deserialize(byte[] bytes);

        public byte[] SerializeIMessage(T message)
        {
            return Serialize(message);
        }

        /// <summary>
        /// Deserialize already returns a T constrained to IMessage, so the cast only widens the
        /// static type.
        /// </summary>
        public IMessage DeserializeIMessage(byte[] bytes)
        {
            return (IMessage)Deserialize(bytes);
        }

        protected byte[] GetByteArrayFromList(List<byte> array)
        {
            int n = array.Count;
            byte[] theByte = new byte[n];
            int i;
            for (i = 0; i < n; i++)
            {
                theByte[i] = array[i];
            }

            return theByte;
        }

        /// <summary>
        /// Result is always count bytes long: longer input is truncated and shorter input is
        /// zero-padded. For example, 3 bytes with count 16 gives those 3 bytes followed by 13
        /// zeros.
        /// </summary>
        protected byte[] GetBytesExactly (byte[] data, int count)
        {
            byte[] bytes = new byte[count];
            var take = Math.Min(data.Count(), count);
            for (int i = 0; i < take; i++)
            {
                bytes[i] = data[i];
            }
            return bytes;
        }

        protected void AddBytes(List<byte> list, byte[] bytesToAdd)
        {
            for(int i = 0; i < bytesToAdd.Count(); i++)
            {
                list.Add(bytesToAdd[i]);
            }
        }
    }
}
