/*
 * Groups several listing items and spreads them over listing lines, at most five items per line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Assembly.Asm.NY45.Instructions {

    internal class Ny45ListingDataArray : IListingData {
        private const int MaxItemPerLine = 5;
        private readonly List<IListingData> _dataList = new List<IListingData>();

        /// <summary>
        /// Ceiling of the item count divided by five: 7 items need 2 lines, and an empty array
        /// needs 0.
        /// </summary>
        public int LineCount { get { return (_dataList.Count + MaxItemPerLine - 1) / MaxItemPerLine; } }

        /// <summary>
        /// Line n concatenates items 5n through 5n+4, clamped to the count, using only each item's
        /// first line of text.
        /// </summary>
        public string GetText(int line) {
            var strb = new StringBuilder();
            var low = line * MaxItemPerLine;
            var high = (line + 1) * MaxItemPerLine;
            high = Math.Min(high, _dataList.Count);
            for (var i = low; i < high; i++) {
                strb.Append(_dataList[i].GetText(0));
            }
            return strb.ToString();
        }

        public void Add(IListingData data) {
            _dataList.Add(data);
        }

        public override string ToString() {
            return GetText(0);
        }
    }
}
