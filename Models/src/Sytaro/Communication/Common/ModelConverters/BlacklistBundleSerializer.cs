/*
 * Writes a blacklist bundle as a wipe flag byte, a one-byte card count and then one 16-byte slot
 * per card: 8 bytes of encoded id followed by the expiration bytes from the date converter.
 * Deserialize walks the same layout. It stops at the first slot that does not fit and drops slots
 * made entirely of zero bytes.
 */
using Google.Protobuf;
using Models.OfflineLock;
using Models.Shared;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class BlacklistBundleSerializer : BaseProtobufSerializer<BlacklistBundle>
    {
        /// <summary>
        /// Slot size: 8 id bytes plus 8 expiration bytes, matching the Take and Skip offsets in
        /// DeserializeBlockedCard.
        /// </summary>
        public static readonly int BLOCKED_CARD_LENGTH = 16;

        public override byte[] Serialize(BlacklistBundle bb)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(PrimConverters.BoolType.GetByte(bb.Wipe));
            // The count is one byte, so at most 255 cards are written, and the count matches them.
            var blockedCards = bb.BlacklistedCards.Take(byte.MaxValue).ToList();
            bytes.Add(PrimConverters.UInt8Type.GetByte((ushort)blockedCards.Count));

            foreach (var blockedCard in blockedCards)
            {
                bytes.AddRange(this.SerializeBlockedCard(blockedCard));
            }

            return bytes.ToArray();
        }

        public override BlacklistBundle Deserialize(byte[] bytes)
        {
            int index = 0;

            BlacklistBundle bb = new BlacklistBundle();
            bb.Wipe = PrimConverters.BoolType.GetValue(bytes[index]);
            index++;

            var cardCount = PrimConverters.UInt8Type.GetValue(bytes[index]);
            index++;

            for (int i = 0; i < cardCount; i++)
            {
                // Example: a count of 2 with 20 bytes reads the slot at offset 2, which ends at
                // 18. It then stops before the slot at 18 and returns one card.
                if (index + BLOCKED_CARD_LENGTH > bytes.Length)
                {
                    //Problem.. bundle is not full
                    return bb;
                }

                var blockedCard = this.DeserializeBlockedCard(bytes.Skip(index).Take(BLOCKED_CARD_LENGTH).ToArray());
                // The index advances even for empty slots, so later slots keep their fixed
                // offsets.
                index += BLOCKED_CARD_LENGTH;

                if (blockedCard != null)
                {
                    bb.BlacklistedCards.Add(blockedCard);
                }
            }
            return bb;
        }

        private byte[] SerializeBlockedCard(BlockedCard bc)
        {
            List<byte> bytes = new List<byte>();
            // The id is requested at exactly 8 bytes so the slot keeps its fixed width.
            bytes.AddRange(GetBytesExactly(bc.EncodedId.ToArray(), 8));

            if (bc.Expiration == null)
            {
                // The default expiration is assigned onto the caller's card.
                bc.Expiration = new DateTime();
            }
            bytes.AddRange(LandeVex.SytaroDateConverter.UnixToDateTime(bc.Expiration.UnixDateTime));
            return bytes.ToArray();
        }

        private BlockedCard DeserializeBlockedCard(byte[] bytes)
        {
            // An all-zero slot counts as empty and yields null, which Deserialize skips without
            // adding a card.
            bool isEmptySlot = bytes.All(b => b == 0x00);
            if (isEmptySlot)
            {
                return null;
            }

            BlockedCard bc = new BlockedCard();
            bc.EncodedId = ByteString.CopyFrom(bytes.Take(8).ToArray());
            bc.Expiration = new DateTime { UnixDateTime = LandeVex.SytaroDateConverter.DateTimeToUnix(bytes.Skip(8).Take(8).ToArray()) };
            return bc;
        }
    }
}
