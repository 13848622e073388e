/*
 * An anonymous segment that fills a gap of size bytes at one ROM offset, used for both load and
 * run. A one-byte-wide ROM gets a BytePaddingSection, and any other width gets a
 * WordPaddingSection. Bytes, size and intermediate code come from that section, while the name and
 * memory names are empty.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker.Core.Segments {
    internal class PaddingSegment : ISegment, IGetByteable {
        private readonly ISection _section;

        /// <summary>
        /// The casts keep only the low bits of fillVal; for example, 0x1FF becomes the byte 0xFF or
        /// the word 0x01FF.
        /// </summary>
        public PaddingSegment(int size, int fillVal, RomWidth romWidth, int offsetOfRom) {
            if (romWidth == RomWidth.OneByte) {
                _section = new BytePaddingSection(size, (byte) fillVal);
            }
            else {
                _section = new WordPaddingSection(size, (ushort) fillVal);
            }
            OffsetOfRunRom = offsetOfRom;
            OffsetOfLoadRom = offsetOfRom;
        }

        #region ISegment Members

        public string Name {
            get { return string.Empty; }
        }

        public int OffsetOfLoadRom {
            get;
            private set;
        }

        public int OffsetOfRunRom {
            get;
            private set;
        }

        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa) {
            return _section.ConvertToIntermediateCode(ec, disa);
        }

        public int GetAlignment() {
            return 0;
        }

        public byte[] GetBytes(ILinkerErrorCollect ec) {
            return _section.GetBytes(ec);
        }

        public string GetLoadMemoryName() {
            return string.Empty;
        }

        public string GetRunMemoryName() {
            return string.Empty;
        }

        public int GetSize() {
            return _section.GetSize();
        }

        #endregion
    }
}
