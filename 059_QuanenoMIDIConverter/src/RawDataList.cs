/*
 * Collects ushort codes in memory through IPrintData, ignoring comments and separators.
 */
using System;
using Quaneno.Audio.Idb2;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter {

    class RawDataList: IPrintData, IDisposable {
        private readonly List<ushort> _rawDataList;
        public List<ushort> DataList{
            get { return this._rawDataList; }
        }
        public RawDataList() {
            this._rawDataList = new List<ushort>();
        }

        #region IPrintData Members

        public void PrintCode(params ushort[] codes) {
            // Appends codes in argument order. DataList returns this same list, so callers see
            // later additions.
            codes.ToList().ForEach(x => this._rawDataList.Add(x));
        }

        public void PrintComment(string comment, bool newLine) {
        }

        public void PrintSeparator() {
        }

        #endregion

        #region IDisposable メンバ

        public void Dispose() {
        }

        #endregion
    }
}
