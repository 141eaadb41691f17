/*
 * Converts a firmware bundle to and from a fixed binary layout. The layout is one byte for Wipe,
 * one byte for Process, a two-byte update length, three version bytes, and then the update bytes
 * themselves.
 */
using Google.Protobuf;
using Models.OfflineLock;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Common.ModelConverters {
	public class FirmwareBundleSerializer : BaseProtobufSerializer<FirmwareBundle> {
		const int FIRMWARE_VERSION_LENGTH = 3;

		public override byte[] Serialize(FirmwareBundle firmwareBundle) {
			List<byte> ret = new List<byte>();
			ret.Add(BoolType.GetByte(firmwareBundle.Wipe));
			ret.Add(BoolType.GetByte(firmwareBundle.Process));
			// An absent update is written as length 0, so Deserialize then copies no update bytes.
			byte[] firmwareUpdateLengths = UInt16Type.GetBytes((ushort)(firmwareBundle.FirmwareUpdate == null ? 0 : firmwareBundle.FirmwareUpdate.Length));
			ret.AddRange(firmwareUpdateLengths);
			// The version always takes exactly three bytes, so the update data starts at offset 7.
			ret.AddRange(GetBytesExactly(firmwareBundle.FirmwareVersion.ToByteArray(), FIRMWARE_VERSION_LENGTH));
			if (firmwareBundle.FirmwareUpdate != null) {
				ret.AddRange(firmwareBundle.FirmwareUpdate.ToByteArray());
			}

			return ret.ToArray();
		}

		public override FirmwareBundle Deserialize(byte[] bytes) {
			FirmwareBundle ret = new FirmwareBundle();
			int idx = 0;
			ret.Wipe = bytes[idx] != 0;
			idx++;
			ret.Process = bytes[idx] != 0;
			idx++;
			// Example: a 17-byte input holding a 10-byte update has its length read from bytes
			// 2–3. The update is then copied from offset 7 to the end.
			var firmwareUpdateLength = UInt16Type.GetValue(bytes.Skip(idx).Take(2).ToArray());
			idx += 2;
			ret.FirmwareVersion = ByteString.CopyFrom(bytes, idx, FIRMWARE_VERSION_LENGTH);
			idx += FIRMWARE_VERSION_LENGTH;
			ret.FirmwareUpdate = ByteString.CopyFrom(bytes, idx, firmwareUpdateLength);

			return ret;
		}
	}
}
