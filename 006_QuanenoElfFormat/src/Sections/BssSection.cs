/*
 * An uninitialized-data section: it has a size but no file bytes, so nothing is read or written
 * for it, and adding data only grows the recorded size.
 */
using System;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections {
    public class BssSection : Section, IDataSection {
        #region Constructors

        /// <summary>
        /// A new section is SHT_NOBITS, writable and allocated, and takes its name from the Bss
        /// description.
        /// </summary>
        public BssSection() {
            this.Header.Type = ElfSectionType.SHT_NOBITS;
            this.Header.Flags |= SectionFlag.Write | SectionFlag.Alloc;
            this.Name = EnumEx.GetDescription(SectionName.Bss);
        }

        internal BssSection(SectionHeader header) : base(header) { }

        #endregion Constructors

        #region Methods

        public override byte[] GetBytes() {
            return new byte[0];
        }

        public override void LoadBytes(byte[] data) { }

        /// <summary>
        /// Only the length counts and the bytes are discarded. For example, calls with 8 and then 4
        /// bytes give a size of 12.
        /// </summary>
        public void AddData(byte[] data) {
            this.Header.Size += data.Length;
        }

        #endregion Methods
    }
}
