using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    /// <summary>
    /// Result of converting a wav or telrevan source to v6x data. TargetFileName is the converted output
    /// file.
    /// </summary>
    class Wav2V6xConvertResult : AbstractNY6ResourceConvertResult
    {
        List<String> msgs = new List<String>();

        public Wav2V6xConvertResult(ResourceSlot slot) : base(slot) { }

        public bool Interpolation { get; set; }

        public int SampleRate { get; set; }

        public VoiceEncodingFactor Factor { get; set; }

        public String TargetFileName { get; set; }

        public override bool OutputExists()
        {
            // An unset target name counts as missing output.
            if (String.IsNullOrEmpty(TargetFileName))
                return false;
            return File.Exists(TargetFileName);
        }
    }
}
