/*
 * Reads and builds the DWARF address-range section. Each ARangeItem is one unit, made of an
 * ARangesHeader followed by segment/address/length tuples. Loading parses units back to back and
 * keeps the raw bytes. Building emits one unit whose address and length slots are zero and are
 * filled by relocations against each listed section's start and end symbols. The header is written
 * twice, because its length is only known after the body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;
using System.Linq;

namespace Quaneno.ElfFormat.Sections {
    /// <summary>
    /// One tuple from a loaded unit. Segment is 0 when the unit's SegmentSize is 0.
    /// </summary>
    public class ArangeValue {
        #region Properties

        public int Addr { get; internal set; }

        public int Length { get; internal set; }

        public int Segment { get; internal set; }

        #endregion Properties
    }

    /// <summary>
    /// One address-range unit, iterable over its non-empty tuples.
    /// </summary>
    public class ARangeItem : IEnumerable<ArangeValue> {
        private readonly List<ArangeValue> _addrs = new List<ArangeValue>();

        public ARangeItem() {
            this.Header = new ARangesHeader();
        }

        #region Properties

        public ArangeValue this[int idx] {
            get { return this._addrs[idx]; }
        }

        public int Count {
            get { return this._addrs.Count; }
        }

        public ARangesHeader Header { get; private set; }

        #endregion Properties

        public IEnumerator<ArangeValue> GetEnumerator() {
            return this._addrs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #region Methods

        internal void Load(BinaryReader reader) {
            this.Header.Load(reader);
            // The tuple count comes from the unit length with integer division. For example,
            // UnitLength 28, SegmentSize 0 and AddressSize 4 give (28 − 8) / 8 = 2 tuples read.
            int num = (this.Header.UnitLength - 8) / (this.Header.SegmentSize + this.Header.AddressSize + 4);
            for (int i = 0; i < num; i ++) {
                var item = new ArangeValue() {
                    Segment = ARangeItem.GetIntWithLength(this.Header.SegmentSize, reader),
                    Addr = ARangeItem.GetIntWithLength(this.Header.AddressSize, reader),
                    Length = reader.ReadInt32()
                };

                // Zero-length tuples, including the all-zero terminator, are read but not kept.
                if (item.Length == 0) {
                    continue;
                }

                this._addrs.Add(item);
            }
        }

        #endregion Methods

        /// <summary>
        /// With SegmentSize 0, which Initialization sets, no bytes are read and 0 is returned. Any
        /// size other than 1, 2 or 4 likewise reads nothing.
        /// </summary>
        private static int GetIntWithLength(byte size, BinaryReader reader) {
            int res = 0;
            switch (size) {
                case 1:
                    res = reader.ReadByte();
                    break;

                case 2:
                    res = reader.ReadUInt16();
                    break;

                case 4:
                    res = reader.ReadInt32();
                    break;
            }
            return res;
        }
    }

    /// <summary>
    /// Fixed 12-byte unit header: length, version, debug-info offset, address size and segment
    /// size.
    /// </summary>
    public class ARangesHeader : IElfFormatData {
        #region Constructors

        internal ARangesHeader() {
            this.Initialization();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Read only inside Serialize, when a relocation is added for the debug-info offset.
        /// </summary>
        internal Section DebugInfoSect { private get; set; }

        public byte AddressSize { get; set; }

        public int DebugInfoOffset { get; set; }

        public byte SegmentSize { get; set; }

        public int UnitLength { get; set; }

        public ushort Version { get; set; }

        #endregion Properties

        /// <summary>
        /// When set, Serialize records a relocation for the DebugInfoOffset slot. DebugInfoSect
        /// must then be set as well, or Serialize throws a NullReferenceException.
        /// </summary>
        internal RelocSection RelSect;

        #region Methods

        /// <summary>
        /// Defaults: version 2, no segment selector and 4-byte addresses, so each built tuple is 8
        /// bytes.
        /// </summary>
        public void Initialization() {
            this.Version = 2;
            this.SegmentSize = 0;
            this.AddressSize = 4;
        }

        public void Serialize(BinaryWriter writer) {
            writer.Write(this.UnitLength);
            writer.Write(this.Version);
            // The position is taken just before DebugInfoOffset is written, so the relocation
            // targets exactly those four bytes.
            if (this.RelSect != null)
                this.RelSect.Add((int)writer.BaseStream.Position, this.DebugInfoSect.SymIdx, I386RelocationType.R_386_32);
            writer.Write(this.DebugInfoOffset);
            writer.Write(this.AddressSize);
            writer.Write(this.SegmentSize);
        }

        public void Load(BinaryReader reader) {
            this.UnitLength = reader.ReadInt32();
            this.Version = reader.ReadUInt16();
            this.DebugInfoOffset = reader.ReadInt32();
            this.AddressSize = reader.ReadByte();
            this.SegmentSize = reader.ReadByte();
            // Skips the four padding bytes that GetBytes writes after the header.
            reader.ReadInt32();
        }

        #endregion Methods
    }

    /// <summary>
    /// Holds either the units parsed from loaded bytes, reached through the indexer and enumerator,
    /// or, for a section being built, the list of data sections whose ranges it will emit. The two
    /// lists are independent.
    /// </summary>
    public class DebugAranges : Section, IEnumerable<ARangeItem> {
        #region Fields

        private readonly List<ARangeItem> _aRangeItems = new List<ARangeItem>();
        private readonly List<ISection> _secList = new List<ISection>();
        private byte[] _data;
        /// <summary>
        /// Optional. Without it GetBytes records no relocations, and the address and length slots
        /// stay zero.
        /// </summary>
        private RelocSection _relSect;

        #endregion Fields

        #region Constructors

        public DebugAranges() {
            this.Name = EnumEx.GetDescription(SectionName.DebugAranges);
            this.Header.Type = ElfSectionType.SHT_PROGBITS;
        }

        internal DebugAranges(SectionHeader head) : base(head) { }

        #endregion Constructors

        /// <summary>
        /// Passed to the header built in GetBytes. It is needed only when a relocation section is
        /// set.
        /// </summary>
        public Section DebugInfoSect { private get; set; }

        public ARangeItem this[int idx] {
            get { return this._aRangeItems[idx]; }
        }

        public int Count {
            get { return this._aRangeItems.Count; }
        }

        public IEnumerator<ARangeItem> GetEnumerator() {
            return this._aRangeItems.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #region Methods

        /// <summary>
        /// Only the reference is stored. The section's SymIdx and SymEndIdx are read later, in
        /// GetBytes, so they must be assigned before saving.
        /// </summary>
        public void Add(IDataSection sec) {
            this._secList.Add(sec);
        }

        public void End() {}

        #region Serialize Methods

        private void AddRel(long position, int symidx, I386RelocationType rtype) {
            if (this._relSect != null) {
                this._relSect.Add((int)position, symidx, rtype);
            }
        }

        /// <summary>
        /// Also registers this section as the relocation section's target through SetRelocSect. rel
        /// must not be null.
        /// </summary>
        public void SetRelSect(RelocSection rel) {
            this._relSect = rel;
            this._relSect.SetRelocSect(this);
        }

        /// <summary>
        /// Each call adds a fresh set of relocations to _relSect.
        /// </summary>
        public override byte[] GetBytes() {
            // Loaded sections are written back byte for byte, and _secList and relocations are not
            // used.
            if (this._data != null) {
                return this._data;
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            // First pass: no RelSect and UnitLength 0. This only reserves the 12 header bytes.
            var header = new ARangesHeader() { DebugInfoSect = this.DebugInfoSect };
            header.Serialize(bw);
            // Pads the 12-byte header to 16 bytes, matching the extra Int32 that
            // ARangesHeader.Load skips.
            bw.Write(0);

            foreach (Section sec in this._secList) {
                // The address slot gets a relocation against the section's start symbol. The value
                // written is zero.
                this.AddRel(ms.Position, sec.SymIdx, I386RelocationType.R_386_32);
                bw.Write(0);
                // The length slot carries two relocations at one position: R_386_32 against the
                // end symbol and R_386_32_SUB against the start symbol.
                this.AddRel(ms.Position, sec.SymEndIdx, I386RelocationType.R_386_32);
                this.AddRel(ms.Position, sec.SymIdx, I386RelocationType.R_386_32_SUB);
                bw.Write(0);
            }

            // An all-zero tuple ends the unit.
            bw.Write(0);
            bw.Write(0);
            // UnitLength leaves out its own four bytes. For one section: 12 + 4 + 8 + 8 = 32
            // bytes, so 28.
            header.UnitLength = (int)ms.Position - 4;

            // Second pass over the first 12 bytes with the real length. RelSect is set only now,
            // so the debug-info offset relocation is recorded once.
            ms.Seek(0, SeekOrigin.Begin);
            header.RelSect = this._relSect;
            header.Serialize(bw);

            ms.Seek(0, SeekOrigin.Begin);
            var res = new byte[ms.Length];
            ms.Read(res, 0, (int)res.Count());
            ms.Close();
            return res;
        }

        #endregion Serialize Methods

        #region Load Methods

        /// <summary>
        /// Units are parsed back to back until the data ends, and each ARangeItem.Load consumes one
        /// header and its tuples.
        /// </summary>
        public override void LoadBytes(byte[] data) {
            this._data = data;
            var br = new BinaryReader(new MemoryStream(data));
            while (br.BaseStream.Position < br.BaseStream.Length) {
                var item = new ARangeItem();
                item.Load(br);
                this._aRangeItems.Add(item);
            }
        }

        #endregion Load Methods

        #endregion Methods
    }
}
