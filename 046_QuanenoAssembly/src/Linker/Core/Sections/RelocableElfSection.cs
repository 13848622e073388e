/*
 * Wraps an ELF section whose bytes must be relocated. The raw bytes are read once at construction,
 * ReduceBanksel may rewrite them, and GetBytes relocates them against the section's ROM offset and
 * caches the result. When the first reference reaches this section, it also references every
 * global and local symbol the section uses, so the sections that define those symbols are counted
 * in turn.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Sections {
    internal class RelocableElfSection : AbstractSection, ICanOptimizeSection {
        private readonly IRelocator _reloc;
        private readonly Quaneno.ElfFormat.Section _sect;
        /// <summary>
        /// _data holds the raw bytes, possibly shortened by ReduceBanksel, and _data_fixed holds
        /// the relocated bytes once relocation has run.
        /// </summary>
        private byte[] _data;
        private byte[] _data_fixed;

        public RelocableElfSection(string name, Quaneno.ElfFormat.Section sect, IRelocator reloc)
            : base(name) {
            _sect = sect;
            _reloc = reloc;
            _data = _sect.GetBytes();
        }

        #region properties
        public IReferenceSymbolCollector RefSymbol { get; set; }

        public IDefinedSymbolCollector MySymbol { get; set; }
        #endregion
        #region IGetLinkerVisiableReference Members

        /// <summary>
        /// Only the step from 0 to 1 passes the reference on to the used symbols. Later references
        /// only raise the count.
        /// </summary>
        public override void AddRefCount(IReferenceCounter counter) {
            RefCount++;
            if (this.RefCount == 1) {
                ReferenceUnknownSymbol(counter);
            }
        }


        public override bool AddRefSymbol(string symName, IReferenceCounter counter) {
            if (MySymbol == null) return false;

            if (MySymbol.IsMySymbol(symName)) {
                AddRefCount(counter);
                return true;
            }
            return false;
        }
        #endregion
        public override int GetAlignment() {
            return _sect.Header.Addralign;
        }

        /// <summary>
        /// Once _data_fixed is set, later calls return it without relocating again. If relocation
        /// throws, the error is recorded, the raw bytes are returned and the cache stays empty, so
        /// the next call tries again.
        /// </summary>
        public override byte[] GetBytes(ILinkerErrorCollect ec) {
            try {
                if (_data_fixed == null) {
                    _data_fixed = _reloc.Relocation(_data, OffsetOfRom, null);
                }
            } catch (LinkerException le) {
                ec.AddError(le.Id, le.Objs);
                return _data;
            }
            return _data_fixed;
        }

        /// <summary>
        /// Unlike GetBytes, this always relocates anew, passes disa to the relocator, and replaces
        /// the cached bytes with the result.
        /// </summary>
        public override LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            disa.SetStartAddress(OffsetOfRom);
            _data_fixed = _reloc.Relocation(_data, OffsetOfRom, disa);
            return disa.ConvertToIntermediateCode(ec, _data_fixed);
        }

        /// <summary>
        /// The size is the unrelocated length, so it reflects ReduceBanksel but not relocation.
        /// </summary>
        public override int GetSize() {
            return _data.Length;
        }

        /// <summary>
        /// Only the raw bytes are replaced; the owning Segment recomputes section offsets and its
        /// own size after calling this.
        /// </summary>
        public void ReduceBanksel() {
            _data = _reloc.ReduceBanksel(_data, this);
        }

        /// <summary>
        /// If RefSymbol is not set, no symbols are referenced.
        /// </summary>
        public override void ReferenceUnknownSymbol(IReferenceCounter counter) {
            // Reference unknown references
            if (RefSymbol == null) return;

            foreach (string refSym in RefSymbol.GetReferencedGlobalSymbol()) {
                counter.RefGlobalSymbol(refSym);
            }
            foreach (string refSym in RefSymbol.GetReferencedLocalSymbol()) {
                counter.RefLocalSymbol(refSym);
            }
        }
    }
}
