/*
 * Packs one circle-stepping action into a 16-byte firmware step record. Each 16-bit field is
 * stored high byte first, and byte 15 is never written, so it keeps the Dummy filler. Convert
 * expects an action for which Supports returns true: any other type leaves clse null and the next
 * line throws.
 */
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions
{
    class CircleSteppinigActionConverter : IActionConverter {
        public byte[] Convert(
            Action a, 
            int sentenceIndex,
            int stepCount,
            int stepIndex,
            bool loop,
            System.IServiceProvider provider) {
            CircleSteppingAction clse = a as CircleSteppingAction;
            int picIndex = ((IPicture)clse.Picture).Id;

            byte[] data = new byte[16];
            for (int i = 0; i < data.Length; i++) {
                data[i] = Nx1FirmwareApi.Dummy;
            }
            // Each int keeps only its low 16 bits; for example, a stepCount of 300 gives 0x01 then
            // 0x2C.
            data[0] = (byte)((stepCount >> 8) & 0xff);
            data[1] = (byte)(stepCount & 0xff);
            data[2] = (byte)((sentenceIndex >> 8) & 0xff);
            data[3] = (byte)(sentenceIndex & 0xff);
            data[4] = (byte)((stepIndex >> 8) & 0xff);
            data[5] = (byte)(stepIndex & 0xff);
            data[6] = (byte)((picIndex >> 8) & 0xff);
            data[7] = (byte)(picIndex & 0xff);
            data[8] = Nx1FirmwareApi.EffectCircleStepping;//full cycle across the start-end pattern.
            data[9] = (byte)((clse.DurationInMs >> 8) & 0xff);
            data[10] = (byte)(clse.DurationInMs & 0xff);
            // Stores one less than the number of stepping masks, so three masks store 2.
            data[11] = (byte)(clse.SteppingMasks.Count - 1);
            data[12] = (byte)((clse.Id >> 8) & 0xff);
            data[13] = (byte)(clse.Id & 0xff);
            data[14] = loop ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable;
            return data;
        }

        public bool Supports(Action action) {
            return action is CircleSteppingAction;
        }
    }
}
