/*
 * Holds the outcome of an md6 conversion: entries, instrument patches, drum numbers, the internal
 * file name, and the full MIDI conversion result that LoadUtil copies into an md3 file. Each list
 * is created on its first add, and its getter returns an empty array until then.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System.IO;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class Md6ConvertResult : AbstractNY6ResourceConvertResult
    {
        private List<QCodeMd3FileEntry> entries;
        private List<PatchInfo> patches;
        private List<int> drums;

        public Md6ConvertResult(ResourceSlot slot, IEnumerable<String> messages = null)
            : base(slot) 
        {
            // Passing no messages marks success. Any non-null sequence marks failure, even an
            // empty one, after each message is recorded.
            if (messages == null)
            {
                Success = true;
                return;
            }

            foreach (var m in messages)
                AddMessage(m);
            Success = false;
        }

        public String InternalFileName { get; set; }

        public void AddEntry(QCodeMd3FileEntry entry)
        {
            if (entries == null)
                entries = new List<QCodeMd3FileEntry>();
            entries.Add(entry);
        }

        public override bool OutputExists()
        {
            // Both the working slot directory and the internal file must exist.
            return Directory.Exists(WorkingSlot.Path) && File.Exists(InternalFileName);
        }

        public IEnumerable<QCodeMd3FileEntry> Entries
        {
            get
            {
                if (entries == null) return new QCodeMd3FileEntry[0];
                return entries;
            }
        }

        internal void AddInstrument(PatchInfo patch)
        {
            if (patches == null)
                patches = new List<PatchInfo>();
            patches.Add(patch);
        }

        internal void AddDrums(IEnumerable<int> ds)
        {
            if (drums == null) drums = new List<int>();
            drums.AddRange(ds);
        }

        public IEnumerable<PatchInfo> Instruments
        {
            get { if (patches == null) return new PatchInfo[0]; return patches; }
        }

        public IEnumerable<int> Drums
        {
            get { if (drums == null) return new int[0]; return drums; }
        }

        public IMidiConvertFullResult ConvertResult { get; internal set; }
    }
}
