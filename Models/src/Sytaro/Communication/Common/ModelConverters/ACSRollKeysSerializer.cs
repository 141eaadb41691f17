/*
 * Converts an ACS roll key message to and from a fixed 16-byte key block.
 */
using Models.OfflineLock;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class ACSRollKeysSerializer : BaseProtobufSerializer<AcsRollKeys>
    {
        public static readonly int LENGTH = 16;

        public override byte[] Serialize(AcsRollKeys rk)
        {
            List<byte> bytes = new List<byte>();

            // GetBytesExactly truncates or zero-pads to LENGTH, so a 10-byte key goes out as 10
            // key bytes followed by 6 zero bytes.
            bytes.AddRange(GetBytesExactly(rk.Key.ToArray(), LENGTH));

            return bytes.ToArray();
        }

        public override AcsRollKeys Deserialize(byte[] bytes)
        {
            AcsRollKeys rk = new AcsRollKeys();

            // The whole input becomes the key with no length check, so a padded key comes back
            // with its trailing zeros.
            rk.Key = Google.Protobuf.ByteString.CopyFrom(bytes);

            return rk;
        }
    }
}
