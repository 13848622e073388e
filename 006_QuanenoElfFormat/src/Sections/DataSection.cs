/*
 * A section whose content is an in-memory byte list that is replaced on load or extended by
 * appending.
 */
using Quaneno.ElfFormat.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.ElfFormat.Sections
{
    public class DataSection : EncryptSection, IDataSection
    {
        #region Fields

        private readonly List<Byte> _data = new List<Byte>();

        #endregion Fields

        #region Constructors

        public DataSection(SectionHeader header) : base(header) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// ToArray returns a new array, so changes made by the caller do not reach the section.
        /// </summary>
        public override byte[] GetBytes() {
            return this._data.ToArray();
        }

        /// <summary>
        /// Replaces rather than appends, and leaves Header.Size unchanged.
        /// </summary>
        internal override void LoadData(byte[] data)
        {
            this._data.Clear();
            this._data.AddRange(data);
        }

        /// <summary>
        /// Header.Size grows by the same count. For example, appending 10 bytes to a 6-byte section
        /// makes it 16.
        /// </summary>
        public void AddData(byte[] data) {
            this._data.AddRange(data);
			this.Header.Size += data.Length;
        }

        #endregion Methods
    }
}
