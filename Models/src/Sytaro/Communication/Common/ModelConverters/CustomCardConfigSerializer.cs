using Google.Protobuf;
using Models.OfflineLock;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using System.Collections.Generic;

namespace Sytaro.Communication.Common.ModelConverters
{
    /// <summary>
    /// The custom card configuration in field order: card id mode (1 byte), the application write
    /// and read keys and the custom id write and read keys (16 bytes each, padded with zeros), the
    /// custom id application id (3 bytes), then file id, file length, index and length of the
    /// custom id (1 byte each): 71 bytes.
    /// </summary>
    public class CustomCardConfigSerializer : BaseProtobufSerializer<CustomCardConfigBundle>
    {
        public const int KEY_LENGTH = 16;

        public const int APP_ID_LENGTH = 3;

        public const int LENGTH = 1 + (4 * KEY_LENGTH) + APP_ID_LENGTH + 4;

        public override byte[] Serialize(CustomCardConfigBundle bundle)
        {
            CustomCardConfig config = bundle.CustomCardConfig ?? new CustomCardConfig();
            List<byte> bytes = new List<byte>();

            bytes.Add(UInt8Type.GetByte((ushort)config.CardIdMode));
            bytes.AddRange(GetBytesExactly(config.AppWriteKey.ToByteArray(), KEY_LENGTH));
            bytes.AddRange(GetBytesExactly(config.AppReadKey.ToByteArray(), KEY_LENGTH));
            bytes.AddRange(GetBytesExactly(config.CustomIdWriteKey.ToByteArray(), KEY_LENGTH));
            bytes.AddRange(GetBytesExactly(config.CustomIdReadKey.ToByteArray(), KEY_LENGTH));
            bytes.AddRange(GetBytesExactly(config.CustomIdAppId.ToByteArray(), APP_ID_LENGTH));
            bytes.Add(UInt8Type.GetByte((ushort)config.CustomIdFileId));
            bytes.Add(UInt8Type.GetByte((ushort)config.CustomIdFileLength));
            bytes.Add(UInt8Type.GetByte((ushort)config.CustomIdIndex));
            bytes.Add(UInt8Type.GetByte((ushort)config.CustomIdLength));

            return bytes.ToArray();
        }

        public override CustomCardConfigBundle Deserialize(byte[] bytes)
        {
            CustomCardConfig config = new CustomCardConfig();
            int index = 0;

            config.CardIdMode = (CustomCardConfig.Types.CardIdMode)UInt8Type.GetValue(bytes[index]);
            index++;
            config.AppWriteKey = ByteString.CopyFrom(bytes, index, KEY_LENGTH);
            index += KEY_LENGTH;
            config.AppReadKey = ByteString.CopyFrom(bytes, index, KEY_LENGTH);
            index += KEY_LENGTH;
            config.CustomIdWriteKey = ByteString.CopyFrom(bytes, index, KEY_LENGTH);
            index += KEY_LENGTH;
            config.CustomIdReadKey = ByteString.CopyFrom(bytes, index, KEY_LENGTH);
            index += KEY_LENGTH;
            config.CustomIdAppId = ByteString.CopyFrom(bytes, index, APP_ID_LENGTH);
            index += APP_ID_LENGTH;
            config.CustomIdFileId = UInt8Type.GetValue(bytes[index++]);
            config.CustomIdFileLength = UInt8Type.GetValue(bytes[index++]);
            config.CustomIdIndex = UInt8Type.GetValue(bytes[index++]);
            config.CustomIdLength = UInt8Type.GetValue(bytes[index]);

            return new CustomCardConfigBundle { CustomCardConfig = config };
        }
    }
}
