using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Reflection;
using Xunit;

namespace Models.Tests
{
    public class DescriptorBindingTests
    {
        // The *Reflection holders name each message's properties; the
        // generated classes must carry them, or reflection (JSON, ToString) fails on first use.
        [Fact]
        public void EveryMessageField_BindsToItsClass()
        {
            var files = new[]
            {
                global::Models.AcsController.AcsControllerReflection.Descriptor,
                global::Models.AcsMpd.AcsMpdReflection.Descriptor,
                global::Models.Card.CardReflection.Descriptor,
                com.pelderix.switchtech.protobuf.compiled.SwitchtechApiReflection.Descriptor,
                Sytaro.Firmware.Common.Models.FirmwareReflection.Descriptor
            };
            var all = files.SelectMany(f => f.Dependencies.Append(f)).Distinct().SelectMany(f => Nested(f.MessageTypes));

            foreach (var message in all)
            {
                Assert.NotNull(message.ClrType);
                Assert.All(message.Fields.InDeclarationOrder(), f => Assert.NotNull(f.Accessor));
                Assert.NotNull(message.Parser.ParseFrom(new byte[0]).ToString());
            }
        }

        private static IEnumerable<MessageDescriptor> Nested(IEnumerable<MessageDescriptor> messages)
        {
            return messages.SelectMany(m => new[] { m }.Concat(Nested(m.NestedTypes)));
        }
    }
}
