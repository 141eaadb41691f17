using Models.OfflineLock;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Common.ModelConverters
{
    /// <summary>
    /// One byte: the stimuli option value.
    /// </summary>
    public class StimuliBundleSerializer : BaseProtobufSerializer<StimuliBundle>
    {
        public const int LENGTH = 1;

        public override byte[] Serialize(StimuliBundle stimuliBundle)
        {
            return new byte[] { UInt8Type.GetByte((ushort)stimuliBundle.Stimuli) };
        }

        public override StimuliBundle Deserialize(byte[] bytes)
        {
            return new StimuliBundle { Stimuli = (StimuliBundle.Types.StimuliOptions)UInt8Type.GetValue(bytes[0]) };
        }
    }
}
