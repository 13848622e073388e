/*
 * Holds the result of an Nyw voice conversion: sample rate, encoding factor and interpolation
 * flag. The output is either one file (InternalFileName) or, when EnableSplit is set, a list of
 * split parts added through AddEntry.
 */
using Quaneno.QCode.Compiler.Resources;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    class NywConvertResult : AbstractIxbeZoResourceConvertResult
    {
        /// <summary>
        /// Stays null until the first AddEntry call.
        /// </summary>
        private List<QCode.Compiler.Model.VoiceSplitPart> parts;
        public string InternalFileName { get; set; } = string.Empty;

        public NywConvertResult(ResourceSlot slot) : base(slot)
        {
        }
        public int SampleRate { get; set; }
        public Quaneno.Core.VoiceEncodingFactor Factor { get; set; }
        public bool Interpolation { get; set; }
        public bool EnableSplit { get; set; }
        public IEnumerable<QCode.Compiler.Model.VoiceSplitPart> SplitParts
        {
            get
            {
                // When split is off, this is an empty array even if parts were added.
                if (EnableSplit) return parts;
                else return new QCode.Compiler.Model.VoiceSplitPart[0];
            }
        }
        internal void AddEntry(QCode.Compiler.Model.VoiceSplitPart part)
        {
            if (parts == null) parts = new List<QCode.Compiler.Model.VoiceSplitPart>();
            parts.Add(part);
        }
        public override bool OutputExists()
        {
            if(EnableSplit)
            {
                // Only ByteCode2002 parts are checked on disk. Parts of other types do not affect
                // the result.
                foreach(var p in parts)
                {
                    if(p.Type == QCode.Compiler.Model.VoiceSplitPartType.ByteCode2002)
                    {
                        if(!System.IO.File.Exists(p.VoicePath)) return false;
                    }
                }
                return true;
            }
            // InternalFileName defaults to the empty string, for which File.Exists returns false.
            return System.IO.File.Exists(this.InternalFileName);
        }
    }
}
