/*
 * Presents an ELF section's bytes unchanged, with no relocation, as a linker section. Its
 * alignment comes from the ELF header's Addralign and its size from the section size. It gains a
 * reference when one is added directly, or when a referenced symbol name is listed in MySymbol.
 */
using System.Collections.Generic;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker.Core.Sections {
    
    internal class ElfSection : AbstractSection {
        private readonly Section _sect;

        public ElfSection(string name, Section sect) : base(name) {
            _sect = sect;
            // A nonzero header address adds a reference at construction, so such a section starts
            // at RefCount 1 instead of 0.
            if (sect.Header.Addr != 0) {
                this.RefCount++;
            }
        }

        public IDefinedSymbolCollector MySymbol { get; set; }

        public Section Section {
            get { return _sect; }
        }

        #region IGetLinkerVisiableReference Members

        public override void AddRefCount(IReferenceCounter counter) {
            RefCount++;
        }

        /// <summary>
        /// Without a MySymbol collector, no symbol name is claimed and the count is left unchanged.
        /// </summary>
        public override bool AddRefSymbol(string symName, IReferenceCounter counter) {
            if (MySymbol == null) {
                return false;
            }
            if (MySymbol.IsMySymbol(symName)) {
                RefCount++;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Setting the start address reads OffsetOfRom, so this throws if the section has no
        /// segment yet.
        /// </summary>
        public override LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            disa.SetStartAddress(OffsetOfRom);
            return disa.ConvertToIntermediateCode(ec, _sect.GetBytes());
        }

        public override int GetAlignment() {
            return _sect.Header.Addralign;
        }

        public override byte[] GetBytes(ILinkerErrorCollect ec) {
            return _sect.GetBytes();
        }

        public override int GetSize() {
            return (int) _sect.Size;
        }

        public override void ReferenceUnknownSymbol(IReferenceCounter counter) {
            // do nothing
        }
    }
}
