/*
 * Result of an nyw voice conversion. The output is either a single internal file or, with
 * EnableSplit on, a list of split parts added through AddEntry.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Model;
using System.IO;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class NywConvertResult : AbstractNY6ResourceConvertResult
    {
        List<VoiceSplitPart> parts;

        public String InternalFileName { get; set; } = String.Empty;

        public NywConvertResult(ResourceSlot slot) : base(slot) { }


        public int SampleRate { get; set; }

        public VoiceEncodingFactor Factor { get; set; }

        public bool Interpolation { get; set; }

        public bool EnableSplit { get; set; } =false;

        /// <summary>
        /// Returns an empty sequence whenever splitting is off, regardless of any parts added.
        /// </summary>
        public IEnumerable<VoiceSplitPart> SplitParts
        {
            get {
                if(EnableSplit)
                    return parts;
                else
                    return new VoiceSplitPart[0];
            }
        }

        internal void AddEntry(VoiceSplitPart part)
        {
            if (parts == null)
                parts = new List<VoiceSplitPart>();
            parts.Add(part);
        }

        public override bool OutputExists()
        {
            // In split mode only VOICE parts are checked, and each of their files must exist.
            // Otherwise the internal file must exist; the default empty name never matches a file.
            if(EnableSplit)
            {
                foreach (var p in parts)
                {
                    if (p.Type == VoiceSplitPartType.VOICE && !File.Exists(p.VoicePath)) return false;
                }
                return true;
            }
            else
                return File.Exists(InternalFileName);
        }
    }
}
