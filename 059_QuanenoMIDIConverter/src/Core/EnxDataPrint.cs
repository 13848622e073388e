/*
 * Writes an envelope as EnvParameterInt records. A header record holds the initial level and a
 * packed word of counts and addresses, and one record follows for each segment with its target
 * value and slope.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.MIDIConverter.Utils;

    internal class EnxDataPrint : AbstractEnvelopeDataPrint
    {
        public EnxDataPrint(ChangeNameOutputStreamProvider outputStreamProvider)
            : base(new RawDataFileWriter(new BinaryWriter(outputStreamProvider.Open(outputStreamProvider.Name))))
        {
        }

        internal override void ExportEnvelope(int releaseCount,
            int adCount,
            int sustainCount,
            int initialValue,
            List<EnvelopeData> envData)
        {
            // With no sustain section the release byte is zero; otherwise it is adCount + 1, and
            // the sustain byte is adCount + sustainCount + 1. For example, counts 3 and 2 give 4
            // and 6. Only the low byte of each value is kept.
            byte releaseAddress = sustainCount == 0 ? (byte)0x00 : (byte)(adCount + 1);
            byte sustainAddress = (byte)(adCount + sustainCount + 1);
            byte totalDataCount = (byte)envData.Count;
            int epdVerSlopeTemp = BitConverter.ToInt32(new byte[4] {totalDataCount, 2, releaseAddress, sustainAddress}, 0);

            var itemi = new EnvParameterInt() { Sample = (uint)initialValue, Slope = epdVerSlopeTemp };

            this.PrintCode(Struct.ToByteArray(itemi));

            foreach (var envi in envData)
            {
                EnvParameterInt datai = new EnvParameterInt {Sample = (uint) envi.TargetValue, Slope = envi.Slope};
                this.PrintCode(Struct.ToByteArray(datai));
            }
        }
    }
}
