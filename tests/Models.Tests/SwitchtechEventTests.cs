using Google.Protobuf;
using com.pelderix.switchtech.protobuf.compiled;
using Xunit;

namespace Models.Tests
{
    public class SwitchtechEventTests
    {
        [Fact]
        public void DeviceEventInAnApiEvent_ParsesAsTheEventImportReadsIt()
        {
            var deviceEvent = new DeviceEvent
            {
                DeviceId = 12,
                DeviceType = DeviceType.Core,
                KeyNumber = ByteString.CopyFrom(new byte[] { 0x39, 0x30, 0, 0 }),
                Timestamp = 1700000000,
                Type = DeviceEventType.KeyAuthorised,
                Reason = DeviceEventReason.Unspecified
            };
            var apiEvent = new Event { Device = deviceEvent };

            var received = Event.Parser.ParseFrom(apiEvent.ToByteArray());
            var parsed = DeviceEvent.Parser.ParseFrom(received.Device.ToByteArray());

            Assert.Equal(deviceEvent, parsed);
            Assert.Equal("switchtech_api.proto", Event.Descriptor.File.Name);
        }
    }
}
