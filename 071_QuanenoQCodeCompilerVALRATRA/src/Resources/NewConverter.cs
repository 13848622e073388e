/*
 * Holds two result types that converters fill in. Md3ConvertResult gathers instruments, drum
 * numbers and file entries in lists created on first use. NywConvertResult describes either one
 * encoded file or a list of split parts. Each OutputExists checks on disk whether the files the
 * result points to are still present.
 */
using Quaneno.Audio.Encode;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    internal class Md3ConvertResult : AbstractNY7ResourceConvertResult
    {
        /// <summary>
        /// Left null until the first Add call; the matching properties return empty arrays while a
        /// list is null.
        /// </summary>
        List<PatchInfo> instruments = null;
        List<int> drums = null;
        List<QCodeMd3FileEntry> entries = null;

        public Md3ConvertResult(ResourceSlot slot) : base(slot) { }

        public string TargetFileName { get; set; }

        public IMidiConvertFullResult ConvertResult { get; set; }

        public void AddInstrument(PatchInfo patch)
        {
            if (instruments == null)
            {
                instruments = new List<PatchInfo>();
            }
            instruments.Add(patch);
        }

        public IEnumerable<PatchInfo> Instruments => instruments == null ? new PatchInfo[] { } : instruments;

        public void AddDrums(IEnumerable<int> drums)
        {
            if (this.drums == null)
            {
                this.drums = new List<int>();
            }
            this.drums.AddRange(drums);
        }

        public IEnumerable<int> Drums => drums == null ? new int[] { } : drums;

        public PushPullGain? TargetGain { get; set; } = null;

        public void AddEntry(QCodeMd3FileEntry entry)
        {
            if (entries == null)
            {
                entries = new List<QCodeMd3FileEntry>();
            }
            entries.Add(entry);
        }

        public IEnumerable<QCodeMd3FileEntry> Entries => entries == null ? new QCodeMd3FileEntry[] { } : entries;

        /// <summary>
        /// Needs the main target file and every entry's internal file, so a single missing file
        /// makes the output count as absent. With no entries, only the target is checked.
        /// </summary>
        public override bool OutputExists()
        {
            if (!System.IO.File.Exists(TargetFileName))
                return false;
            foreach (var entry in Entries)
            {
                if (!System.IO.File.Exists(entry.InternalFileName))
                    return false;
            }
            return true;
        }
    }

    internal class NywConvertResult : AbstractNY7ResourceConvertResult
    {
        List<VoiceSplitPart> parts = null;
        /// <summary>
        /// Empty by default; only unsplit conversions set it, to name the single encoded file.
        /// </summary>
        public string InternalFileName { get; set; } = string.Empty;

        public NywConvertResult(ResourceSlot slot) : base(slot) { }
        public int SampleRate { get; set; }
        public VoiceEncodingFactor Factor { get; set; }
        public bool Interpolation { get; set; }
        public bool EnableSplit { get; set; }
        /// <summary>
        /// When split is off, any parts that were added are hidden behind an empty array.
        /// </summary>
        public IEnumerable<VoiceSplitPart> SplitParts => EnableSplit ? parts : new VoiceSplitPart[0];

        internal void AddEntry(VoiceSplitPart part)
        {
            if (parts == null)
            {
                parts = new List<VoiceSplitPart>();
            }
            parts.Add(part);
        }

        /// <summary>
        /// Split results check only Voice parts and skip the other part types; with no parts at
        /// all, the output counts as present. Unsplit results check InternalFileName alone.
        /// </summary>
        public override bool OutputExists()
        {
            if (EnableSplit)
            {
                foreach (var part in parts ?? new List<VoiceSplitPart>())
                {
                    if (part.Type == VoiceSplitPartType.Voice && !System.IO.File.Exists(part.VoicePath))
                        return false;
                }
                return true;
            }
            else
            {
                return System.IO.File.Exists(this.InternalFileName);
            }
        }
    }
}
