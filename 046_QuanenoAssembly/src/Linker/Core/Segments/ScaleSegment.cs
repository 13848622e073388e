/*
 * A segment holding one block of data placed at the start of a script memory. The first section
 * added supplies the bytes, and every later section's bytes are compared against them. Both
 * offsets start at the memory's start address, and both memory names are that memory's name.
 * Before any section is added, the size is 0 and the bytes are empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Quaneno.Assembly.Linker.Core.Segments {
    internal class ScaleSegment : ISegmentImp {
        private readonly IScriptMemory _memory;
        /// <summary>
        /// _data is null until the first section is added, and after that it keeps the first
        /// section's bytes.
        /// </summary>
        private byte[] _data;


        public ScaleSegment(IScriptSegment configSeg, IScriptMemory memory) {
            _memory = memory;
            Name = configSeg.Name;
            ConfigSeg = configSeg;
            OffsetOfRunRom = memory.Start;
            OffsetOfLoadRom = memory.Start;
        }

        #region ISegment Members
        public int Align { get; set; }

        public IScriptSegment ConfigSeg {
            get;
            private set;
        }

        public bool Load {
            get;
            set;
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

        public bool Run {
            get;
            set;
        }

        /// <summary>
        /// Every section added points its Segment at this one, including sections whose bytes are
        /// only compared.
        /// </summary>
        public void AddSection(ILinkerErrorCollect ec, ISection section) {
            section.Segment = this;

            if (_data == null) {
                LoadData(ec, section);
                return;
            }

            CheckDataIsSame(ec, section);
        }

        public int GetAlignment() {
            return Align;
        }

        /// <summary>
        /// The stored array itself is returned, not a copy.
        /// </summary>
        public byte[] GetBytes(ILinkerErrorCollect ec) {
            if (_data != null) return _data;
            return new byte[0];
        }

        public string GetLoadMemoryName() {
            return _memory.Name;
        }

        public string GetRunMemoryName() {
            return _memory.Name;
        }

        public int GetSize() {
            if (_data != null) return _data.Length;
            return 0;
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

        [DllImport("msvcrt.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern int memcmp(byte[] b1, byte[] b2, UIntPtr count);

        /// <summary>
        /// The lengths are compared first, so memcmp from the C runtime runs only on arrays of the
        /// same length. Two empty arrays compare with a count of 0 and match.
        /// </summary>
        static bool DoImagesMatch(byte[] b1, byte[] b2) {
            return b1.Length == b2.Length && memcmp(b1, b2, new UIntPtr((uint)b1.Length)) == 0;
        }

        #endregion

        /// <summary>
        /// A mismatch reports E11247, but the first section's bytes are kept.
        /// </summary>
        private void CheckDataIsSame(ILinkerErrorCollect ec, ISection section) {
            var otherData = section.GetBytes(ec);
            if (!DoImagesMatch(_data, otherData)) {
                ec.AddError(MessageCode.E11247);
            }
        }

        /// <summary>
        /// Data larger than the memory size reports E13006 but is still kept as the segment's
        /// bytes.
        /// </summary>
        private void LoadData(ILinkerErrorCollect ec, ISection section) {
            _data = section.GetBytes(ec);
            if (_data.Length > _memory.Size) {
                ec.AddError(MessageCode.E13006);
            }
        }

        /// <summary>
        /// The stored bytes are passed on as raw data rather than disassembled.
        /// </summary>
        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec,
            IDisaICode disa) {
            return disa.FromRawData(_data, IntermediateOp.RawData);
        }
    }
}
