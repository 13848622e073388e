using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// NDS32 ELF File Section Offsets
    /// </summary>
    public sealed class NDS32ElfSectionOffset
    {
        /// <summary>
        /// OTP Correctness Verification(OTP CV)offset in Text Section
        /// </summary>
        public int ProgramChecksumOffset;

        /// <summary>
        /// Text Section start offset
        /// </summary>
        public int TextSectionOffset;

        /// <summary>
        /// A set of name and offset pairs, so a section name can map to several offsets, and an
        /// identical pair added twice is stored once.
        /// </summary>
        HashSet<Tuple<string, int>> mapping = new HashSet<Tuple<string, int>>();

        /// <summary>
        /// Add a section with its offset
        /// </summary>
        /// <param name="sectionName">section name</param>
        /// <param name="offset">offset</param>
        public void AddSection(string sectionName, int offset)
        {
            mapping.Add(Tuple.Create(sectionName, offset));
        }

        /// <summary>
        /// Get a list containing offsets of specified section name in this elf image
        /// </summary>
        /// <param name="sectionName">section name</param>
        public IEnumerable<int> GetSectionOffsets(string sectionName)
        {
            // The name match ignores case; an unknown name yields an empty sequence, not null.
            return mapping.Where(o => string.Compare(sectionName, o.Item1, true) == 0).Select(o => o.Item2);
        }
    }
}
