/*
 * Converts a card roll key message to and from a fixed 16-byte key block.
 */
using Models.OfflineLock;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class CardRollKeysSerializer : BaseProtobufSerializer<CardRollKeys>
    {
        public static readonly int LENGTH = 16;

        public override byte[] Serialize(CardRollKeys crk)
        {
            List<byte> bytes = new List<byte>();

            // Keys longer than LENGTH are cut to 16 bytes, and shorter ones are zero-padded to 16.
            bytes.AddRange(GetBytesExactly(crk.Key.ToArray(), LENGTH));

            return bytes.ToArray();
        }

        public override CardRollKeys Deserialize(byte[] bytes)
        {
            CardRollKeys crk = new CardRollKeys();

           // All input bytes become the key unchanged, so a key padded on the way out returns with
           // its padding.
           crk.Key = Google.Protobuf.ByteString.CopyFrom(bytes);

            return crk;
        }
    }
}
