using Models.OfflineLock;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    /// <summary>
    /// Request type (1 byte), then the requested index (2 bytes, little-endian).
    /// </summary>
    public class MpdRequestSerializer : BaseProtobufSerializer<MpdRequest>
    {
        public const int LENGTH = 3;

        public override byte[] Serialize(MpdRequest mpdRequest)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(UInt8Type.GetByte((ushort)mpdRequest.RequestType));
            bytes.AddRange(UInt16Type.GetBytes((ushort)mpdRequest.Index));

            return bytes.ToArray();
        }

        public override MpdRequest Deserialize(byte[] bytes)
        {
            MpdRequest mpdRequest = new MpdRequest();
            mpdRequest.RequestType = (MpdRequest.Types.BundleType)UInt8Type.GetValue(bytes[0]);
            mpdRequest.Index = UInt16Type.GetValue(bytes.Skip(1).Take(2).ToArray());

            return mpdRequest;
        }
    }
}
