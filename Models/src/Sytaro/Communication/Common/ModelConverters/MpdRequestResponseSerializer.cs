using Google.Protobuf;
using Models.OfflineLock;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    /// <summary>
    /// The lock's answer to an MpdRequest: the total number of indexes (2 bytes, little-endian),
    /// then the data of the requested index, which fills the rest. MPDLockInfoSerializer skips
    /// these two leading bytes when it reads lock info.
    /// </summary>
    public class MpdRequestResponseSerializer : BaseProtobufSerializer<MpdRequestResponse>
    {
        public override byte[] Serialize(MpdRequestResponse response)
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(UInt16Type.GetBytes((ushort)response.TotalIndexes));
            bytes.AddRange(response.Data.ToByteArray());

            return bytes.ToArray();
        }

        public override MpdRequestResponse Deserialize(byte[] bytes)
        {
            MpdRequestResponse response = new MpdRequestResponse();
            response.TotalIndexes = UInt16Type.GetValue(bytes.Take(2).ToArray());
            response.Data = ByteString.CopyFrom(bytes.Skip(2).ToArray());

            return response;
        }
    }
}
