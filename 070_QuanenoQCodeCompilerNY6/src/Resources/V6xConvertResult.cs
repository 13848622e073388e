/*
 * Result of a v6x voice conversion, holding the target file and its encoding settings. The output
 * counts as present when the target file exists.
 */
using System;
using Quaneno.Core;
using System.IO;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class V6xConvertResult : AbstractNY6ResourceConvertResult
    {
        public V6xConvertResult(ResourceSlot slot) : base(slot) { }

        public String TargetFileName { get; set; }

        public int SampleRate { get; set; }

        public bool Interpolation { get; set; }

        public bool ContainsQio { get; set; }

        public VoiceEncodingFactor Factor { get; set; }

        public override bool OutputExists()
        {
            return File.Exists(TargetFileName);
        }
    }
}
