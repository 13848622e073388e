/*
 * Holds the result of a Telrevan voice conversion: sample rate, target file, QIO channel count and
 * highest mark number. OutputExists checks only that TargetFileName exists on disk. LoadUtil
 * copies the sample rate, target and mark number into the voice info.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    class TelrevanConvertResult : AbstractIxbeZoResourceConvertResult
    {
        internal TelrevanConvertResult(ResourceSlot slot) : base(slot)
        {
        }

        public int SampleRate { get; set; }
        public string TargetFileName { get; set; }
        public int QioChannelCount { get; set; }
        public int MaxMarkNumber { get; set; }

        public override bool OutputExists()
        {
            if (!File.Exists(TargetFileName)) return false;
            return true;
        }
    }
}
