/*
 * Converts a patch's envelope data for the NY7 configuration and records how many bytes of ROM the
 * converted envelope uses.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    class NY7EnvTable : AbstractEnvTable<NY7QMidiConfig>
    {
        internal NY7EnvTable(PatchTypeContentPair patchContentPair, NY7QMidiConfig config) : base(patchContentPair, config)
        {
            
        }

        /// <summary>
        /// エンベロープ・テーブルを出力する。
        /// </summary>
        protected override void ExportEnXFile(EnvConfigure envConfigure)
        {
            var rawAmp = new List<EnvRawData>();
            var rawPitch = new List<EnvRawData>();
            var rawFilter = new List<EnvRawData>();


            // The three lists are passed by ref, so AdjustEnvelopeDataPoint can fill or replace
            // the amplitude, pitch and filter point lists before conversion.
            Services.AdjustEnvelopeDataPoint(PatchContentPair.PatchContent, ref rawAmp, ref rawPitch, ref rawFilter, envConfigure);

            En7Convert en7 = new En7Convert(rawAmp, rawPitch, rawFilter, envConfigure);
            en7.ConvertToEnvelope();


            // The size is written back onto the shared patch content, where later steps can read
            // it.
            PatchContentPair.PatchContent.EnvlopeRomSizeinByte = en7.EnvelopeRomSize;
        }
    }
}
