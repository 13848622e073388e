/*
 * Holds a voice conversion that produced several target files, with the encoding settings used and
 * the split parts. The Add methods append to both lists and return the same instance, so calls can
 * be chained. Both lists are exposed as live sequences in insertion order.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    class MultipleTargetVoiceInfo : IConvertedVoiceInfo
    {
        public bool Ok
        {
            get;
            set;
        }

        public VoiceEncodingFactor ConvertedFactor
        {
            get;
            set;
        }

        public int RomSizeInByte
        {
            get;
            set;
        }

        public int SampleRate
        {
            get;
            set;
        }

        public bool Interpolation
        {
            get;
            set;
        }

        private List<string> targetFiles = new List<string>();
        public IEnumerable<string> TargetFiles
        {
            get { return targetFiles; }
        }

        private List<VoiceSplitPart> parts = new List<VoiceSplitPart>();
        public IEnumerable<VoiceSplitPart> SplitParts
        {
            get { return parts; }
        }

        public MultipleTargetVoiceInfo AddTargetFile(string filename)
        {
            targetFiles.Add(filename);
            return this;
        }

        /// <summary>
        /// Appends the given parts after the existing ones; a null sequence makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public MultipleTargetVoiceInfo AddSplitParts(IEnumerable<VoiceSplitPart> parts)
        {
            this.parts.AddRange(parts);
            return this;
        }
    }
}
