/*
 * Base for sections that get their ROM position from their segment. A section counts as laid out
 * once Segment is set. Its ROM offset is its offset inside the segment plus the segment's run ROM
 * offset. Subclasses supply the bytes, size, alignment, intermediate code and reference counting.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Sections {
    internal abstract class AbstractSection : ISection {
        protected AbstractSection(string name) {
            Name = name;
        }

        #region ISection Members

        public bool IsLayouted {
            get { return Segment != null; }
        }

        public string Name {
            get;
            private set;
        }

        /// <summary>
        /// Reading this before a segment is assigned throws LinkerException E13011 with the section
        /// name. Example: OffsetOfSegment 0x10 in a segment at run offset 0x200 gives 0x210.
        /// </summary>
        public int OffsetOfRom {
            get {
                if (Segment == null) {
                    throw new LinkerException(MessageCode.E13011, Name);
                }

                return OffsetOfSegment + Segment.OffsetOfRunRom;
            }
        }

        public int OffsetOfSegment {
            get;
            set;
        }

        public int RefCount {
            get;
            set;
        }

        public ISegment Segment {
            get;
            set;
        }

        #endregion

        #region IGetLinkerVisiableReference Members

        public abstract void AddRefCount(IReferenceCounter counter);
        public abstract bool AddRefSymbol(string symName, IReferenceCounter counter);

        #endregion

        #region ICloneable Members

        /// <summary>
        /// This is a shallow copy, so the clone shares its Segment and any reference fields the
        /// subclass holds.
        /// </summary>
        public object Clone() {
            return MemberwiseClone();
        }

        #endregion

        public abstract int GetAlignment();

        public abstract byte[] GetBytes(ILinkerErrorCollect ec);

        public override string ToString() {
            return Name;
        }

        public abstract LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa);

        public abstract int GetSize();
        public abstract void ReferenceUnknownSymbol(IReferenceCounter counter);
    }
}
