/*
 * A padding section that fills _size bytes with a 16-bit value, low byte first, so the two bytes
 * of each word stay together. It defines and references no symbols. Unlike BytePaddingSection,
 * adding a reference leaves RefCount at its initial 1.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.Sections {
    /// <summary>
    /// 把每個 byte拆成 由地位、高位的方式來處理每個byte.
    /// 如此高低位不會分開來。
    /// </summary>
    internal class WordPaddingSection : AbstractSection {
        private readonly ushort _fillval;
        private readonly int _size;

        public WordPaddingSection(int size, ushort fillval) : base("auto_padding") {
            _size = size;
            _fillval = fillval;
            RefCount = 1;
        }

        #region IGetLinkerVisiableReference Members

        public override void AddRefCount(IReferenceCounter counter) {  
        }

        public override bool AddRefSymbol(string symName, IReferenceCounter counter) {
            return false;
        }

        #endregion

        public override LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            byte[] lst = GetBytes(ec);
            return disa.FromRawData(lst, IntermediateOp.EmptyPadding);
        }

        public override int GetAlignment() {
            return 0;
        }

        public override byte[] GetBytes(ILinkerErrorCollect ec) {
            var lst = new byte[_size];
            int len = lst.Count();
            // The fill length is rounded down to an even count. An odd size reports E13001 and
            // leaves the last byte at 0. Example: size 5 with fill 0x3FFF gives FF 3F FF 3F 00 and
            // one error.
            len &= ~1;
            if (len != lst.Count()) {
                ec.AddError(MessageCode.E13001);
            }

            for (int i = 0; i < len; i += 2) {
                lst[i + 0] = (byte) _fillval;
                lst[i + 1] = (byte) (_fillval >> 8);
            }

            return lst;
        }

        public override int GetSize() {
            return _size;
        }

        public override void ReferenceUnknownSymbol(IReferenceCounter counter) {
            // nothing to do
        }
    }
}
