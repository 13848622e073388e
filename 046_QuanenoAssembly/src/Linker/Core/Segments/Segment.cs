/*
 * An ordinary segment that lays its sections end to end in the order they are added. Each
 * section's OffsetOfSegment is the running size before it, and the segment's size is the sum of
 * the section sizes. Bytes and intermediate code are the sections' outputs joined in that order.
 * Load and run memory names come from the script segment, and the offsets are set from outside.
 * ReduceBanksel shrinks the optimizable sections and then recomputes every offset and the total
 * size.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker.Core.Segments {
    internal class Segment : ISegmentImp {
        #region ISegment Members

        private readonly List<ISection> _sections = new List<ISection>();
        private int _size;

        public Segment(IScriptSegment configSeg) {
            ConfigSeg = configSeg;
            Name = configSeg.Name;
            _size = 0;
            Align = 0;
        }

        public int Align { get; set; }

        public IScriptSegment ConfigSeg {
            get;
            private set;
        }

        public string Name {
            get;
            private set;
        }

        public int OffsetOfLoadRom {
            get;
            set;
        }

        public int OffsetOfRunRom {
            get;
            set;
        }

        /// <summary>
        /// The offset is taken before the size is added. Example: sections of sizes 6 and 10 get
        /// offsets 0 and 6, and _size becomes 16. Each size is read once here, so a later change is
        /// seen only when ReduceBanksel recomputes the sizes.
        /// </summary>
        public void AddSection(ILinkerErrorCollect ec, ISection section) {
            _sections.Add(section);
            section.OffsetOfSegment = _size;
            section.Segment = this;
            _size += section.GetSize();
        }

        public void AddSections(ILinkerErrorCollect ec, ISection[] sections) {
            foreach (ISection section in sections) {
                AddSection(ec, section);
            }
        }

        public int GetAlignment() {
            return Align;
        }

        /// <summary>
        /// No alignment padding is inserted between sections; their bytes are joined exactly as
        /// returned.
        /// </summary>
        public byte[] GetBytes(ILinkerErrorCollect ec) {
            var ary = new List<byte>();
            foreach (ISection section in _sections) {
                ary.AddRange(section.GetBytes(ec));
            }
            return ary.ToArray();
        }

        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            var list = new LinkedList<IntermediateCode>();
            foreach (var section in _sections) {
                var sectLst = section.ConvertToIntermediateCode(ec, disa);
                // Nodes are moved rather than copied, which leaves each section's own list empty.
                while (sectLst.First != null) {
                    LinkedListNode<IntermediateCode> node = sectLst.First;
                    sectLst.RemoveFirst();
                    list.AddLast(node);
                }
            }
            return list;
        }

        public string GetLoadMemoryName() {
            return ConfigSeg.Load;
        }

        public string GetRunMemoryName() {
            return ConfigSeg.Run;
        }

        public int GetSize() {
            return _size;
        }

        /// <summary>
        /// Every section is reduced before any offset is recomputed, because any section before
        /// another may shrink and move it; otherwise OffsetOfRom would use stale offsets.
        /// </summary>
        public void ReduceBanksel() {
            foreach (var section in _sections) {
                var sect = section as ICanOptimizeSection;
                if (sect != null) {
                    sect.ReduceBanksel();
                }
            }

            _size = 0;
            // Offsets of the sections inside the segment are recomputed here as well.
            foreach (var section in _sections) {
                section.OffsetOfSegment = _size;
                _size += section.GetSize();
            }
        }

        public void SetOffsetOfLoadRom(int value) {
            OffsetOfLoadRom = value;
        }

        public void SetOffsetOfRunRom(int value) {
            OffsetOfRunRom = value;
        }

        public override string ToString() {
            return Name;
        }
        #endregion
    }
}
