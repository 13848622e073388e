/*
 * Result of copying an existing v7x file into a slot, carrying its path, sample rate and factor.
 * The output counts as present only when a non-empty target name points to an existing file.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    internal class V7xConvertResult : AbstractNY7ResourceConvertResult
    {
        public V7xConvertResult(ResourceSlot slot) : base(slot) { }

        public string TargetFileName { get; set; }
        public int SampleRate { get; set; }
        public VoiceEncodingFactor Factor { get; set; }

        public override bool OutputExists()
        {
            if (string.IsNullOrEmpty(this.TargetFileName))
                return false;
            return File.Exists(this.TargetFileName);
        }
    }
}
