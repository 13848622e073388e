/*
 * Holds the DWARF abbreviation section in two forms. Loaded bytes are split into AbbrevTable
 * objects keyed by their starting offset, while a single AbbrevTable collects the items added when
 * the section is built. Callers look tables up by byte offset through GetAbbrevTable. Saving
 * returns the loaded bytes unchanged whenever there are any.
 */
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Quaneno.ElfFormat.Sections
{
    public class DebugAbbrev : Section
    {
        #region Fields

        /// <summary>
        /// Used only for sections built in memory through Add; loaded tables go to _offsetMap
        /// instead.
        /// </summary>
        private readonly AbbrevTable _abbrevTable = new AbbrevTable();
        private byte[] _data;
        /// <summary>
        /// Stays null until LoadBytes runs.
        /// </summary>
        private Dictionary<Int32, AbbrevTable> _offsetMap;
        #endregion Fields

        #region Constructors

        public DebugAbbrev()
        {
            this.Name = EnumEx.GetDescription(SectionName.DebugAbbrev);
            this.Header.Type = ElfSectionType.SHT_PROGBITS;
        }

        internal DebugAbbrev(SectionHeader sh) : base(sh)
        {

        }
        #endregion Constructors

        #region Methods

        internal int Add(AbbrevItem item) {
            return this._abbrevTable.Add(item);
        }

        /// <summary>
        /// Valid only after LoadBytes. Before that the map is null, and an offset that is not a
        /// table start throws KeyNotFoundException.
        /// </summary>
        internal AbbrevTable GetAbbrevTable(Int32 offset) {
            return this._offsetMap[offset];
        }

        internal int IndexOf(AbbrevItem abbrevItem) {
            return this._abbrevTable.IndexOf(abbrevItem);
        }

        /// <summary>
        /// Once bytes have been loaded they are returned as they are, and items added through Add
        /// are not included.
        /// </summary>
        public override byte[] GetBytes()
        {
            if (this._data != null)
            {
                return this._data;
            }
            return this._abbrevTable.GetBytes();
        }

        public override void LoadBytes(byte[] data)
        {
            this._data = data;

            BinaryReader br = new BinaryReader(new MemoryStream(data));
            this._offsetMap = new Dictionary<int, AbbrevTable>();
            // Stops once fewer than two bytes remain. For example, a table that ends at offset 8
            // of a 9-byte section ends the loop and leaves the final byte unparsed.
            while (br.BaseStream.Position < br.BaseStream.Length - 1)
            {
                AbbrevTable table = new AbbrevTable();
                // The key is recorded before Load advances the reader, so it is the table's first
                // byte.
                this._offsetMap.Add((int)br.BaseStream.Position, table);
                table.Load(br);
            }
        }

        #endregion Methods
    }
}
