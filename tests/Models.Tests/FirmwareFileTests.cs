using System.IO;
using System.Linq;
using Google.Protobuf;
using Sytaro.Firmware.Common;
using Sytaro.Firmware.Common.Models;
using Xunit;

namespace Models.Tests
{
    public class FirmwareFileTests
    {
        [Fact]
        public void LockFirmwareFile_YieldsHeaderAndTheBinaryItsHashNames()
        {
            var binary = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            var header = new OfflineLockFirmwareProto
            {
                Name = "Lock Interior",
                VersionMajor = 2,
                VersionMinor = 1,
                VersionBuild = 40,
                RawVersion = "2.1.40",
                ValidationHash = FirmwareHelper.GetHashFromBinary(binary)
            };
            header.HardwareCompatibility.Add("1.0");
            var file = new MemoryStream();
            header.WriteDelimitedTo(file);
            file.Write(binary, 0, binary.Length);
            file.Position = 0;

            // the steps of FirmwareManager.UploadLockFirmware
            var read = FirmwareHelper.ReadOfflineLockFirmwareProtoFromStream(file);
            file.Seek(FirmwareHelper.ReadFirmwareIndexFromStream(file), SeekOrigin.Begin);
            var payload = new MemoryStream();
            file.CopyTo(payload);

            Assert.Equal(header, read);
            Assert.Equal(binary, payload.ToArray());
            Assert.Equal(read.ValidationHash, FirmwareHelper.GetHashFromBinary(payload.ToArray()));
            Assert.Equal(new[] { 2, 1, 40 }, FirmwareHelper.GetVersionNumberListFromString(read.RawVersion, 3));
        }
    }
}
