/*
 * Packs a twinkle action into a 16-byte step record: step header, picture id, twinkle effect code,
 * 16-bit duration, the blink period in milliseconds from Utility.CalcFrequency, and the loop flag
 * in byte 13. Bytes 14 and 15 are left as Dummy filler.
 */
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions {
    class TwinkleActionConverter : IActionConverter {
        public byte[] Convert(
            Action a, 
            int sentenceIndex,
            int stepCount,
            int stepIndex,
            bool loop,
            System.IServiceProvider provider) {
            TwinkleAction tw = a as TwinkleAction;
            int picIndex = ((IPicture)tw.Picture).Id;
            byte[] data = new byte[16];
            for (int i = 0; i < 16; i++) {
                data[i] = Nx1FirmwareApi.Dummy;
            }
            data[0] = (byte)((stepCount >> 8) & 0xff);
            data[1] = (byte)(stepCount & 0xff);
            data[2] = (byte)((sentenceIndex >> 8) & 0xff);
            data[3] = (byte)(sentenceIndex & 0xff);
            data[4] = (byte)((stepIndex >> 8) & 0xff);
            data[5] = (byte)(stepIndex & 0xff);
            data[6] = (byte)((picIndex >> 8) & 0xff);
            data[7] = (byte)(picIndex & 0xff);
            data[8] = Nx1FirmwareApi.EffectTwinkle;
            int duration = tw.DurationInMs;
            data[9] = (byte)((duration >> 8) & 0xff);
            data[10] = (byte)(duration & 0xff);
            // The frequency in Hz becomes a period in ms, stored high byte first; for example, 4
            // Hz gives 250. A period above 65535 ms keeps only its low 16 bits.
            int freq = Utility.CalcFrequency(tw.Frequency);
            data[11] = (byte)((freq >> 8) & 0xff);
            data[12] = (byte)(freq & 0xff);
            data[13] = loop ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable;
            return data;
        }

        public bool Supports(Action action) {
            return action is TwinkleAction;
        }
    }
}
