/*
 * Packs a delay action into a 16-byte step record that has no picture, so the NoPicture code goes
 * where other converters put the picture id. The record holds the step header in bytes 0 to 5,
 * then the effect code, the duration high byte first and the loop flag. Bytes 12 to 15 keep the
 * Dummy filler.
 */
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions
{
    class DelayActionConverter : IActionConverter
    {
        public byte[] Convert(
            Action action, 
            int sentenceIndex,
            int stepCount,
            int stepIndex,
            bool loop,
            System.IServiceProvider provider) {
            // Only a DelayAction is expected here, as Supports checks; any other type leaves da
            // null.
            DelayAction da = action as DelayAction;
            byte[] data = new byte[16];
            for (int i = 0; i < data.Length; i++) {
                data[i] = Nx1FirmwareApi.Dummy;
            }
            data[0] = (byte)((stepCount >> 8) & 0xff);
            data[1] = (byte)(stepCount & 0xff);
            data[2] = (byte)((sentenceIndex >> 8) & 0xff);
            data[3] = (byte)(sentenceIndex & 0xff);
            data[4] = (byte)((stepIndex >> 8) & 0xff);
            data[5] = (byte)(stepIndex & 0xff);
            data[6] = (byte)((Nx1FirmwareApi.NoPicture >> 8) & 0xff);
            data[7] = (byte)(Nx1FirmwareApi.NoPicture & 0xff);
            data[8] = Nx1FirmwareApi.EffectDelay;
            data[9] = (byte)((da.DurationInMs >> 8) & 0xff);
            data[10] = (byte)(da.DurationInMs & 0xff);
            data[11] = loop ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable;
            return data;
        }

        public bool Supports(Action action) {
            return action is DelayAction;
        }
    }
}
