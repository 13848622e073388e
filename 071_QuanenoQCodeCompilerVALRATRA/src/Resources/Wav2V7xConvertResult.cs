/*
 * Holds the outcome of converting a wav resource to V7x for one resource slot: the encoding factor
 * used, the sample rate and the path of the produced file.
 */
using System.Collections.Generic;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    class Wav2V7xConvertResult : AbstractNY7ResourceConvertResult
    {
        private List<string> msgs = new List<string>();

        public Wav2V7xConvertResult(ResourceSlot slot)
			: base(slot)
        {
        }

        public VoiceEncodingFactor ConvertedFactor { get; set; }

        public string TargetFileName { get; set; }

        public override bool OutputExists()
        {
            // With no target path set, this reports no output without calling File.Exists.
            if (string.IsNullOrEmpty(TargetFileName))
            {
                return false;
            }
            return File.Exists(TargetFileName);
        }

        public int SampleRate { get;  internal set; }
    }
}
