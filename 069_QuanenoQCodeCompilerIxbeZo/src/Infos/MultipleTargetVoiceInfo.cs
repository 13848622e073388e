/*
 * Gathers the pieces of a voice split across several target files and maps each starting piece's
 * index to its voice path.
 */
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Infos
{
    class MultipleTargetVoiceInfo : IConvertedVoiceInfo
    {
        private List<VoiceSplitPart> parts = new List<VoiceSplitPart>();

        private SortedDictionary<int, string> targetFiles = new SortedDictionary<int, string>();

        public bool Ok { get; set; }

        public int RomSizeInByte { get; set; }

        public int SampleRate { get; set; }

        public IEnumerable<KeyValuePair<int, string>> TargetFiles
        {
            get { return targetFiles; }
        }

        public IEnumerable<VoiceSplitPart> SplitParts
        {
            get { return parts; }
        }

        /// <summary>
        /// Every part is kept, but only Start parts enter the sorted map, so TargetFiles yields
        /// them by ascending Index and a repeated Index keeps the last path; the argument is
        /// enumerated twice.
        /// </summary>
        public MultipleTargetVoiceInfo AddSplitParts(IEnumerable<VoiceSplitPart> parts)
        {
            this.parts.AddRange(parts);
            foreach (var part in parts)
            {
                if (part.Type == VoiceSplitPartType.Start)
                {
                    targetFiles[part.Index] = part.VoicePath;
                }
            }
            return this;
        }
    }
}
