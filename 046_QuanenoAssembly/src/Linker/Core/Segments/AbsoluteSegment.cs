/*
 * A segment that holds exactly one section at a fixed start address, used as both the load and the
 * run offset. Constructing it makes it the section's segment. Its name, bytes and size come from
 * the section, its alignment is zero, and both memory names are the section name.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Segments {
    internal class AbsoluteSegment : ISegment, IGetByteable {
        private readonly ISection _sec;

        public AbsoluteSegment(int start, ISection sec) {
            OffsetOfRunRom = start;
            OffsetOfLoadRom = start;
            _sec = sec;
            sec.Segment = this;
        }

        #region ISegment Members

        public string Name {
            get { return _sec.Name; }
        }

        public int OffsetOfLoadRom {
            get;
            private set;
        }

        public int OffsetOfRunRom {
            get;
            private set;
        }

        public int GetAlignment() {
            return 0;
        }

        public byte[] GetBytes(ILinkerErrorCollect ec) {
            return _sec.GetBytes(ec);
        }

        /// <summary>
        /// The absolute load address is stored on the first node only. The section's list must
        /// therefore have at least one node, because First.Value is read.
        /// </summary>
        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa) {
            var list = _sec.ConvertToIntermediateCode(ec, disa);
            list.First.Value.AbsoluteAddressInByte = OffsetOfLoadRom;
            return list;
        }

        public string GetLoadMemoryName() {
            return Name;
        }

        public string GetRunMemoryName() {
            return Name;
        }

        public int GetSize() {
            return _sec.GetSize();
        }
        #endregion
    }
}
