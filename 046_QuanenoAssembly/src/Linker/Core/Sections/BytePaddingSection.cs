/*
 * A section that yields _size bytes, each equal to the fill value. It defines no symbols,
 * references none and has zero alignment. Its intermediate code is those same bytes, marked as
 * EmptyPadding.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.Sections {
    /// <summary>
    /// 用來當作 segment 之間的 padding，不用重新去建立 bytearray這麼麻煩，直接用這個
    /// section 來描述。
    /// </summary>
    internal class BytePaddingSection : AbstractSection {
        private readonly byte _fillval;
        private readonly int _size;

        /// <summary>
        /// Every instance is named auto_padding and starts with one reference, so it counts as
        /// referenced without any caller adding one.
        /// </summary>
        public BytePaddingSection(int size, byte fillval) : base("auto_padding") {
            _size = size;
            _fillval = fillval;
            RefCount = 1;
        }

        #region IGetLinkerVisiableReference Members

        /// <summary>
        /// Unlike WordPaddingSection, this adds to RefCount on each call.
        /// </summary>
        public override void AddRefCount(IReferenceCounter counter) {
            RefCount++;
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

        /// <summary>
        /// A new array is built on every call; a size of zero gives an empty array.
        /// </summary>
        public override byte[] GetBytes(ILinkerErrorCollect ec) {
            var lst = new byte[_size];
            for (int i = 0; i < lst.Count(); i++) {
                lst[i] = _fillval;
            }
            return lst;
        }

        public override int GetSize() {
            return _size;
        }

        public override void ReferenceUnknownSymbol(IReferenceCounter counter) {
            // do nothing
        }
    }
}
