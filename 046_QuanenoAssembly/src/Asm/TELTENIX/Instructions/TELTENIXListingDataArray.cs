/*
 * Collects listing entries and lays them out five to a line, using the first line of text of each
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

#nullable disable

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions;

internal class TelteNixListingDataArray : IListingData
{
    private const int MaxItemPerLine = 5;
    private readonly List<IListingData> _dataList = new();

    /// <summary>
    /// This is the count divided by five, rounded up: 7 entries give (7 + 4) / 5 = 2 lines, and an
    /// empty array gives 0.
    /// </summary>
    public int LineCount => (this._dataList.Count + TelteNixListingDataArray.MaxItemPerLine - 1) / TelteNixListingDataArray.MaxItemPerLine;

    public string GetText(int line)
    {
        StringBuilder s = new StringBuilder();
        int startIx = line * TelteNixListingDataArray.MaxItemPerLine;
        int endIx = (line + 1) * TelteNixListingDataArray.MaxItemPerLine;
        endIx = Math.Min(endIx, this._dataList.Count);
        for (int ix = startIx; ix < endIx; ix++)
        {
            s.Append(this._dataList[ix].GetText(0));
        }
        return s.ToString();
    }

    public void Add(IListingData data)
    {
        this._dataList.Add(data);
    }

    public override string ToString()
    {
        return this.GetText(0);
    }
}
