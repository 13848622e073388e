/*
 * Packs a static action into a 16-byte step record holding the step header, picture id, effect
 * code, 16-bit duration and loop flag. Bytes 12 to 15 are left as Dummy filler. Supports returns
 * false for a static action whose picture is a VixenPicture.
 */
using System;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions {
    class StaticActionConverter : IActionConverter {
        public byte[] Convert(
            Action a, 
            int sentenceIndex,
            int stepCount,
            int stepIndex,
            bool loop,
            System.IServiceProvider provider) {
            StaticAction stat = a as StaticAction;
            int picIndex = ((IPicture)stat.Picture).Id;
            byte effect = Nx1FirmwareApi.EffectStatic;
            // A VixenSinglePicture switches the effect code from static to Vixen; the rest of the
            // record is the same.
            if (stat.Picture is VixenSinglePicture) {
                effect = Nx1FirmwareApi.EffectVixen;
            }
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
            data[8] = effect;
            // A duration above 65535 ms keeps only its low 16 bits.
            int duration = stat.DurationInMs;
            data[9] = (byte)((duration >> 8) & 0xff);
            data[10] = (byte)(duration & 0xff);
            data[11] = loop ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable;
            return data;
        }

        public bool Supports(Action action) {
            return (action is StaticAction) && (!(action.Picture is VixenPicture));
        }
    }
}
