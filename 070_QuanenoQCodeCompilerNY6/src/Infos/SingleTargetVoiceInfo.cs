/*
 * Settable result of a voice conversion that produced one file, named by ConvertedFileName, with
 * its encoding factor, sample rate, ROM size and flags.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    class SingleTargetVoiceInfo : IConvertedVoiceInfo
    {
        public bool Ok { get; set; }
        public VoiceEncodingFactor ConvertedFactor { get; set; }
        public bool Interpolation { get; set; }
        public int SampleRate { get; set; }
        public int RomSizeInByte { get; set; }
        public bool ContainsQio { get; set; }
        public String ConvertedFileName { get; set; }
    }
}
