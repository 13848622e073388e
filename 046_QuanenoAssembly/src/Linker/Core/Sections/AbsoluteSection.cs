/*
 * Pins another section at a fixed ROM offset. The offset given at construction is reported as
 * OffsetOfRom, the wrapper counts as laid out from the start, and its own RefCount starts at 1.
 * Name, segment, bytes, size, intermediate code and reference tracking are all passed to the inner
 * section. OffsetOfSegment is kept locally, and the alignment is always zero.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Sections {
    internal class AbsoluteSection : ISection, ICanOptimizeSection {
        public ISection InnerSection;

        public AbsoluteSection(ISection section, int offset) {
            InnerSection = section;
            OffsetOfRom = offset;
            IsLayouted = true;
            RefCount = 1;
        }

        #region ISection Members

        public bool IsLayouted {
            get;
            private set;
        }

        public string Name {
            get { return InnerSection.Name; }
        }

        public int OffsetOfRom {
            get;
            private set;
        }

        public int OffsetOfSegment {
            get;
            set;
        }

        public int RefCount {
            get;
            set;
        }

        /// <summary>
        /// The segment is stored on the inner section, so setting it here changes the inner
        /// section's segment.
        /// </summary>
        public ISegment Segment {
            get { return InnerSection.Segment; }
            set { InnerSection.Segment = value; }
        }

        #endregion

        #region IGetLinkerVisiableReference Members

        #region ISection Members

        /// <summary>
        /// References are counted on the inner section; this wrapper's own RefCount is not changed
        /// by this call.
        /// </summary>
        public void AddRefCount(IReferenceCounter counter) {
            InnerSection.AddRefCount(counter);
        }

        public bool AddRefSymbol(string symName, IReferenceCounter counter) {
            return InnerSection.AddRefSymbol(symName, counter);
        }

        #endregion

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies only the reference to InnerSection, so it is replaced with a
        /// clone; otherwise the original and the copy would share one inner section.
        /// </summary>
        public object Clone() {
            var sec = (AbsoluteSection) MemberwiseClone();
            sec.InnerSection = (ISection) InnerSection.Clone();
            return sec;
        }

        #endregion

        public int GetAlignment() {
            return 0;
        }

        public byte[] GetBytes(ILinkerErrorCollect ec) {
            return InnerSection.GetBytes(ec);
        }

        public int GetSize() {
            return InnerSection.GetSize();
        }

        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            return InnerSection.ConvertToIntermediateCode(ec, disa);
        }

        /// <summary>
        /// Only an inner section that implements ICanOptimizeSection is reduced; any other section
        /// is left as it is.
        /// </summary>
        public void ReduceBanksel() {
            var sect = InnerSection as ICanOptimizeSection;
            if (sect != null) {
                sect.ReduceBanksel();
            }
        }

        public void ReferenceUnknownSymbol(IReferenceCounter counter) {
            InnerSection.ReferenceUnknownSymbol(counter);
        }
    }
}
